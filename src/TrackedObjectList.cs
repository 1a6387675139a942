using SlimEngine;
using ZalraLix;
using ZalraLix.Graphics;

/// <summary>
/// A list of objects that die by themselves: dead ones are disposed and dropped, living ones are
/// queued for drawing in depth order.
/// </summary>
internal class TrackedObjectList<T> : MortalObjectCollection<T> where T : IMortalGraphicsObject
{
    /// <summary>
    /// Drops the dead objects, then queues each living one in entries with the given depth test.
    /// The objects draw themselves when the list is drawn.
    /// </summary>
    public void RenderAll(Renderer renderer, DepthSortedList entries, DepthBufferState depth)
    {
        RemoveDead();
        foreach (T item in this)
        {
            SceneObject sceneObject = item.SObj as SceneObject;
            if (sceneObject != null)
            {
                sceneObject.DepthBuffer = depth;
            }
            FadingBillboard billboard = item as FadingBillboard;
            if (billboard != null)
            {
                billboard.DepthBuffer = depth;
            }
            entries.Add(new DrawEntry(item, item.Position));
        }
    }

    /// <summary>
    /// Disposes every object and empties the list.
    /// </summary>
    public void ClearAll()
    {
        DisposeAndClear();
    }
}
