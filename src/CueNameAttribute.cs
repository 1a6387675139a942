/*
 * Property-only attribute, at most one per property, carrying a cue name string set through
 * CueName.
 */
using System;

[AttributeUsage(AttributeTargets.Property, Inherited = true,
    AllowMultiple = false)]
sealed class CueNameAttribute : Attribute {
    string cueName;

    public CueNameAttribute() {
    }

    public string CueName {
        get { return cueName; }
        set { cueName = value; }
    }
}
