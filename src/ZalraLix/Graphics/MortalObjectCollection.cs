/*
 * Keeps a list of mortal graphics objects. Rendering draws every element and then disposes and
 * removes those whose IsAlive is false. DisposeAndClear disposes every non-null element and then
 * empties the list.
 */
using System.Collections.Generic;
using SlimEngine;

namespace ZalraLix.Graphics
{
    class MortalObjectCollection<ObjectType> : List<ObjectType> where ObjectType : IMortalGraphicsObject
    {
        /// <summary>
        /// Render all objects and remove dead ones.
        /// </summary>
        public virtual void Render(Renderer renderer)
        {
            foreach (ObjectType t in this)
            {
                t.Render(renderer);
            }
            // Dead objects are removed only after the loop, because changing a List during foreach
            // makes the enumerator throw.
            RemoveDead();
        }

        public void RemoveDead()
        {
            RemoveDeadObjects(this);
        }
        private static void RemoveDeadObjects<T>(IList<T> listOfObjects) where T : IMortalGraphicsObject
        {
            // The loop runs from the end so that a removal does not shift the indexes still to be
            // visited; null entries are skipped and stay in the list.
            for (int i = listOfObjects.Count - 1; i >= 0; --i)
            {
                if (listOfObjects[i] != null)
                {
                    T o = listOfObjects[i];
                    if (!o.IsAlive)
                    {
                        listOfObjects[i].Dispose();
                        // Remove deletes the first element equal to this one, which is the element
                        // at i unless an equal element appears earlier.
                        listOfObjects.Remove(listOfObjects[i]);
                    }
                }
            }
        }

        public void Dispose()
        {
            DisposeAndClear();
        }
        internal void DisposeAndClear()
        {
            foreach (ObjectType o in this)
            {
                if (o != null)
                {
                    o.Dispose();
                }
            }

            Clear();
        }
    }

}
