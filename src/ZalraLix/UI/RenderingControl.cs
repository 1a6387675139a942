/*
 * Hosts a black rendering panel, exposes it as RenderControl and forwards its clicks.
 */
namespace ZalraLix.UI
{
	using System.Windows.Forms;
	using System;
	using System.Drawing;
	
	
	public partial class RenderingControl : UserControl
	{
		public RenderingControl()
		{
			this.InitializeComponent();
			
			this.Panel.Click+= (o,e)=>{if (ClickOnPanel!=null)ClickOnPanel(o,e);};
		}
		
		public event System.Action<object,EventArgs> ClickOnPanel;
		
		public Control RenderControl
		{
			get{return this.Panel;}
		}
		
		internal void ResizeKeepingPanel(Size size)
		{
				// Keeps the border around the panel: a panel 8 by 5 smaller makes size 800x600 a
				// control of 808x605.
				var a = this.Size - this.Panel.Size;
				this.Size = size+a;
		}
	}
}
