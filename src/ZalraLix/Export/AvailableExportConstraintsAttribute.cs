/*
 * Property attribute that fills a combobox with export constraint names taken from one static list
 * shared by every use of the attribute. The names are sorted alphabetically, and Angle is dropped
 * when the property bag marks the Angular feature as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalraLix.UI;

namespace ZalraLix.Export
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class AvailableExportConstraintsAttribute : ComboboxGeneratorAttribute
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        public static List<string> AvailableConstraints = new List<string>();
        protected override object[] GetPossibleValues(ZalraLix.UI.CreateControlParams param)
        {
            List<string> remove = new List<string>();
            // Angle is removed only when the Angular key is present and its value is false, so a
            // missing key keeps it.
            if (param.propertyBag.Keys.Contains(SupportedFeatureValues.Angular) && (bool)param.propertyBag[SupportedFeatureValues.Angular] == false)
            {
                remove.Add(ExportConstraintType.Angle.ToString());
            }
            // Except also drops duplicates, so ["Position","Angle","Angle"] with Angular false
            // gives ["Position"].
            return AvailableConstraints.OrderBy(x => x).Except(remove).ToArray();
        }
        public AvailableExportConstraintsAttribute()
        {
        }
        public static bool UserHasChoice
        {
            // This counts the full list before any Angle removal, so an empty or single-entry list
            // means no choice.
            get { return AvailableConstraints.Count > 1; }
        }
    }
}
