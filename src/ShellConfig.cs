/// <summary>
/// The values of a shell that a configuration key can stand for.
/// </summary>
internal enum ShellConfig
{
    Diameter,
    LiftingCharge,
    ChargeDuration,
}
