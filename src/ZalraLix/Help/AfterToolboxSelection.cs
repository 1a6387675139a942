/*
 * Shows a balloon tip when a toolbox item is chosen, limited to three showings per item type. The
 * counts are kept in a serializable dictionary keyed by type name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ZalraLix.Help
{
	public class AfterToolboxSelection : HelpAction
	{
		int _maxNrShowingsPerCue = 3;

		public AfterToolboxSelection()
		{
			NrShowings = new SerializableDictionary<string, int>();
		}

		SerializableDictionary<string, int> _nrShowings;

		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public SerializableDictionary<string, int> NrShowings
		{
			get { return this._nrShowings; }
			set { this._nrShowings = value; }
		}

		public bool ShouldShowFor(MemberInfo cueType)
		{
			int nrShown;
			// Counts are keyed by Name only, so types with the same short name in different
			// namespaces share one count. Example: after three OnShown calls for a type, nrShown
			// is 3 and ShouldShowFor returns false.
			bool haveSeen = NrShowings.TryGetValue(cueType.Name, out nrShown);
			return (!haveSeen || nrShown < this._maxNrShowingsPerCue);
		}

		public void OnShown(MemberInfo cueType)
		{
			if(NrShowings.ContainsKey(cueType.Name))
				NrShowings[cueType.Name] = NrShowings[cueType.Name] + 1;
			else
				NrShowings.Add(cueType.Name, 1);
		}

		internal void ShowToolboxTip(Control targetPanel, Point wherePoint, Type toolboxItemType)
		{
			if(toolboxItemType != null && ShouldShowFor(toolboxItemType))
			{
				// The count rises before the bubble is shown, and a null type shows nothing.
				OnShown(toolboxItemType);
				ShowInfoBubble(L.Loc("Drag this cue to the timeline and double click it to program the play times."),
						L.Loc("You can hold down shift or control to move the cue after dragging it to the preview window."),
						targetPanel, wherePoint, 0);
			}
		}
	}
}
