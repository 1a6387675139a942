using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix.Export;

/// <summary>
/// Text box that shows a channel assignment as the firing system writes it. When the user leaves
/// it or presses Enter, the text is read back: a valid channel that differs from the bound one is
/// stored and fixed, an empty one gives the cue back to automatic assignment, and an invalid one
/// turns the box red with the reason as its tool tip. The leave callback runs after that.
/// </summary>
internal class BindableTextBox : TextBox
{
    private ChannelAssignment assignment;
    private ChannelAssignmentConverter converter;
    private FiringSystemInformationToGUIAdapter adapter;
    private System.Action leaveCallback;
    private readonly ToolTip errorTip = new ToolTip();

    public void ChangeBindingTo(ChannelAssignment assignment, ChannelAssignmentConverter converter, FiringSystemInformationToGUIAdapter adapter)
    {
        if (this.assignment != null)
            this.assignment.PropertyChanged -= OnAssignmentChanged;
        this.assignment = assignment;
        this.converter = converter;
        this.adapter = adapter;
        assignment.PropertyChanged += OnAssignmentChanged;
        ShowAssignment();
    }

    public void onLeave(System.Action callback)
    {
        leaveCallback = callback;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            ReadBack();
            e.Handled = true;
        }
        base.OnKeyDown(e);
    }

    protected override void OnLeave(EventArgs e)
    {
        ReadBack();
        base.OnLeave(e);
        if (leaveCallback != null)
            leaveCallback();
    }

    private void OnAssignmentChanged(object sender, PropertyChangedEventArgs e)
    {
        ShowAssignment();
    }

    private void ShowAssignment()
    {
        Text = converter.FormatAssignment(assignment);
        BackColor = SystemColors.Window;
        errorTip.SetToolTip(this, string.Empty);
    }

    private void ReadBack()
    {
        if (assignment == null)
            return;
        ChannelAssignment proposed;
        string error;
        if (!converter.TryParseAssignment(Text, out proposed))
        {
            error = converter.GetDefaultAssignment();
        }
        else if (adapter.TryValidateProposedChannelAssignment(proposed, out error))
        {
            if (!proposed.IsAssigned)
            {
                assignment.ClearAssignment();
            }
            else if (!assignment.Equals(proposed))
            {
                assignment.Module = proposed.Module;
                assignment.Pin = proposed.Pin;
                assignment.AnnounceFixed();
            }
            ShowAssignment();
            return;
        }
        BackColor = Color.Red;
        errorTip.SetToolTip(this, error);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (assignment != null)
                assignment.PropertyChanged -= OnAssignmentChanged;
            errorTip.Dispose();
        }
        base.Dispose(disposing);
    }
}
