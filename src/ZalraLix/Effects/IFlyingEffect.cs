/*
 * Predicts an effect's maximum height and also returns a time through an out parameter.
 */
namespace ZalraLix.Effects {
    interface IFlyingEffect {
        float PredictMaximumHeight(out float time);
    }
}
