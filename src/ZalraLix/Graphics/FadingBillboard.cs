/*
 * Wraps a Billboard so that it fades and resizes over a lifetime measured by an ITimer, registers
 * itself as a scene object, and reports IsAlive while the frame timestamp is below the lifetime.
 */
using System;
using SlimDX;
using SlimEngine;
using System.Drawing;

namespace ZalraLix.Graphics {
 /// <summary>
 /// Render sets t to the timestamp divided by the lifetime. Up to t = 0.5 brightness stays at its
 /// maximum; after that it is maximum times (1 - t) / 0.5. Lifetime 4 and timestamp 3 give t = 0.75
 /// and half brightness, which reaches 0 at t = 1. Size interpolates linearly from startSize to
 /// endSize. A lifetime of 0 only sets position and rotation and draws nothing.
 /// </summary>
 public class FadingBillboard : IRenderable, IRenderAndDisposable, ISceneObject, IDisposable, IGraphicsObject, IMortalGraphicsObject { Billboard billboard; readonly SceneObject sceneObject; protected float lifetime;Matrix rotation;protected float maximumBrightness;float startSize;float endSize;public float CurrentBrightness; ITimer timer; Vector3 position;Color baseColor; public FadingBillboard(ITimer timer, Billboard billboard, float startSize, float endSize, float lifetime, float maximumBrightness, Vector3 startPosition, Matrix rotation) { this.timer = timer; BaseColor = Color.White; this.startSize = startSize; this.endSize = endSize; this.billboard = billboard; this.lifetime = lifetime; this.rotation = rotation; this.maximumBrightness = maximumBrightness; Position = startPosition; SetScale(1); sceneObject = new SceneObject(this); } public ISceneObject SObj { get { return this; } } public SlimEngine.DepthBufferState DepthBuffer { get { return billboard.DepthBuffer; } set { billboard.DepthBuffer = value; } } public Vector3 Position { get { return position; } set { position = value; } } public Color BaseColor { get { return baseColor; } set { baseColor = value; } } public float Radius { get { return 1; } } void SetScale(float ns) { Matrix.Scaling(ns, ns, ns, out billboard.Scaling); } public bool IsAlive { get { return timer.FrameTimestamp < lifetime; } } public virtual void Render(Renderer renderer) { billboard.Rotation = rotation; billboard.BPosition = Position; if (lifetime == 0) { return; } float t = (float)timer.FrameTimestamp / lifetime;float scalingPercent = 0.5f;if (t > scalingPercent) { CurrentBrightness = maximumBrightness * (float)Math.Max(0, 1 - t) / scalingPercent; } else { CurrentBrightness = maximumBrightness;} float size = startSize + (endSize - startSize) * t; billboard.BrightnessFactor = CurrentBrightness; billboard.BaseColor = BaseColor; SetScale(size);billboard.Render(renderer); } public void Dispose() { sceneObject.Dispose(); } } // class
} // ns
