/*
 * Runs screenshot tests, one per public method of this class whose name starts with a fixed
 * prefix. Begin creates the output folder if needed and deletes the files in it. Each RunNextTest
 * call saves the back buffer for the test run on the previous call under the method name minus the
 * prefix, removes that test from the queue, then clears the renderer's pipeline caches and runs
 * the next test. A screenshot is thus taken one call after its test ran, and the final call only
 * saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SlimDX.Direct3D9;

sealed class ScreenshotTestRunner : RenderJob
{
  private SceneRenderer2 renderer;
  private string outputFolder = ResourceStrings.DecodeString(-412350158);
  private Queue<MethodInfo> pendingTests = new Queue<MethodInfo>();
  private bool isFirstTest = true;

  public ScreenshotTestRunner()
  {
    // GetMethods returns methods in no guaranteed order, so tests may run in any sequence.
    foreach (var method in GetType().GetMethods())
    {
      if (method.Name.StartsWith(ResourceStrings.DecodeString(-412349985)))
        pendingTests.Enqueue(method);
    }
  }

  public override bool HasPendingTests()
  {
    return pendingTests.Count > 0;
  }

  public override void Begin(FrameContext context)
  {
    base.Begin(context);
    if (!Directory.Exists(outputFolder))
      Directory.CreateDirectory(outputFolder);

    foreach (var file in Directory.GetFiles(outputFolder))
      File.Delete(file);
  }

  private void SaveScreenshot(string testName)
  {
    bool success;
    byte[] rawData;
    using (var bitmap = renderer.GetScreenshotFacility().GetScreenshot(renderer.Renderer.BackBuffer, ImageFileFormat.Png, out success, out rawData))
    {
      bitmap.Save(outputFolder + testName + ResourceStrings.DecodeString(-412287669));
    }
  }

  private void RunTest(MethodInfo test)
  {
    renderer.ClearPipelineCaches();
    test.Invoke(this, new object[0]);
  }

  public override void RunNextTest(FrameContext context)
  {
    renderer = context.Host.GetRenderer();
    if (!HasPendingTests())
      return;

    if (!isFirstTest)
    {
      SaveScreenshot(pendingTests.Peek().Name.Replace(ResourceStrings.DecodeString(-412349985), string.Empty));
      pendingTests.Dequeue();
      if (!HasPendingTests())
        return;
    }
    isFirstTest = false;
    RunTest(pendingTests.Peek());
    base.RunNextTest(context);
  }

  public void Finish()
  {
  }
}
