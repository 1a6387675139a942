/*
 * Disposable main window with client area, menu, invalidation, closing state and ID.
 */
using System;
using System.Windows.Forms;

internal interface IMainWindow : IDisposable
{
	Control ClientArea { get; }

	void ClearClientArea();

	void Invalidate();

	void SetMainMenu(MenuStrip menu);

	bool IsClosing { get; }

	string ID { get; }
}
