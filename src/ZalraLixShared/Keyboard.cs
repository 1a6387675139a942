using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalraLixShared
{
    public static class Keyboard
    {
        // identifiers found experimentally... not sure why :-@
        [DllImport("User32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern short GetAsyncKeyState(Keys vKey);
        
        /// <summary>
        /// IsKeyPressed calls this int overload, passing the Keys value as its number.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern short GetAsyncKeyState(int vKey);

        /// <summary>
        /// Checks the async state of a key (not KeyreDIRECT :-). 
        /// This can be used even if the program doesn't have focus.
        /// </summary>
        /// <param name="vKey"></param>
        /// <returns></returns>
        public static bool IsKeyPressed(Keys vKey)
        {
            // The high bit (0x8000) of the result is set while the key is down; the other bits are
            // ignored.
            return (0 != (GetAsyncKeyState((int)vKey) & 0x8000)); // return negative of zero :-)
        }
    }
}
