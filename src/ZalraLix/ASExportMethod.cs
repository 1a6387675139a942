/*
 * Turns an AutoSequence into StepperPartExportCue entries appended to the caller's list, after
 * sorting its items by start time. Mode selects either one part covering the whole sequence or one
 * part per item.
 */
using System;
using System.Collections.Generic;
using System.Linq.Bridge;
using System.Xml.Serialization;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Export;

namespace ZalraLix
{
	/// <summary>
	/// Exports an auto sequence as stepper parts, either one step per cue or all cues at once
	/// </summary>
	[XmlType(TypeName = "ASMultiChannelMethod")]
	public class ASExportMethod : CueExportMethod
	{
		private StepperFireMode mode;

		public ASExportMethod()
		{
		}

		/// <summary>
		/// Mode is excluded from XML serialization, so a deserialized instance has the default
		/// Mode, and GetExportCues throws until Mode is set.
		/// </summary>
		[XmlIgnore]
		public StepperFireMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		public override void GetExportCues(Cue parentCue, float timeOffset, IList<ExportCue> list, ChannelAssignmentConverter conv)
		{
			var sequence = parentCue as AutoSequence;
			if (sequence == null)
				throw new InvalidOperationException(ResourceStrings.DecodeString(-412299312));

			var items = new List<Cue>(sequence.Items);
			items = items.OrderBy(cue => cue.StartTime).ToList();

			// Checks that Items yields as many cues as the sequence reports.
			if (items.Count != sequence.Count)
				throw new InvalidOperationException(ResourceStrings.DecodeString(-412299360) + items.Count
					+ ResourceStrings.DecodeString(-412299707) + sequence.Count);

			if (Mode == default(StepperFireMode))
				throw new InvalidOperationException(ResourceStrings.DecodeString(-412299685));

			int stepCount, cuesPerStep;
			bool singleStep;
			// For example, with five items One gives a single part built from items[0] with
			// cuesPerStep 5. Multiple gives five parts, indices 0 to 4, each with cuesPerStep 1.
			if (Mode == StepperFireMode.One)
			{
				stepCount = 1;
				cuesPerStep = sequence.Count;
				singleStep = true;
			}
			else if (Mode == StepperFireMode.Multiple)
			{
				stepCount = items.Count;
				cuesPerStep = 1;
				singleStep = false;
			}
			else
			{
				throw new NotImplementedException(Mode.ToString());
			}

			for (int i = 0; i < stepCount; i++)
				list.Add(new StepperPartExportCue(sequence, (ASElement)items[i], i, cuesPerStep, timeOffset, singleStep, conv));
		}
	}
}
