/*
 * Sets up a restricted show profile: a length cap, disabled camera and editor features, quantity
 * limits per effect name, and a fixed end date. GetMaxQuantity looks up the per-name limit. Filter
 * combines that limit with the choreography's usage count to drop effects with too few units left,
 * and keeps only effects whose Author matches one fixed string.
 */
using System;
using System.Collections.Generic;
using ZalraLix.Effects;

namespace ZalraLix
{
	/// <summary>
	/// Show restrictions for the event: limited length, limited effect quantities and an end date
	/// </summary>
	public class IxvavexSpecification : Choreography.Specification
	{
		/// <summary>
		/// Keyed by effect name; GetMaxQuantity lowercases the name before the lookup, so a key
		/// matches only if it equals that lowercased form.
		/// </summary>
		private Dictionary<string, int> maxQuantities = new Dictionary<string, int>();

		public IxvavexSpecification()
		{
			Chantilly2011 = true;
			MaxLength = 180f;
			AllowCameraMove = ShowCameraSidebar = AllowFrontEditor = AllowSceneryEditor = AllowOverride = false;
			DoesAdditionalFiltering = EnforceQuantityLimitation = true;
			// 20 * 1024 * 1024 evaluates to 20,971,520.
			MaxMusicFilesize = 20 * 1024 * 1024;
			AlwaysRebuildOnLibraryPopup = true;

			// Dictionary.Add throws on a duplicate key, so these names must all differ or
			// construction fails.
			maxQuantities.Add(ResourceStrings.DecodeString(-412302634), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412302601), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412302700), 20);
			maxQuantities.Add(ResourceStrings.DecodeString(-412302657), 30);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299962), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299927), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300026), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299991), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299983), 20);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299815), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299788), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299881), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299852), 20);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300196), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300163), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300282), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300242), 20);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300228), 20);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300085), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300059), 4);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300149), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412300118), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299446), 10);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299413), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299510), 6);
			maxQuantities.Add(ResourceStrings.DecodeString(-412299477), 6);

			EndDate = IxvavexEndDate;
			HasEndDate = true;
		}

		public static readonly DateTime IxvavexEndDate = new DateTime(2011, 5, 15, 23, 59, 59);

		public override Choreography.Specification.Type T
		{
			get { return Choreography.Specification.Type.FeuxDeChantilly2011; }
		}

		public override bool AllowEffect(FireworkEffect effect)
		{
			// Author is lowercased before the comparison, and the effect must also be read-only.
			return effect.Author.ToLower() == ResourceStrings.DecodeString(-412299318) && effect.ReadOnly;
		}

		public override void DoUIModifications(Choreography.Specification.UIModArgs components)
		{
			base.DoUIModifications(components);
		}

		public override void UndoUIModifications(Choreography.Specification.UIModArgs comp)
		{
			base.UndoUIModifications(comp);
		}

		public override int GetMaxQuantity(EffectIdentifier effect)
		{
			string name = effect.Name.ToLower();
			if (maxQuantities.ContainsKey(name))
				return maxQuantities[name];
			// Names without an entry get int.MaxValue, which in effect means no limit.
			return int.MaxValue;
		}

		public override IList<FireworkEffect> Filter(IList<FireworkEffect> effects, int minRequiredQuantity, Choreography choreography)
		{
			var result = new List<FireworkEffect>(64);
			foreach (FireworkEffect effect in effects)
			{
				// Unlike AllowEffect, this compares Author as is, without lowercasing.
				if (effect.Author == ResourceStrings.DecodeString(-412299297))
				{
					// Without a choreography the quantity check is skipped. The remaining count
					// must be strictly greater than minRequiredQuantity: a limit of 6 with 4 used
					// leaves 2, so a request for 2 excludes the effect while a request for 1 keeps
					// it.
					if (choreography == null || GetMaxQuantity(effect.Identifier) - choreography.GetNrUsed(effect.Identifier) > minRequiredQuantity)
						result.Add(effect);
				}
			}
			return result;
		}
	}
}
