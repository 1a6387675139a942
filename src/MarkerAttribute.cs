/*
 * Memberless attribute that can mark assemblies, classes and methods; it holds no data.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly|AttributeTargets.Class|AttributeTargets.Method)]
internal sealed class MarkerAttribute:Attribute
{
    public MarkerAttribute() {
    }
}
