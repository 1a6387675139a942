using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ZalraLixShared;

/// <summary>
/// Drop-down list over an assigned data source that shows one selected item of a bound element.
/// While MyDisposingHelper is held, selection changes come from code and subclasses do not write
/// them back; it is held while the data source is replaced and while the box is disposed.
/// </summary>
abstract class BaseComboBox : ComboBox
{
	protected readonly Latch MyDisposingHelper = new Latch();

	private IBindingList dataSourceList;

	protected BaseComboBox()
	{
		DropDownStyle = ComboBoxStyle.DropDownList;
		SelectedIndexChanged += OnSelectionChanged;
	}

	/// <summary>
	/// Called on every change of the selection.
	/// </summary>
	protected virtual void OnSelectionChanged(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Shows the bound element's item again; called whenever the data source list changes.
	/// </summary>
	protected abstract void LoadSelectedFront();

	public void AssignDataSource(IList list)
	{
		if (dataSourceList != null)
			dataSourceList.ListChanged -= OnDataSourceListChanged;
		using (MyDisposingHelper.GetToken())
			DataSource = list;
		dataSourceList = list as IBindingList;
		if (dataSourceList != null)
			dataSourceList.ListChanged += OnDataSourceListChanged;
	}

	private void OnDataSourceListChanged(object sender, ListChangedEventArgs e)
	{
		LoadSelectedFront();
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposing)
		{
			base.Dispose(false);
			return;
		}
		if (dataSourceList != null)
		{
			dataSourceList.ListChanged -= OnDataSourceListChanged;
			dataSourceList = null;
		}
		using (MyDisposingHelper.GetToken())
			base.Dispose(true);
	}
}
