/*
 * Static helpers for raising property-change events, adding controls to the main window's client
 * area, registering UI hooks, and comparing vectors.
 */
using ZalraLix;
using ZalraLix.UI.GenericUI;
using SlimDX;
using System.ComponentModel;
using System.Windows.Forms;

static class UiHelpers
{
	internal static void RaisePropertyChanged(PropertyChangedEventHandler a, string b)
	{
		if (a != null)
		{
			// The event is raised with a null sender.
			a(null, new PropertyChangedEventArgs(b));
		}
	}

	internal static void AddToClientArea(IMainWindow a, Control b)
	{
		a.ClientArea.Controls.Add(b);
	}

	internal static bool VectorsApproxEqual(Vector3 a, Vector3 b)
	{
		// A tolerance of 0.01 is applied separately to X, Y and Z.
		float num = 0.01f;
		if (a.X.ApproxEquals(b.X, num) && a.Y.ApproxEquals(b.Y, num))
		{
			return a.Z.ApproxEquals(b.Z, num);
		}
		return false;
	}

	internal static void RegisterHook(IUIHookable a, IUIHok b)
	{
		a.HookManager.Register(b);
	}

	internal static void UnregisterHook(IUIHookable a, IUIHok b)
	{
		a.HookManager.Unregister(b);
	}
}
