/*
 * A dialog that shows a web page in its embedded browser, with a caption and start address chosen
 * by the caller.
 */
using System;
using System.Windows.Forms;
using SimpleJSON;
using System.Web;

namespace ZalraLix.Videoexport
{
    public partial class BrowserForm : Form
    {
        public BrowserForm(string title, string url)
            
        {
            InitializeComponent();
            this.Text = title;
            this.webBrowser1.Url = new Uri(url);
        }
     }

}
