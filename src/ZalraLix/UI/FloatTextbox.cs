/*
 * Specializes ConvertedTextbox for float values using FloatNumberProvider, adding no behaviour.
 */
namespace ZalraLix.UI
{
    public class FloatTextbox : ConvertedTextbox<float, ZalraLixShared.FloatNumberProvider>
    {
        public FloatTextbox()
        {
            
        }
    }
}
