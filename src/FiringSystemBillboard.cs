/*
 * Billboard tied to a firing system module, drawn at the module's absolute position and labelled
 * with the module number. It can be dragged only while the module's assignment mode is AnyNearby.
 * Dragging clamps the mouse point to the screen, projects it onto the level plane at height 0 and
 * moves the module there.
 */
using System.Collections.Generic;
using System.Linq;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using SlimDX;
using SlimEngine;

internal sealed class FiringSystemBillboard : BillboardHandle {
	public readonly FiringSystemModule FiringModule;
	public FiringSystemBillboard(FiringSystemModule module, Billboard billboard) : base(billboard) {
		this.FiringModule = module;
		this.normalColor = System.Drawing.Color.White;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override Vector3 GetCenter() {
		return this.FiringModule.AbsolutePosition;
	}
	public override List<Front> GetFronts() {
		return this.FiringModule.ConnectedFronts.ToList<Front>();
	}
	protected override void RenderBillboard(BillboardHandle.LabelWriter writer) {
		base.RenderBillboard(writer);
		writer.Draw(this.FiringModule.Nr.ToString(), this.GetCenter(), this.GetCenter(), this.GetCurrentColor(), this.billboard.dimensions, this);
	}
	public override void UpdateState(DragContext context) {
		// Recomputed on every update, so a change of assignment mode switches dragging on or off
		// at once.
		this.isInteractive = (this.FiringModule.AssignmentMode == BoxAssignmentModeEnum.AnyNearby);
		base.UpdateState(context);
	}
	protected override void OnDragMove(DragContext context, System.Drawing.PointF point) {
		Vector3 position;
		Plane plane = context.GetLevelPlane(0f);
		bool flag = context.GetMouseWorldPosition(point.Clamp<System.Drawing.PointF>(context.ScreenSize, this.GetClampSize()), plane, out position);
		if (flag) {
			// Pins the height to 0 so the module stays on the ground plane whatever the projection
			// returns.
			position.Y = 0f;
			this.FiringModule.AbsolutePosition = position;
		}
		// Keeps this billboard marked as hovered for the whole drag, even when the cursor runs
		// ahead of it.
		context.Selection.SetHovered(this);
		base.OnDragMove(context, point);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override int GetPriority() {
		return 5;
	}
}
