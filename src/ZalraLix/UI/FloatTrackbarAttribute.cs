/*
 * Marks a property with a trackbar range and display settings, which Apply copies onto an
 * AdvancedTrackbar.
 */
using System;

namespace ZalraLix.UI
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    class FloatTrackbarAttribute : Attribute
    {
        public readonly float Min;
        public readonly float Max;

        public FloatTrackbarAttribute(float min, float max)
        {
            Min = min;
            Max = max;
            // Values are shown unscaled unless a preset or the caller changes this.
            TextboxMultiplicator = 1;
        }

        public enum PresetEnum
        {
            None, Angle
        }

        PresetEnum preset;
        public PresetEnum Preset
        {
            get { return preset; }
            set
            {
                // Angle shows radians as degrees: the multiplicator 180/π turns a Max of π into
                // 180 with a ° suffix. Setting None afterwards leaves these values in place.
                if (value == PresetEnum.Angle)
                {
                    TextboxMultiplicator = (float)(180.0 / Math.PI);
                    AppendString = "°";
                }
                preset = value;
            }
        }


        public float TextboxMultiplicator { get; set; }

        public string AppendString { get; set; }

        public void Apply(AdvancedTrackbar tb)
        {
            tb.AppendString = AppendString;
            tb.TextboxMultiplicator = TextboxMultiplicator;
            tb.Minimum = Min;
            tb.Maximum = Max;
        }
    }
}
