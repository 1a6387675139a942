/*
 * Presents a list of cues as one ICueWithFirework. Reads go through SameOrDefault over all cues,
 * with an empty identifier as the fallback for Model and null for the overrides. Writes to Model
 * and MetadataOvr are applied to each cue.
 */
using System;
using System.Collections.Generic;
using ZalraLixShared;
using ZalraLix.Effects;
using System.Runtime.Serialization;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI.CueCommandGroup
{
	public class CueWithFireworkAdapter : IMySerializable, ICueWithFirework
	{
		/// <summary>
		/// Keeps the list reference, so changes the caller makes to the list later show up here.
		/// </summary>
		public CueWithFireworkAdapter(IList<ICueWithFirework> cues) { this.cues = cues; }

		readonly IList<ICueWithFirework> cues;

		public event Action<ICueWithFirework> EffectIDChanged;
		public void Unused() { EffectIDChanged.Fire(null); }

		public EffectIdentifier Model
		{
			get { return cues.SameOrDefault(c => c.Model, EffectIdentifier.CreateEmpty()); }
			set { foreach (var cue in cues)cue.Model = value; }
		}


		public Override Ovr
		{
			get { return cues.SameOrDefault(c => c.Ovr, null); }
			set
			{
			}
		}

		public MetadataOverridePerCue MetadataOvr { get { return cues.SameOrDefault(c => c.MetadataOvr, null); } set { foreach (var cue in cues) cue.MetadataOvr = value; } }
		
		public void Update() { }

		public void OnDeserialized(DeserializationArgs args) { }
		public void BeforeSerialized(SerializationArgs args) { }
	}
	
}
