/// <summary>
/// Maps a time (or another value) to the one the firing system can use, e.g. a start time
/// rounded to its timing grid. Apply runs Evaluate, which quantizes; the base leaves values
/// unchanged and never loops.
/// </summary>
internal abstract class IEffect
{
    public float Apply(float value)
    {
        return Evaluate(value);
    }

    public virtual float Evaluate(float value)
    {
        return Quantize(value);
    }

    public virtual float Quantize(float value)
    {
        return value;
    }

    public virtual bool IsLooping
    {
        get { return false; }
    }
}
