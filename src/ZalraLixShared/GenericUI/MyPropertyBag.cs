/*
 * String-keyed dictionary whose TryGetOverride casts a stored value to T and returns false when
 * the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq.Bridge;

namespace ZalraLixShared.GenericUI
{
	public class MyPropertyBag : Dictionary<string, object>
	{
		public bool TryGetOverride<T>(string id, ref T val)
		{
			if (Keys.Contains(id))
			{
				val = (T)this[id];
				return true;
			}
			return false;
		}
	}
}
