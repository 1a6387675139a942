using System;

namespace ZalraLix
{
    /// <summary>
    /// Inside namespace ZalraLix this parameterless delegate is found before System.Action; generic
    /// Action&lt;T&gt; still resolves to System.
    /// </summary>
    public delegate void Action();
}
