/*
 * Tracing and stepping hooks whose bodies are empty, so calls to Trace or Step have no effect.
 */
using System;
using System.Diagnostics;
using ZalraLix;

sealed class DebugHelper
{
  public DebugHelper()
  {
  }

  public static void Trace(TraceProtocol proto, String s)
  {
  }

  [DebuggerStepThrough]
  [DebuggerStepperBoundary]
  public static void Step(Boolean condition)
  {
  }
}
