/*
 * Keeps hover, selection and nearest-point state for the billboards of the 3D view. SetItems
 * replaces the item set, clears selection, hover, anchor and nearest, and marks only the closest
 * visible hit under the mouse as active. SelectItem, SetHovered, SetAnchor and TrySetNearest then
 * update that state. SyncSelection copies a selection made here into the front and module list
 * view states, or selects the matching billboard when those states changed elsewhere.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Bridge;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.UI;

/// <summary>
/// Tracks hovering and selection of billboards (fronts and firing modules) in the 3D view
/// </summary>
internal sealed class SelectionManager
{
    public BillboardHandle hovered;
    private FrontSegment anchor;
    private PointNode nearest;
    private IEnumerable<BillboardHandle> items;
    private bool anyDragging;
    private Front lastFront;
    private FiringSystemModule lastModule;
    private BillboardHandle selected;

    public BillboardHandle GetSelected() {
        return selected;
    }
    private void SetSelected(BillboardHandle item) {
        selected = item;
    }

    public void SetItems(IEnumerable<BillboardHandle> items, DragContext context) {
        this.items = items;
        SetSelected(null);
        hovered = null;
        anchor = null;
        nearest = null;
        // AllowsSelection returns false while any item of this set is being dragged.
        anyDragging = items.Any(i => i.IsDragging());
        foreach (BillboardHandle item in items) {
            item.SetActive(false);
        }
        float distance;
        IEnumerable<BillboardHandle> hits = items.Where(i => i.IsVisible() && i.HitTest((PointF)context.MousePosition, context, out distance));
        if (hits.Any()) {
            // The largest negated distance is the smallest distance: with hits at 3 and 7, the one
            // at 3 is activated.
            BillboardHandle closest = hits.MaxElement(i => -i.GetDistanceToCenter(context));
            closest.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors the selection between this view and the list view states
    /// </summary>
    public void SyncSelection(FrontCollectionViewstate viewState, CollectionViewstate<FiringSystemModule> moduleViewState) {
        if (GetSelected() != null) {
            if (GetSelected() is FrontVisual) {
                FrontVisual front = GetSelected() as FrontVisual;
                viewState.SingleSelectedItem = front.Front;
            } else if (GetSelected() is FiringSystemBillboard) {
                FiringSystemBillboard module = GetSelected() as FiringSystemBillboard;
                moduleViewState.SingleSelectedItem = module.FiringModule;
            }
        } else if (viewState.SingleSelectedItem != lastFront && viewState.SingleSelectedItem != null && viewState.SingleSelectedItem.FrontType == Front.FrontTypeEnum.Point) {
            PointNode node = items.OfType<PointNode>().Where(n => n.Front == viewState.SingleSelectedItem).FirstOrDefault();
            SelectItem(node);
        } else if (moduleViewState.SingleSelectedItem != lastModule && moduleViewState.SingleSelectedItem != null) {
            FiringSystemBillboard billboard = items.OfType<FiringSystemBillboard>().Where(b => b.FiringModule == moduleViewState.SingleSelectedItem).FirstOrDefault();
            SelectItem(billboard);
        }
        // Recorded on every call, so the same list-side selection is not applied twice.
        lastModule = moduleViewState.SingleSelectedItem;
        lastFront = viewState.SingleSelectedItem;
    }

    public void SelectItem(BillboardHandle item) {
        if (item != null) {
            item.ForceHover(true);
            SetSelected(item);
        }
        // Every other item still hovered has its forced hover removed, even when item is null.
        foreach (BillboardHandle other in items) {
            if (other != item && other.IsHovered()) {
                other.ForceHover(false);
            }
        }
    }

    public void SetHovered(BillboardHandle item) {
        hovered = item;
    }

    public void SetAnchor(FrontSegment segment) {
        anchor = segment;
    }

    public bool AllowsSelection() {
        return !anyDragging;
    }

    internal Front FindFrontAt(PointF point, DragContext context, out float distance) {
        Front found = null;
        distance = float.MaxValue;
        foreach (BillboardHandle item in items) {
            FrontSegment segment = item as FrontSegment;
            float hitDistance;
            // The closest hit segment wins; if nothing is hit, the result is null and distance
            // stays float.MaxValue.
            if (segment != null && segment.HitTest(point, context, out hitDistance) && hitDistance < distance) {
                distance = hitDistance;
                found = segment.Front;
            }
        }
        return found;
    }

    internal bool TrySetNearest(PointNode node, DragContext context) {
        if (nearest == null) {
            nearest = node;
            return true;
        }
        float distance = node.GetDistanceToCenter(context);
        // Only a strictly closer node replaces the current one, which is then deactivated; on a
        // tie the current node stays and false is returned.
        if (distance < nearest.GetDistanceToCenter(context)) {
            nearest.SetActive(false);
            nearest = node;
            return true;
        }
        return false;
    }
}
