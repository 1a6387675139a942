/*
 * Declares a generic delegate that maps one argument of type T to a TResult.
 */
using System;

namespace SlimEngine.Helper
{
    public delegate TResult Func<T, TResult>(T a);
}
