using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using ZalraLix;

/// <summary>
/// Helpers for controls, menus and file dialogs, and the settings that exporters keep under a
/// key.
/// </summary>
static class ControlHelpers
{
	/// <summary>
	/// Whether the last export wrote nothing: the user cancelled the request for its target file,
	/// or the exporter stopped before writing.
	/// </summary>
	internal static bool TargetCancelled;

	/// <summary>
	/// Asks for the target file that the setting under the key names: the save dialog starts from
	/// the file kept there (in the user's registry key of the program), and the file chosen is kept
	/// there. The default when the user cancels.
	/// </summary>
	internal static string GetSetting(string key, string defaultValue)
	{
		using (RegistryKey settings = Registry.CurrentUser.CreateSubKey(@"Software\" + GlobalSettings.DefaultConfigName))
		using (SaveFileDialog dialog = new SaveFileDialog())
		{
			object value = settings.GetValue(key);
			dialog.FileName = value == null ? defaultValue : value.ToString();
			TargetCancelled = dialog.ShowDialog() != DialogResult.OK;
			if (TargetCancelled)
			{
				return defaultValue;
			}
			settings.SetValue(key, dialog.FileName);
			return dialog.FileName;
		}
	}

	/// <summary>
	/// The rectangle spanned from the origin by a size that may be negative (a frame dragged up or
	/// to the left).
	/// </summary>
	internal static Rectangle GetRectangle(Point origin, Size size)
	{
		int x = size.Width < 0 ? origin.X + size.Width : origin.X;
		int y = size.Height < 0 ? origin.Y + size.Height : origin.Y;
		return new Rectangle(x, y, System.Math.Abs(size.Width), System.Math.Abs(size.Height));
	}

	/// <summary>
	/// Asks for a folder; null when the user cancels.
	/// </summary>
	internal static string ShowFolderDialog()
	{
		using (FolderBrowserDialog dialog = new FolderBrowserDialog())
		{
			return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
		}
	}

	/// <summary>
	/// Asks for a file to save to, offering the files of the filter; null when the user cancels.
	/// </summary>
	internal static string ShowSaveDialog(string filter)
	{
		using (SaveFileDialog dialog = new SaveFileDialog())
		{
			dialog.Filter = filter;
			return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
		}
	}

	/// <summary>
	/// Gives every control inside the container that has no tool tip of its own the container's
	/// tool tip.
	/// </summary>
	internal static void AttachToolTips(Control container, ToolTip toolTip)
	{
		string text = toolTip.GetToolTip(container);
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		foreach (Control child in container.Controls)
		{
			if (string.IsNullOrEmpty(toolTip.GetToolTip(child)))
			{
				toolTip.SetToolTip(child, text);
			}
			AttachToolTips(child, toolTip);
		}
	}

	/// <summary>
	/// The enabled menu item, at any depth, whose shortcut is the keys; null when there is none.
	/// </summary>
	internal static ToolStripMenuItem FindMenuItemForShortcut(MenuStrip menu, Keys keys)
	{
		return FindMenuItemForShortcut(menu.Items, keys);
	}

	private static ToolStripMenuItem FindMenuItemForShortcut(ToolStripItemCollection items, Keys keys)
	{
		foreach (ToolStripItem item in items)
		{
			ToolStripMenuItem menuItem = item as ToolStripMenuItem;
			if (menuItem == null || !menuItem.Enabled)
			{
				continue;
			}
			if (menuItem.ShortcutKeys == keys)
			{
				return menuItem;
			}
			ToolStripMenuItem found = FindMenuItemForShortcut(menuItem.DropDownItems, keys);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The innermost control that has the focus in the form.
	/// </summary>
	internal static Control GetActiveControl(ContainerControl form)
	{
		Control active = form.ActiveControl;
		ContainerControl container = active as ContainerControl;
		while (container != null && container.ActiveControl != null)
		{
			active = container.ActiveControl;
			container = active as ContainerControl;
		}
		return active;
	}

	/// <summary>
	/// Whether the control, or one of its parents, is being edited in the designer.
	/// </summary>
	internal static bool IsInDesignMode(Control control)
	{
		if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
		{
			return true;
		}
		for (Control c = control; c != null; c = c.Parent)
		{
			if (c.Site != null && c.Site.DesignMode)
			{
				return true;
			}
		}
		return false;
	}
}
