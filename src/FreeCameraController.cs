/*
 * Moves a free camera from mouse and keyboard input in a viewport. A right-button drag works only
 * while the controller is active, and a middle-button drag works at any time; either moves the
 * camera focus by the mouse delta between move events. OnSceneChanged reads the W/S, A/D and R/F
 * keys and moves camera and focus together, scaled by frame time. The active flag comes from
 * outside through SetActive, and the camera can be swapped with SetCamera.
 */
using System;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;

internal sealed class FreeCameraController : ViewportMouseController
{
	private ZalraLix.Camera_System.FreeCamera camera;
	private readonly Label focusBox;
	private Point lastMousexyCoords;
	private bool isMouseDragActive;
	private Vector3 cameraMove;
	private bool freeCameraIsActive;
	public FreeCameraController(ZalraLix.Camera_System.FreeCamera camera, CameraTarget panel, Label focusBox) : base(panel) {
		Contract.Requires(focusBox != null);
		this.focusBox = focusBox;
		this.camera = camera;
		if (panel == null)
			throw new ArgumentException("The camera must track an object.");
	}
	[Pure]
	public bool GetActive() {
		return freeCameraIsActive;
	}
	public void SetActive(bool b) {
		freeCameraIsActive = b;
	}
	protected override void OnMouseDown(object o, MouseEventArgs mea) {
		// The pressed position is stored so that the first move computes its delta from it.
		if( ((mea.Button == System.Windows.Forms.MouseButtons.Right) && GetActive()) ||
			(mea.Button == System.Windows.Forms.MouseButtons.Middle)) { //begin mouse drag
			
			isMouseDragActive = true;
			lastMousexyCoords = mea.Location;
			focusBox.Focus();
			
		}else if(!GetActive()) {
			isMouseDragActive = false;
		}
	}

	protected override void OnMouseMove(object o, MouseEventArgs mea) {
		// While inactive, any move without the middle button ends a drag.
		if ( (!GetActive()) && (mea.Button != System.Windows.Forms.MouseButtons.Middle)) { //we no longer handle mouse dragging events
			
			isMouseDragActive = false;
			return;
			
		}else if(isMouseDragActive) { //Time to drag the focus for the free camera 
			
			//where was the mouse and where it is now for drag 
			if( ((mea.Button == System.Windows.Forms.MouseButtons.Right) && GetActive()) ||
				(mea.Button == System.Windows.Forms.MouseButtons.Middle)) {
			
				Point newMousePosition, deltaxyMousePosition;
				newMousePosition = mea.Location;
				
				// For example, a move from (100, 50) to (104, 47) drags the focus by (4, -3), and
				// the new point becomes the base for the next move.
				deltaxyMousePosition = new Point(newMousePosition.X - lastMousexyCoords.X, mea.Location.Y - lastMousexyCoords.Y);
				camera.DragFocus(deltaxyMousePosition.X, deltaxyMousePosition.Y);
				lastMousexyCoords = mea.Location;
			}else isMouseDragActive = false;
		}
	}

	public void SetCamera(ZalraLix.Camera_System.FreeCamera cam) {
		camera = cam;
	}
	internal override void OnSceneChanged() {
		base.OnSceneChanged();
		// Keys are read only while active or while the middle button is held.
		if (!GetActive() &&(!Control.MouseButtons.HasFlag(MouseButtons.Middle))) return;
		
		float move_mult = 50f;
		if (KeyboardState.GetKey(Keys.ShiftKey)) {
			move_mult *= 5;
		}
		
		// If both keys of a pair are down, the one tested first wins: A over D, W over S, R over
		// F.
		if(KeyboardState.GetKey (Keys.A)) {
			cameraMove.X = -move_mult;
		}else if (KeyboardState.GetKey (Keys.D)) {
			cameraMove.X = move_mult;
		} else{
			cameraMove.X = 0; 
		}
		
		if (KeyboardState.GetKey (Keys.W)) {
			cameraMove.Z = move_mult;
		}else if(KeyboardState.GetKey (Keys.S)) {
			cameraMove.Z = -move_mult;
		}else {
			cameraMove.Z = 0; 
		}
		
		if(KeyboardState.GetKey (Keys.R)) {
			cameraMove.Y = move_mult;
		}else if (KeyboardState.GetKey (Keys.F)) {
			cameraMove.Y = -move_mult;
		} else{ 
			cameraMove.Y = 0;
		}
		// For example, Shift and W with a frame time of 0.02 give Z = 250 and a first argument of
		// 5; the arguments are passed in the order Z, X, Y.
		if (cameraMove.LengthSquared() >0) 
			camera.MoveCameraAndFocus(cameraMove.Z*(float)FrameTimer.FrameTime, cameraMove.X*(float)FrameTimer.FrameTime, cameraMove.Y*(float)FrameTimer.FrameTime);
	}
}
