/*
 * Handles placeholder steps by doing nothing: Process ignores its argument and Dispose releases
 * nothing.
 */
using System;
using SlimDX;

internal sealed class PlaceholderCueHandler : UpdateStepBase, IDisposable
{
    public PlaceholderCueHandler()
    {

    }

    public override void Process(PageCaching_Placeholder placeholder) { 
    }

    public void Dispose()
    {
    }
}
