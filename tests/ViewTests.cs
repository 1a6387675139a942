using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SlimEngine;
using Xunit;
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.UI.Effect_Editing;
using ZalraLix.UI.Export;
using ZalraLix.UI.Trial;

public class ViewTests
{
    [Fact]
    public void MainWindowShowsItsMenuBarAndItsPanesFillIt()
    {
        TestProgram.Start();
        var window = new RenderWindow(false, new Size(640, 480), GlobalSettings.GetInstance());
        window.commandArgs = new string[0];
        var app = new Look(window);
        window.Show();
        new Framework(window, app).Run();

        // The requested 640x480 is not kept: five frames in, the client area is 1200x900.
        Assert.Equal(new Size(1200, 900), app.ClientSize);
        // The main menu shares the top panel with another strip and lies inside it, each menu
        // captioned and wide enough to be clicked.
        Assert.True(app.MenuInPanel);
        Assert.True(app.Menus.Count >= 6);
        Assert.All(app.Menus, m => Assert.True(m.Item2 > 20 && m.Item1.StartsWith("-4122", StringComparison.Ordinal)));
        // The 3D view, the cue pane and the timeline take most of the window and don't cover each other.
        Assert.Equal(3, app.Panes.Count);
        // Together the panes must cover more than 810000 of the 1080000 pixels.
        Assert.True(app.Panes.Sum(p => p.Width * p.Height) > 1200 * 900 * 3 / 4);
        // IntersectsWith needs a shared area, so panes that only touch at an edge pass.
        Assert.False(app.Panes.Any(p => app.Panes.Any(q => q != p && q.IntersectsWith(p))));
    }

    [Fact]
    public void DialogsShowEveryControlUncoveredAndCaptioned()
    {
        TestProgram.Start();
        var forms = new Func<Form>[] {
            () => new ActivationForm(),
            () => new PreferencesForm(new UserSettings()),
            () => new ErrorReportingForm("text", new InvalidOperationException(), null),
            () => new TrialOverScreen_jp(),
            () => new VideoRenderingForm(),
            () => new LinkInfoPopup("link", "file"),
            () => Host(new StarNodeEditor(new Stars())),
            () => Host(new ShellNodeEditor(new Shell())),
        };
        foreach (var make in forms)
        {
            using (Form form = make())
            {
                form.Show();
                // Handles pending messages, so the bounds compared are the shown ones.
                Application.DoEvents();
                Check(form, form.GetType().Name);
                form.Close(); // as a user would: the error window is tracked until it closes
            }
        }
    }

    static Form Host(Control editor)
    {
        // Sized to the editor so it fills the client area exactly; Contains accepts equal
        // rectangles.
        var form = new Form { ClientSize = editor.Size };
        form.Controls.Add(editor);
        return form;
    }

    // Every shown control lies inside its parent, covers no shown sibling, and a captioned one has
    // its caption; the up-down boxes' own parts are left to Windows Forms.
    static void Check(Control parent, string path)
    {
        // Hidden controls may overlap others and are not checked.
        var shown = parent.Controls.Cast<Control>().Where(c => c.Visible).ToList();
        foreach (Control c in shown)
        {
            string where = path + "/" + c.Name + " " + c.Bounds;
            // A control flush with the parent's edge still counts as inside.
            Assert.True(parent.ClientRectangle.Contains(c.Bounds), "outside: " + where);
            Assert.False(shown.Any(o => o != c && o.Bounds.IntersectsWith(c.Bounds)), "covered: " + where);
            if (c is ButtonBase || c is Label || c is GroupBox)
                Assert.False(string.IsNullOrEmpty(c.Text), "no caption: " + where);
            if (!(c is UpDownBase))
                Check(c, where);
        }
    }

    private sealed class Look : IApplication
    {
        private readonly RenderWindow window;
        private int frames;
        public Size ClientSize;
        public bool MenuInPanel;
        public readonly List<Tuple<string, int>> Menus = new List<Tuple<string, int>>();
        public readonly List<Rectangle> Panes = new List<Rectangle>();

        public Look(RenderWindow window)
        {
            this.window = window;
        }

        public bool Init()
        {
            return window.Init();
        }

        public void Frame()
        {
            window.Frame();
            // Measuring waits for the fifth frame, so the window has laid itself out.
            if (++frames < 5)
                return;
            ClientSize = window.ClientSize;
            MenuStrip menu = window.MainMenuStrip;
            MenuInPanel = menu.Parent.ClientRectangle.Contains(menu.Bounds);
            foreach (ToolStripItem item in menu.Items.Cast<ToolStripItem>().Where(i => i.Available))
                Menus.Add(Tuple.Create(item.Text, item.Width));
            foreach (Control pane in All(window).Where(c => c is RenderingControl || c is Choreographer || c is TimelineEditor))
                Panes.Add(window.RectangleToClient(pane.RectangleToScreen(pane.ClientRectangle)));
            window.Close();
        }

        static IEnumerable<Control> All(Control c)
        {
            // Every descendant, each listed before its own children.
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
        }

        public void Terminate()
        {
            window.Terminate();
        }
    }
}
