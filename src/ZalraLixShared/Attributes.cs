/*
 * Collects, when constructed, each attribute of type K found on the public members of T. The
 * description subclass then turns that list into the attributes' description strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalraLix.UI;
using ZalraLix;
using System.ComponentModel;

namespace ZalraLixShared
{
    public abstract class ExtractAttributes<T, K>
    {
        protected List<K> Attributes = new List<K>();
        public ExtractAttributes()
        {
            foreach (MemberInfo info in typeof(T).GetMembers())
                foreach (K attr in info.GetCustomAttributes(typeof(K), true))
                    Attributes.Add(attr);
        }
    }

    public class DescriptionAttributes<T> : ExtractAttributes<T, DescriptionAttribute>
    {
        public List<string> Descriptions {
			get;
			set;
		}
		
		public DescriptionAttributes() : base()
		{
			// Runs after the base constructor has already filled Attributes.
			Descriptions = Attributes.Select(x => x.Description).ToList();
		}
    }
}
