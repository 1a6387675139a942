using System;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.UI;

/// <summary>
/// The fronts of the show: a list (add, remove, reorder; a new front gets the next free
/// letter) and the properties of the selected front. The selection is shared with the 3D view
/// through the choreography's fronts viewstate.
/// </summary>
internal sealed class FrontsEditor : UserControl
{
    private readonly FrontListbox frontsList;

    private readonly AnythingEditor frontEditor;

    private Choreography choreography;

    private Front watchedFront;

    /// <summary>
    /// Raised when a front moves while its property editor has the focus, i.e. it was moved
    /// with a slider rather than dragged in the 3D view.
    /// </summary>
    public event Action AfterMovingAnyFrontViaSlider;

    public FrontsEditor()
    {
        frontsList = new FrontListbox();
        frontsList.Dock = DockStyle.Top;
        frontsList.Height = 150;
        frontsList.SelectedItemChanged += OnListSelectionChanged;

        frontEditor = new AnythingEditor();
        frontEditor.Dock = DockStyle.Fill;
        frontEditor.Visible = false;

        // The fill control is added first, so it takes the space the list leaves.
        Controls.Add(frontEditor);
        Controls.Add(frontsList);
    }

    public Front SelectedFront
    {
        get { return frontsList.SelectedItem; }
        set { frontsList.SelectedItem = value; }
    }

    /// <summary>
    /// Shows the fronts of another show.
    /// </summary>
    public void OnChoreographyChanged(Choreography choreography)
    {
        if (this.choreography != null)
        {
            this.choreography.FrontsViewstate.SelectionChanged -= OnViewstateSelectionChanged;
        }
        this.choreography = choreography;
        WatchFront(null);
        frontsList.fronts = choreography.Fronts;
        frontsList.ChangeBindingTo(choreography, "Fronts");
        choreography.FrontsViewstate.SelectionChanged += OnViewstateSelectionChanged;
        frontsList.SelectedItem = choreography.FrontsViewstate.SingleSelectedItem;
        ShowFront(frontsList.SelectedItem);
    }

    private void OnListSelectionChanged(Front front)
    {
        if (choreography != null)
        {
            choreography.FrontsViewstate.SingleSelectedItem = front;
        }
        ShowFront(front);
    }

    /// <summary>
    /// A front picked in the 3D view is selected in the list too.
    /// </summary>
    private void OnViewstateSelectionChanged(Front front)
    {
        if (frontsList.SelectedItem != front)
        {
            frontsList.SelectedItem = front;
        }
    }

    private void ShowFront(Front front)
    {
        WatchFront(front);
        if (front != null)
        {
            frontEditor.ChangeBindingTo(front);
        }
        frontEditor.Visible = front != null;
    }

    private void WatchFront(Front front)
    {
        if (watchedFront != null)
        {
            watchedFront.PositionsChanged -= OnFrontPositionsChanged;
        }
        watchedFront = front;
        if (watchedFront != null)
        {
            watchedFront.PositionsChanged += OnFrontPositionsChanged;
        }
    }

    private void OnFrontPositionsChanged()
    {
        if (frontEditor.ContainsFocus && AfterMovingAnyFrontViaSlider != null)
        {
            AfterMovingAnyFrontViaSlider();
        }
    }
}
