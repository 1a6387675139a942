/*
 * Keeps draw entries and, on each render pass, recomputes every entry's squared distance to the
 * camera, sorts them farthest first, then renders them in that order.
 */
using System.Collections.Generic;
using SlimDX;
using SlimEngine;

sealed class DepthSortedList : List<DrawEntry> {
    public DepthSortedList(int capacity) : base(capacity) {
    }

    public void ClearEntries() {
        Clear();
    }

    public void SortByDistance(Vector3 viewPosition) {
        for (var i = 0; i < Count; ++i) {
            var entry = this[i];
            // Squared length is enough here because only the ordering of distances matters.
            entry.DistanceSquared = (viewPosition - this[i].Position)
              .LengthSquared();
            // The updated copy is written back so the new distance stays in the list.
            this[i] = entry;
        }

        SlimUtility.InsertionSort(this, DistanceComparer.Instance);
    }

    internal void RenderSorted(Renderer renderer) {
        SortByDistance(renderer.CurrentCamera.Position);
        foreach (var entry in this) {
            entry.Renderable.Render(renderer);
        }
    }

    sealed class DistanceComparer : IComparer<DrawEntry> {
        public static DistanceComparer Instance = new DistanceComparer();

        // Do not use CompareTo because this is backwards
        public int Compare(DrawEntry left, DrawEntry right) {
            // Larger squared distance sorts earlier: comparing 4 with 9 returns 1, so the entry at
            // 9 comes before the one at 4.
            if (left.DistanceSquared < right.DistanceSquared) {
                return 1;
            }

            if (left.DistanceSquared > right.DistanceSquared) {
                return -1;
            }

            return 0;
        }
    }
}
