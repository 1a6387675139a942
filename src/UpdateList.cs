/*
 * Keeps an ordered list of per-frame updatables: UpdateAll calls OnFrame on each in insertion
 * order and drops any whose TicksRemaining returns false, while RemoveAll drops every entry of
 * type T.
 */
using System.Collections.Generic;

sealed class UpdateList
{
    private LinkedList<IUpdatable> list = new LinkedList<IUpdatable>();

    public void Add(IUpdatable action)
    {
        this.list.AddLast(action);
    }

    public void RemoveAll<T>()
    {
        for (var node = list.First; node != null; )
        {
            // Next is captured before any removal, so the walk can go on after the current node
            // has been unlinked.
            var next = node.Next;
            IUpdatable v = node.Value;
            if (v is T)
            {
                list.Remove(node);
            }
            node = next;
        }
    }

    public void UpdateAll(UnusedPlaceholder r)
    {
        for (var node = list.First; node != null; )
        {
            var next = node.Next;
            IUpdatable v = node.Value;
            v.OnFrame(r);
            if (!v.TicksRemaining())
            {
                list.Remove(node);
            }
            node = next;
        }
    }
}
