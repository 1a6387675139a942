using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ZalraLix.Export
{
    /// <summary>
    /// One column of a user-defined export, stored in the user settings. A column shows either a
    /// property of the export cue (ECPropertyName) or a value of the effect statistics (Special,
    /// the name of an IEffectStatistics member; a member taking an argument gets SpecialArg).
    /// A name that matches no member gives empty cells. Two descriptions are equal when they name
    /// the same value, whatever their text.
    /// </summary>
    public class ExportDataDescription : ExportColumn, IUITextProvider
    {
        private static readonly Type[] plainTypes = { typeof(string), typeof(float), typeof(int), typeof(IAddress) };

        public ExportDataDescription()
        {
            UIText = string.Empty;
            ECPropertyName = string.Empty;
            Special = string.Empty;
            SpecialArg = string.Empty;
        }

        /// <summary>
        /// Column header.
        /// </summary>
        public string UIText { get; set; }

        public string ECPropertyName { get; set; }

        public string Special { get; set; }

        public string SpecialArg { get; set; }

        /// <summary>
        /// The CSV writer keeps separators, quotes and line breaks in this column, quoting it,
        /// instead of removing them.
        /// </summary>
        public bool csv_DontRemoveSpecialCharactersInThisColumn { get; set; }

        public string Evaluate(ExportCueToTextArgs args)
        {
            if (!string.IsNullOrEmpty(Special))
                return EvaluateStatistics(args.GetStatistics());
            if (!string.IsNullOrEmpty(ECPropertyName))
            {
                PropertyInfo prop = typeof(ExportCue).GetProperty(ECPropertyName, BindingFlags.Public | BindingFlags.Instance);
                if (prop != null)
                    return Format(prop.GetValue(args.cue, null));
            }
            return string.Empty;
        }

        private string EvaluateStatistics(IEffectStatistics stat)
        {
            PropertyInfo prop = typeof(IEffectStatistics).GetProperty(Special);
            if (prop != null)
                return Format(prop.GetValue(stat, null));

            MethodInfo method = typeof(IEffectStatistics).GetMethod(Special);
            if (method != null && method.GetParameters().Length == 1)
            {
                Type argType = method.GetParameters()[0].ParameterType;
                if (argType == typeof(string))
                    return Format(method.Invoke(stat, new object[] { SpecialArg ?? string.Empty }));
                int index;
                if (argType == typeof(int) && int.TryParse(SpecialArg, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                    return Format(method.Invoke(stat, new object[] { index }));
            }
            return string.Empty;
        }

        private static string Format(object value)
        {
            if (value == null)
                return string.Empty;
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Every column the user can choose: the plain properties of an export cue, the plain
        /// effect statistics, and one column per metadata entry of the user's metadata
        /// preferences.
        /// </summary>
        public static IList<ExportDataDescription> GetAllAvailable()
        {
            var ret = new List<ExportDataDescription>();
            foreach (PropertyInfo prop in typeof(ExportCue).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (plainTypes.Contains(prop.PropertyType))
                    ret.Add(new ExportDataDescription { UIText = L.Loc(prop.Name), ECPropertyName = prop.Name });
            }
            foreach (PropertyInfo prop in typeof(IEffectStatistics).GetProperties())
            {
                if (plainTypes.Contains(prop.PropertyType))
                    ret.Add(new ExportDataDescription { UIText = L.Loc(prop.Name), Special = prop.Name });
            }
            var settings = GlobalSettings.CurrentUserSettings;
            if (settings != null && settings.MetadataPrefs != null && settings.MetadataPrefs.Pieces != null)
            {
                foreach (string key in settings.MetadataPrefs.Pieces.Keys)
                    ret.Add(new ExportDataDescription { UIText = key, Special = nameof(IEffectStatistics.GetMetadata), SpecialArg = key });
            }
            return ret;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ExportDataDescription;
            return other != null && other.ECPropertyName == ECPropertyName && other.Special == Special && other.SpecialArg == SpecialArg;
        }

        public override int GetHashCode()
        {
            return (ECPropertyName ?? string.Empty).GetHashCode() ^ (Special ?? string.Empty).GetHashCode() * 31 ^ (SpecialArg ?? string.Empty).GetHashCode() * 17;
        }
    }
}
