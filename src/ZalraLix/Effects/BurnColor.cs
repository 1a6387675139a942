/*
 * A serializable value type that holds a burn color, either one entry of a fixed palette or a
 * custom RGB value, and turns it into a System.Drawing color, a packed ARGB int or a localized
 * name. The static constructor builds the shared palette from every enum member except Custom and
 * sets Tail to Spark. RandomColor draws from that palette. Equality and hashing look at the RGB
 * bytes only for Custom values and at the enum alone otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Xml.Serialization;

using SlimEngine;

namespace ZalraLix.Effects
{
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    [Serializable]
	public struct BurnColor : IEquatable<BurnColor>
	{
		public enum ColorEnum
		{
            Red, Orange, Gold, Yellow, Green, Blue, Purple, Spark, Invisible, Custom
		}

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")] // we require the enum to be defined
        static BurnColor()
        {
            Tail = new BurnColor(ColorEnum.Spark);

            colors = new List<BurnColor>();

            // Enum.GetValues returns members in value order, so the palette runs Red through
            // Invisible with Invisible last; RandomColor depends on that position.
            foreach (ColorEnum c in Enum.GetValues(typeof(ColorEnum)))
            {
                if (c == ColorEnum.Custom)
                {
                    continue;
                }

                colors.Add(new BurnColor(c));
            }
        }
        /// <summary>
        /// Chaining to this() zeroes the custom bytes and the property's backing field, so the
        /// Color setter may run inside a struct constructor.
        /// </summary>
        public BurnColor(ColorEnum color)
            : this()
        {
            Color = color;
        }
        
        
        public ColorEnum Color { get; set; }
        /// <summary>
        /// The three custom bytes matter only when Color is Custom; equality, hashing and
        /// GetSystemColor ignore them otherwise.
        /// </summary>
        public byte CustomR;
        public byte CustomG;
        public byte CustomB;

        public static readonly BurnColor Tail;

        [XmlIgnore]
        public bool IsInvisible
        {
            get
            {
                return Color == ColorEnum.Invisible;
            }
        }

        [XmlIgnore]
        public bool IsCustom
        {
            get
            {
                return Color == ColorEnum.Custom;
            }
        }

        private static List<BurnColor> colors;

        public static IList<BurnColor> PossibleColors
        {
            get { return colors; }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                // The key is "BurnColors." plus the enum name, for example "BurnColors.Red"; a
                // null result falls back to the bare enum name.
                string colname = L.Get("BurnColors." + Color.ToString(), string.Empty);
                if (colname != null)
                {
                    return colname;
                }

                return Color.ToString();
            }
        }

        public int GetRenderingColor()
        {
            // FromArgb with three components yields alpha 255, so Red packs to 0xFFFF0000, a
            // negative int.
            return GetSystemColor().ToArgb();
        }

        public System.Drawing.Color GetSystemColor()
        {
            switch (Color)
            {
                case ColorEnum.Red: return System.Drawing.Color.FromArgb(255, 0, 0);
                case ColorEnum.Orange: return System.Drawing.Color.FromArgb(255, 140, 20);
                case ColorEnum.Gold: return System.Drawing.Color.FromArgb(255, 220, 70);
                case ColorEnum.Yellow: return System.Drawing.Color.FromArgb(255, 250, 0);
                case ColorEnum.Green: return System.Drawing.Color.FromArgb(10, 255, 10);
                case ColorEnum.Blue: return System.Drawing.Color.FromArgb(20, 30, 230);
                case ColorEnum.Purple: return System.Drawing.Color.FromArgb(200, 30, 255);
                case ColorEnum.Spark: return System.Drawing.Color.FromArgb(255, 247, 230);
                // Invisible still maps to opaque black; callers must check IsInvisible to skip it.
                case ColorEnum.Invisible: return System.Drawing.Color.FromArgb(0, 0, 0);
                case ColorEnum.Custom: return System.Drawing.Color.FromArgb(CustomR, CustomG, CustomB);
                // Reached only by integer values cast to ColorEnum that name no member; these
                // render white.
                default: return System.Drawing.Color.FromArgb(255, 255, 255);
            }
        }

        internal static BurnColor RandomColor()
        {
            // With nine palette entries the upper bound passed is 7, while Invisible sits at index
            // 8, beyond that bound.
            return colors[MyRandom.GetInt(0, colors.Count - 2)]; // skip invisible color!
        }

        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);
            string result = Description;
            return result;
        }

        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public override bool Equals(object obj)
        {
            if (!(obj is BurnColor))
            {
                return false;
            }

            return Equals((BurnColor)obj);
        }

        public static bool Equals(BurnColor a, BurnColor other)
        {
            // A custom value equals only another custom value with the same bytes; a non-custom
            // value matches on the enum, so Custom on either side alone gives false.
            if (a.IsCustom)
            {
                if (!other.IsCustom)
                {
                    return false;
                }

                return other.CustomB == a.CustomB
                    && other.CustomR == a.CustomR
                    && other.CustomG == a.CustomG;
            }

            return other.Color == a.Color;
        }

        public override int GetHashCode()
        {
            if (IsCustom)
            {
                // Byte hashes are the values themselves, so (1, 2, 3) hashes to 1^2^3 = 0. Equal
                // customs share bytes, so the hash agrees with Equals.
                return CustomR.GetHashCode() ^ CustomG.GetHashCode() ^ CustomB.GetHashCode();
            }

            return Color.GetHashCode();
        }

        #region IEquatable<BurnColor> Members

        public bool Equals(BurnColor other)
        {
            return Equals(this, other);
        }

        #endregion
    }
}
