/*
 * Declares an empty drawer class and an abstract base whose constructor is protected.
 */
using SlimDX;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLixShared.DrawingSystem
{
    public class HighLevelDrawer
    {
    }

    public abstract class LowLevelDrawer
    {
        protected LowLevelDrawer()
        {
        }
    }
}
