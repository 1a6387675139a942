/*
 * A name prompt for user effects, built from a localized resource title, the global user effect
 * path and the library passed in.
 */
using ZalraLix;
using ZalraLix.UI.Effect_Editing;

sealed class UserEffectNamePopup : BaseIdentifierPopup
{
	public UserEffectNamePopup(FireworkEffectLibrary library)
		: base(L.Loc(ResourceStrings.DecodeString(-412343509)), GlobalSettings.GetInstance().UserEffectPath, library)
	{
	}
}
