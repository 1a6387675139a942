/*
 * Display toggles where only overlays and status start enabled; the base GetPasses yields an empty
 * sequence, which subclasses may override.
 */
using System.Collections.Generic;

class ProcessingFlags
{
  public bool showGrid;
  public bool showLabels;
  public bool showBorders;
  public bool showShadows;
  public bool showGlow;
  public bool showTrails;
  public bool showOverlays = true;
  public bool showStatus = true;

  public ProcessingFlags()
  {
  }

  internal virtual IEnumerable<LabelBase> GetPasses(RenderContext context)
  {
    return new LabelBase[0];
  }
}
