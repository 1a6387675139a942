/*
 * A combo box that mirrors the front of one bound element. User selection writes back to the
 * element, and the element's FrontChanged event reloads the selection.
 */
using System;
using System.ComponentModel;
using ZalraLix.Choreography_Data_Model;

sealed class FrontSelector : BaseComboBox
{
	private IFrontElement m_selection;

	public FrontSelector()
	{
	}

	#region EVENTS
	protected override void OnSelectionChanged(object sender, EventArgs e)
	{
		// Skips writing back while MyDisposingHelper is not free and when nothing is bound.
		if (MyDisposingHelper.IsFree && m_selection != null)
			m_selection.Front = this.SelectedItem as Front;
	}
	#endregion

	#region FUNCTIONS
	public void Bind(IFrontElement sel, BindingList<Front> viewList)
	{
		// Unsubscribes from the previous element so its changes no longer reach this box.
		if (this.m_selection != null)
			this.m_selection.FrontChanged -= FrontChanged;
		this.m_selection = sel;
		this.AssignDataSource(viewList);
		// The selection is set under a token from the same helper that OnSelectionChanged checks
		// before writing back to the element.
		using (this.MyDisposingHelper.GetToken())
		{
			if (sel == null)
				this.SelectedItem = null;
			else
				this.SelectedItem = sel.Front;
		}
		if (this.m_selection != null)
			this.m_selection.FrontChanged += FrontChanged;
	}

	/// <summary>
	/// After this call, selection changes no longer write back, and LoadSelectedFront does nothing.
	/// </summary>
	internal void Unbind()
	{
		this.m_selection = null;
	}

	protected override void LoadSelectedFront()
	{
		if (this.m_selection != null)
			using (this.MyDisposingHelper.GetToken())
				this.SelectedItem = this.m_selection.Front;
	}

	private void FrontChanged()
	{
		this.LoadSelectedFront();
	}
	#endregion
}
