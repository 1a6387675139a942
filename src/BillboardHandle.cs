/*
 * Base class for a draggable on-screen handle drawn as a 3D billboard. Each call to ProcessInput
 * lets a subclass refresh its state, handles the mouse, then sets the billboard's position,
 * rotation, scale and colour and renders it. Subclasses supply the world center and priority, and
 * can override the drag hooks, drag mode, hit plane, rotation and scale. A drag runs from
 * HandleMouse through OnDragStart, OnDragMove and OnDragEnd, with the grab offset kept in a
 * private field between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using SlimEngine.Renderables;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;

abstract class BillboardHandle : IDisposable
{
	/// <summary>
	/// Shared render object that UpdateBillboard rewrites before every hit test and every render.
	/// </summary>
	protected readonly SlimEngine.Billboard billboard;
	/// <summary>
	/// Screen-space vector from the projected center to the mouse, captured when a drag starts.
	/// </summary>
	private PointF offsetBeforeStartDragging;
	private bool isHovered;
	private bool isActive;
	private bool isDragging;
	/// <summary>
	/// Added to GetCenter to give the render position; hit distances still measure from GetCenter
	/// alone.
	/// </summary>
	private Vector3 offset;

	public abstract Vector3 GetCenter();
	public abstract int GetPriority();

	protected Color normalColor = Color.FromArgb(255, 214, 89);
	protected Color hoverColor = Color.Red;
	protected Color selectedColor = Color.White;
	/// <summary>
	/// ProcessInput and IsVisible read this field directly, while IsInteractive() may be overridden
	/// to return something else.
	/// </summary>
	public bool isInteractive = true;

	public BillboardHandle(SlimEngine.Billboard _Billboard)
	{
		this.billboard = _Billboard;
		this.SetHovered(false);
	}

	#region PROPERTY'S
	protected virtual DragMode GetDragMode()
	{
		return DragMode.RelativeMousePosition;
	}

	public bool IsHovered()
	{
		return isHovered;
	}
	private void SetHovered(bool value)
	{
		isHovered = value;
	}

	public bool IsActive()
	{
		return isActive;
	}
	public void SetActive(bool value)
	{
		isActive = value;
	}

	public bool IsDragging()
	{
		return isDragging;
	}
	public void SetDragging(bool value)
	{
		isDragging = value;
	}

	protected static Vector3 ToScreenPosition(SlimEngine.Renderer Render, Vector3 Pos)
	{
		return Gui3DUtility.GetScreenCoordinatesForWorldPosition(Pos, Matrix.Identity,
			  Render.Device.Viewport, Render.View * Render.Projection);
	}

	public static void DrawText(RenderableText Text, Vector2 Pos, string content, System.Drawing.Color c)
	{
		Text.Begin(SpriteFlags.None);
		Text.Render(content, (int)Pos.X, (int)Pos.Y, c.ToArgb());
		Text.End();
	}

	/// <summary>
	/// The ray test decides the return value. s is the world distance from the point where the
	/// mouse meets the hit plane to the center, and it is set even on a miss.
	/// </summary>
	public virtual bool HitTest(PointF MousePosition, DragContext context, out float s)
	{
		bool b = this.IntersectsRay(MousePosition, GetWorldMatrix(), context);
		Vector3 tmp;
		context.GetMouseWorldPosition(MousePosition, GetHitPlane(context), out tmp);
		s = (tmp - GetCenter()).Length();
		return b;
	}

	protected virtual Plane GetHitPlane(DragContext context)
	{
		return context.PlaneNoBillboardMovement;
	}
	protected virtual int GetClampSize()
	{
		return 20;
	}

	#endregion
	#region VALUES
	public Vector3 GetOffset()
	{
		return offset;
	}
	public void SetOffset(Vector3 value)
	{
		offset = value;
	}

	/// <summary>
	/// Hover takes precedence over selection. An active handle shows the selected colour only while
	/// it is interactive.
	/// </summary>
	public virtual Color GetCurrentColor()
	{
		if (IsHovered()) return hoverColor;
		if (IsActive() && IsInteractive()) return selectedColor;
		else return normalColor;
	}

	/// <summary>
	/// Runs UpdateState first so subclass state is current before hover, input and drawing use it.
	/// </summary>
	public void ProcessInput(DragContext context)
	{
		UpdateState(context);
		// A non-interactive handle never stays hovered, even when ForceHover set it.
		if (IsHovered() && !IsInteractive())
			SetHovered(false);
		if (this.isInteractive)
		{
			if (context.MouseInputEnabled)
				HandleMouse(context);
			// A new writer is built on every call, wired to the context's renderer, label queue
			// and font.
			LabelWriter writer = new LabelWriter();
			writer.renderer = context.Renderer;
			writer.drawQueue = context.Labels;
			writer.font = context.Font;
			this.RenderBillboard(writer);
		}
	}

	public virtual void UpdateState(DragContext context)
	{
	}

	protected Vector3 GetRenderPosition()
	{
		return GetCenter() + this.GetOffset();
	}

	/// <summary>
	/// While dragging, queues a blank label spanning the center to itself with the billboard's
	/// dimensions, tagged with this handle.
	/// </summary>
	protected virtual void RenderBillboard(LabelWriter writer)
	{
		if (IsDragging())
			writer.Draw(" ", GetCenter(), GetCenter(), Color.White, this.billboard.dimensions, this);
		UpdateBillboard();
		((SceneObject)this.billboard).Render(writer.renderer);
	}

	private void UpdateBillboard()
	{
		this.billboard.BPosition = GetRenderPosition();
		this.billboard.Rotation = GetRotation();
		this.billboard.Scaling = GetScaling();
		this.billboard.BaseColor = this.GetCurrentColor();
	}

	/// <summary>
	/// Stores the grab offset. For example, a center projected at (100,100) with the mouse at
	/// (110,95) gives (10,-5).
	/// </summary>
	protected virtual void OnDragStart(DragContext context)
	{
		PointF screenCenter = context.WorldToScreen(GetCenter());
		offsetBeforeStartDragging = ((PointF)context.MousePosition).Subtract(screenCenter);
	}

	protected virtual void OnDragEnd(DragContext context)
	{
	}

	protected virtual void OnDragMove(DragContext context, PointF MousePosition)
	{
	}

	#region Defaultvalues
	protected virtual Matrix GetRotation()
	{
		return Matrix.Identity;
	}
	protected virtual Matrix GetWorldMatrix()
	{
		// SlimDX multiplies row vectors, so vertices are scaled, then rotated, then moved to
		// center plus offset.
		return (this.GetScaling() * GetRotation() * Matrix.Translation(GetRenderPosition()));
	}
	protected Matrix GetScaling()
	{
		return Matrix.Scaling(GetScale().X, GetScale().Y, GetScale().Z);
	}
	public virtual Vector3 GetScale()
	{
		return new Vector3(1f, 1f, 1f);
	}
	#endregion
	#endregion
	#region Pseudofunctions

	public virtual bool IsInteractive()
	{
		return this.isInteractive;
	}

	/// <summary>
	/// Whether the handle is drawn: ProcessInput draws it only while the isInteractive field is
	/// set, even where IsInteractive() is overridden to refuse input.
	/// </summary>
	public bool IsVisible()
	{
		return this.isInteractive;
	}

	protected virtual void OnActiveInput(DragContext context)
	{
	}

	public virtual List<Front> GetFronts()
	{
		return new List<Front>();
	}

	protected virtual bool CanStartDrag(DragContext context)
	{
		return true;
	}

	public virtual void OnFrameUpdate(FrameContext2 frame)
	{
	}

	#endregion
	#region Functions

	/// <summary>
	/// A press can only activate or start a drag when the controller is idle and no handle is
	/// captured. An ongoing drag is handled regardless of those checks.
	/// </summary>
	protected void HandleMouse(DragContext context)
	{
		if (IsActive())
			OnActiveInput(context);
		PointF position;
		if (IsActive() && IsInteractive() && context.Controller.IsIdle() && context.Controller.GetCapturedHandle() == null)
		{
			if (context.MouseButtons.HasAny(new MouseButtons[] { MouseButtons.Left, MouseButtons.Right }))
				context.Controller.SetActiveHandle(this);
			if (context.MouseButtons.Has(MouseButtons.Left) && !IsDragging())
			{
				SetDragging(true);
				OnDragStart(context);
			}
		}
		if (IsDragging())
		{
			// Releasing the left button ends the drag without a final OnDragMove.
			if (!context.MouseButtons.Has(MouseButtons.Left))
			{
				SetDragging(false);
				OnDragEnd(context);
				return;
			}
			switch (this.GetDragMode())
			{
				case DragMode.PositionFromCursor:
					position = context.MousePosition;
					break;
				// Keeps the grab point under the cursor. With offset (10,-5), a mouse at (200,150)
				// gives (190,155), which is then clamped against the screen size using
				// GetClampSize (20 pixels by default).
				case DragMode.RelativeMousePosition:
					position = context.MousePosition.ToPointF().Subtract(this.offsetBeforeStartDragging);
					position = position.Clamp(context.ScreenSize, this.GetClampSize());
					break;
				// Any other DragMode value throws.
				default:
					throw new NotImplementedException(this.GetDragMode().ToString());
			}
			OnDragMove(context, position);
		}
	}

	#region MouseOverFunctions

	protected bool IntersectsRay(PointF MousePosition, Matrix World, DragContext context)
	{
		// Refreshes the transform so the bounding box test uses the current position, rotation and
		// scale.
		UpdateBillboard();
		float rayDistance;
		Matrix mat;
		this.billboard.GetTransformation(out mat, context.Renderer.CurrentCamera);
		return Ray.Intersects(Gui3DUtility.GetTransformedMouseRay(MousePosition,
				mat, context.Renderer.Device.Viewport, context.Renderer.View * context.Renderer.Projection),
				this.billboard.BoundingBox, out rayDistance);
	}

	#endregion
	#endregion

	internal void ForceHover(bool hover)
	{
		SetHovered(hover);
	}

	public virtual void Dispose()
	{
	}

	/// <summary>
	/// Same distance as HitTest, but always on PlaneNoBillboardMovement rather than a GetHitPlane
	/// override.
	/// </summary>
	internal float GetDistanceToCenter(DragContext context)
	{
		Vector3 tempVector;
		context.GetMouseWorldPosition(context.MousePosition, context.PlaneNoBillboardMovement, out tempVector);
		return (tempVector - GetCenter()).Length();
	}

	internal virtual void CollectDebugShapes(List<CueItem> shapes)
	{
	}

	/// <summary>
	/// Builds a yellow marker at scale 1 for subclasses to add in CollectDebugShapes.
	/// </summary>
	protected CueItem CreateHandleMarker(Vector3 position)
	{
		CueItem marker = new CueItem(position, new Color4(Color.Yellow), 1.9f, 4f, 0f, 0f, 2f, 2f, 0f);
		marker.SetScale(1f);
		return marker;
	}

	/// <summary>
	/// Projects world-space label endpoints to screen space and queues them, with measured text
	/// size and on-screen extent, on the context's label queue.
	/// </summary>
	internal sealed class LabelWriter
	{
		public LabelQueue drawQueue;
		public SlimEngine.Renderer renderer;
		public System.Drawing.Font font;

		public LabelWriter()
		{
		}

		public void Draw(string text, Vector3 start, Vector3 end, Color color, Vector2 dimensions, object tag)
		{
			Vector3 screenStart = BillboardHandle.ToScreenPosition(this.renderer, start);
			Vector3 screenEnd = BillboardHandle.ToScreenPosition(this.renderer, end);
			Vector3 screenDelta = screenStart - screenEnd;
			// When the two endpoints project to within about 3 pixels of each other, the label is
			// dropped if the start lies outside the viewport or outside depth 0 to 1.
			if (screenDelta.LengthSquared() < 10f)
			{
				Viewport viewport = this.renderer.Device.Viewport;
				RectangleF bounds = new RectangleF(viewport.X, viewport.Y, viewport.Width, viewport.Height);
				if (screenStart.Z < 0f || screenStart.Z > 1f || !bounds.Contains(screenStart.X, screenStart.Y))
					return;
			}
			// The label's screen size comes from projecting points set half the given dimensions
			// either side of the midpoint.
			Vector3 center = (start + end) * 0.5f;
			Vector3 left = center - new Vector3(dimensions.X * 0.5f, 0f, 0f);
			Vector3 right = center + new Vector3(dimensions.X * 0.5f, 0f, 0f);
			Vector3 bottom = center - new Vector3(dimensions.Y * 0.5f, 0f, 0f);
			Vector3 top = center + new Vector3(dimensions.Y * 0.5f, 0f, 0f);
			Vector3 width = BillboardHandle.ToScreenPosition(this.renderer, left) - BillboardHandle.ToScreenPosition(this.renderer, right);
			float widthLength = width.Length();
			Vector3 height = BillboardHandle.ToScreenPosition(this.renderer, bottom) - BillboardHandle.ToScreenPosition(this.renderer, top);
			Vector2 size = new Vector2(widthLength, height.Length());
			// TextRenderer.MeasureText returns an empty size for an empty string, so a space is
			// measured instead.
			if (text.Length == 0)
				text = " ";
			this.drawQueue.Enqueue(new LabelQueue.LabelRequest(text, SlimEngine.ExtensionMethods.ToVector2(screenStart), SlimEngine.ExtensionMethods.ToVector2(screenEnd),
				TextRenderer.MeasureText(text, this.font), size, color, tag));
		}
	}

	protected enum DragMode
	{
		PositionFromCursor = 0,
		RelativeMousePosition = 1,
	}
}
