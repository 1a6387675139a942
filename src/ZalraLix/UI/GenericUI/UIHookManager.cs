using System.Collections.Generic;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// A hook that other code attaches to a control through its UIHookManager.
	/// </summary>
	public interface IUIHok
	{
	}

	/// <summary>
	/// A control that accepts hooks.
	/// </summary>
	public interface IUIHookable
	{
		UIHookManager HookManager { get; }
	}

	/// <summary>
	/// The hooks registered on one control, each at most once, in registration order.
	/// </summary>
	public class UIHookManager
	{
		private readonly List<IUIHok> hooks = new List<IUIHok>();

		public void Register(IUIHok hook)
		{
			if (!hooks.Contains(hook))
			{
				hooks.Add(hook);
			}
		}

		/// <summary>
		/// A hook that was not registered is ignored.
		/// </summary>
		public void Unregister(IUIHok hook)
		{
			hooks.Remove(hook);
		}
	}
}
