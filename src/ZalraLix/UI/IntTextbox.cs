namespace ZalraLix.UI
{
    /// <summary>
    /// A textbox that edits an int, converted through IntNumberProvider.
    /// </summary>
    public class IntTextbox : ConvertedTextbox<int, ZalraLixShared.IntNumberProvider>
    {
        public IntTextbox()
        {
            
        }
    }
}
