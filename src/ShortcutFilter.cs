/*
 * Decides whether a shortcut applies to a form. The form must contain focus, its active control
 * must not be a TextBox, NumericUpDown or ToolStrip, and the key must report as pressed.
 */
using ZalraLix;
using System.Windows.Forms;

internal sealed class ShortcutFilter
{
    public ShortcutFilter(Form form)
    {
        this.form = form;
    }

    public bool ShouldHandleShortcut(Keys test)
    {
        return this.form.ContainsFocus && !ShortcutFilter.IsTextInputControl(this.form.ActiveControl) && test.IsPressed();
    }

    private static bool IsTextInputControl(Control c)
    {
        return c is TextBox || c is NumericUpDown || c is ToolStrip;
    }

    public readonly Form form;
}
