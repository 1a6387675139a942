/*
 * Tree node that supplies UIText and decides which child types it accepts.
 */
using System;

namespace ZalraLix
{
	public interface IMyTreeNode
	{
		string UIText { get; }

		bool AcceptsChild(Type childType);
	}
}
