/// <summary>
/// Shows one shared name popup for each effect by the given author, seeded with a copy of its
/// identifier, and renames the effect only when the user confirms with OK.
/// </summary>
internal static class EffectRenamer
{
    public static void RenameByAuthor(FireworkEffectLibrary library, string author)
    {
        using (UserEffectNamePopup popup = new UserEffectNamePopup(library))
        {
            foreach (var effect in library.FindByAuthor(author))
            {
                popup.ID = effect.Identifier.Duplicate();
                if (popup.ShowDialog("Edit old effect name", effect.Identifier.Name, false) == System.Windows.Forms.DialogResult.OK)
                {
                    library.Rename(effect, (ZalraLix.Effects.EffectIdentifier)popup.ID);
                }
            }
        }
    }

}
