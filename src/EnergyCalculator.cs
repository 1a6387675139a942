/*
 * Takes an effect's energy either from speed, through its piecewise-linear mapping, or from a
 * manual value.
 */
using ZalraLix.Effects;
using SlimEngine;

internal static class EnergyCalculator {
    public static float GetEnergyValue(IEnergyDependent source, float speed) {
        if (source.EnergyInfo.EnergyType == EnergyDependentOnParentInfo.EnergyTypeEnum.Auto_Speed) {
            return MyMath.PiecewiseLinearInterpolation(speed, source.Mapping);
        }
        return source.EnergyInfo.ManualEnergy;
    }

    public static float GetScaledEnergy(IEnergyDependent source, float speed) {
        // Divides by six, so an energy of 3 becomes 0.5.
        return GetEnergyValue(source, speed) / 6f;
    }
}
