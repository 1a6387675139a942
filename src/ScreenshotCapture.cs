/*
 * Saves a single screenshot during a video render job. When the engine is ready, it keeps the
 * renderer and hooks its post-render event. On the post-render call where the job's frame count
 * equals 8, it writes the rendered target to the job's output folder under a fixed file name.
 */
using System;
using System.Drawing;
using System.IO;
using SlimEngine;
using SlimDX.Direct3D9;

internal sealed class ScreenshotCapture {
	private SceneRenderer2 renderer;
	private VideoRenderJob job;
	public ScreenshotCapture(VideoRenderJob job) {
		this.job = job;
		job.AddEngineReadyHandler(new Action<FrameContext>(this.OnEngineCreated));
	}
	public void OnEngineCreated(FrameContext context) {
		this.renderer = context.Host.GetRenderer();
		context.Host.GetRenderer().AddPostRenderHandler(new Action<IRenderTarget>(this.OnPostRender));
	}
	private void OnPostRender(IRenderTarget target) {
		bool flag = this.job.FrameCount == 8;
		if (flag) {
			bool flag2;
			byte[] array;
			// The using block disposes the bitmap right after saving; the other two outputs of
			// GetScreenshot go unused.
			using (Bitmap bitmap = this.renderer.GetScreenshotFacility().GetScreenshot(target, ImageFileFormat.Png, out flag2, out array)) {
				bitmap.Save(Path.Combine(this.job.OutputFolder, "2Q.jpg"));
			}
		}
	}
}
