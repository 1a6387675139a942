using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Which keys are held down now, as the application's window messages tell: key-down and key-up
/// messages are watched from the first question on, on the thread that asks (the UI thread).
/// </summary>
internal static class KeyboardState
{
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const int WM_SYSKEYUP = 0x0105;

    private static readonly HashSet<Keys> pressed = new HashSet<Keys>();
    private static KeyFilter filter;

    /// <summary>
    /// Whether the key (a key code such as Keys.A or Keys.ShiftKey) is held down.
    /// </summary>
    public static bool GetKey(Keys key)
    {
        if (filter == null)
        {
            filter = new KeyFilter();
            Application.AddMessageFilter(filter);
        }
        lock (pressed)
        {
            return pressed.Contains(key & Keys.KeyCode);
        }
    }

    private sealed class KeyFilter : IMessageFilter
    {
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN || m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
            {
                Keys key = (Keys)(m.WParam.ToInt64() & (long)Keys.KeyCode);
                lock (pressed)
                {
                    if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                    {
                        pressed.Add(key);
                    }
                    else
                    {
                        pressed.Remove(key);
                    }
                }
            }
            // The message goes on to its window as usual.
            return false;
        }
    }
}
