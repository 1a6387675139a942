using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.Help
{
	[SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
	public class HelpAction
	{
		public HelpAction()
		{
		}

		/// <summary>
		/// Shows immediately at the center of the target control.
		/// </summary>
		public static void ShowInfoBubble(string title, string message, Control targetPanel)
		{
			ShowInfoBubble(title, message, targetPanel, targetPanel.GetMiddle(), 0);
		}

		/// <remarks>
		/// ToolTip registers event handlers on the control on which it is shown. It's Hide() method is automatically 
		/// called when the form's Deactivate event fires. Which will happen when the form is closed. That in turn 
		/// ensures that its Windows handle is destroyed and event handlers are unregistered. After that there are 
		/// no disposable objects left.
		/// 
		/// You can verify this for yourself with Reflector or the Reference Source. Relevant methods are, in order, 
		/// BaseFormDeactivate, HideAllToolTips, Hide, ClearTopLevelControlEvents.
		/// </remarks>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = @"ToolTip registers event handlers on the control on which it is shown. It's Hide() method is automatically called when the form's Deactivate event fires. Which will happen when the form is closed. That in turn ensures that its Windows handle is destroyed and event handlers are unregistered. After that there are no disposable objects left. You can verify this for yourself with Reflector or the Reference Source. Relevant methods are, in order, BaseFormDeactivate, HideAllToolTips, Hide, ClearTopLevelControlEvents. You don't have to call Dispose(), you don't have a leak.")]
		public static void ShowInfoBubble(string title, string message, Control targetPanel, Point targetPoint,
		                                  int delay)
		{
			//Don't show if we don't have a visible target.
			if(Form.ActiveForm == null)
				return;

			// Debug-time check only; it does not stop an empty message from being shown.
			DebugHelper.Step(!message.IsNullOrEmpty());

			// Deferred so the bubble can be shown after a delay. The disposed check runs when it
			// fires, since the target may have closed meanwhile.
			System.Action showAction = delegate
			                    	{
			                    		ToolTip tt = new ToolTip { IsBalloon = true, ToolTipIcon = ToolTipIcon.Info, ToolTipTitle = title};

			                    		if(targetPanel.IsDisposed) return;

			                    		//Make it stick sufficiently long
			                    		const int repetitions = 2;
			                    		// Shown twice to keep it up long enough. The duration
			                    		// grows with the text: a 10 char title and a 40 char
			                    		// message give 2800 + 50*50 = 5300 ms.
			                    		for(int i = 0; i < repetitions; i++)
				                    		tt.Show(message, targetPanel, targetPoint,
				                    		        2800 + (title.Length + message.Length) * 50);
			                    	};

			// Zero means show at once. Any other value is passed to OnceTimer and used as the
			// delay.
			if(delay == 0)
				showAction();
			else
				UI.OnceTimer.Start(delay, showAction);
		}
	}
}
