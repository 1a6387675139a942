/*
 * Attribute placed on a property to describe the trackbar that edits it. It covers the range,
 * whether values may pass either end, the scale, the decimal places, and how the textbox displays
 * the value. Apply copies each setting onto an AdvancedTrackbar.
 */
using System;
using System.Reflection;



namespace ZalraLixShared.GenericUI
{
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	[Obfuscation(Exclude=true)]
	public sealed class FloatTrackbarAttribute : Attribute
	{
		public readonly float Min, Max;
		public bool AllowExceedMaximum {
			get;
			set;
		}
		
		public bool AllowExceedMinimum {
			get;
			set;
		}
		//used for UI only
		public ZalraLix.UI.ScaleEnum Scale {
			get;
			set;
		}
		
		public FloatTrackbarAttribute(float min, float max)
		{
			AllowExceedMaximum = false;
			AllowExceedMinimum = false;
			Min = min;
			Max = max;
			TextboxMultiplicator = 1.0f;
			Scale = ZalraLix.UI.ScaleEnum.Linear;
			DecimalPlaces = 2;
		}

		PresetEnum preset;
		public PresetEnum Preset {
			get { return preset; }
			set
			{
				// The Angle preset scales the textbox by 180/π and appends a degree sign, so a
				// stored 1.0 shows as about 57.30°. When Min exceeds Max, the factor is negated.
				if (value == PresetEnum.Angle)
				{
					TextboxMultiplicator = (float)(180.0 / Math.PI);
					AppendString = "°";
					if (Min > Max) TextboxMultiplicator *= -1;
				}
				preset = value;
			}
		}
		public float TextboxMultiplicator { get; set; }
		public string AppendString { get; set; }
		public int DecimalPlaces { get; set; }

		internal void Apply(ZalraLix.UI.AdvancedTrackbar tb)
		{
			tb.Scale = Scale;
			tb.AppendString = AppendString;
			tb.TextboxMultiplicator = TextboxMultiplicator;
			tb.Minimum = Min;
			tb.Maximum = Max;
			tb.DecimalPlaces = DecimalPlaces;
			tb.AllowExceedMaximum = AllowExceedMaximum;
			tb.AllowExceedMinimum = AllowExceedMinimum;
		}
	}
}
