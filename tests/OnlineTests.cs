using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using StandInServers;
using Xunit;
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.Online;
using ZalraLix.UI;
using ZalraLix.Videoexport;
using ZalraLixOnline.Transfer;

/// <summary>
/// The online parts against the server stand-ins, started here on free ports of 127.0.0.1. The
/// program's log (Dialogs) goes to the test's folder.
/// </summary>
public class OnlineTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "onlinetests-" + Guid.NewGuid().ToString("N"));
    readonly List<StandInServer> servers = new List<StandInServer>();
    readonly UserSettings settings = GlobalSettings.CurrentUserSettings;
    readonly string logFolder = GlobalSettings.ConfigSubfolder;

    public OnlineTests()
    {
        L.IsInUnitTestMode = true;
        Directory.CreateDirectory(dir);
        GlobalSettings.ConfigSubfolder = Path.Combine(dir, "log"); // Path.Combine keeps a rooted folder
        Dialogs.FlushLog();
        GlobalSettings.CurrentUserSettings = new UserSettings();
    }

    public void Dispose()
    {
        Dialogs.FlushLog();
        GlobalSettings.ConfigSubfolder = logFolder;
        GlobalSettings.CurrentUserSettings = settings;
        GlobalSettings.UpdateServer = GlobalSettings.ErrorReportServer = GlobalSettings.OnlineEffectsServer = GlobalSettings.YoutubeServer = GlobalSettings.FacebookServer = null;
        servers.ForEach(s => s.Dispose());
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    string Serve(Func<string, string, StandInServer> create)
    {
        StandInServer server = create(FreeAddress(), Path.Combine(dir, "server"));
        server.Start();
        servers.Add(server);
        return server.Address;
    }

    static string FreeAddress()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    string Log()
    {
        Dialogs.FlushLog();
        string file = Path.Combine(dir, "log", "ZalraLix.log");
        return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
    }

    /// <summary>
    /// Runs the action with a timer on this thread that hands each dialog shown to answer, once,
    /// until answer returns true.
    /// </summary>
    static void WithDialogs(Action action, Func<Form, bool> answer)
    {
        var done = new HashSet<Form>();
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.Visible && !done.Contains(f) && answer(f))
                        done.Add(f);
            };
            timer.Start();
            action();
        }
    }

    /// <summary>
    /// Answers message boxes with the reply and notes their captions.
    /// </summary>
    static Func<Form, bool> Boxes(List<string> captions, DialogResult reply)
    {
        return f =>
        {
            if (f.GetType().DeclaringType != typeof(MessageBox))
                return false;
            captions.Add(f.Text);
            f.DialogResult = reply;
            return true;
        };
    }

    [Fact]
    public void UpdateCheckReadsNoUpdate()
    {
        GlobalSettings.UpdateServer = Serve((a, d) => new UpdateServer(a, d)) + "latest/";
        var captions = new List<string>();
        bool failed = true;

        WithDialogs(() => new UpdateChecker(null, "fingerprint").CheckForUpdates(true, true, out failed), Boxes(captions, DialogResult.OK));

        Assert.False(failed);
        Assert.Equal(new[] { GlobalSettings.GetDevelopmentLabel() }, captions); // a trial copy: not "personalised"
    }

    [Fact]
    public void UpdateCheckThatCannotReachTheServerFails()
    {
        GlobalSettings.UpdateServer = FreeAddress() + "latest/";
        var captions = new List<string>();
        bool failed = false;

        WithDialogs(() => new UpdateChecker(null, "fingerprint").CheckForUpdates(true, true, out failed), Boxes(captions, DialogResult.OK));

        Assert.True(failed);
        Assert.Single(captions);
    }

    [Fact]
    public void UpdateAvailableIsDownloadedAndItsSignatureRefused()
    {
        GlobalSettings.UpdateServer = Serve((a, d) => new UpdateServer(a, d)) + "newer/";
        var captions = new List<string>();
        string[] before = Directory.GetDirectories(Path.GetTempPath());
        bool failed = true;

        WithDialogs(() => new UpdateChecker(null, "fingerprint").CheckForUpdates(true, true, out failed), Boxes(captions, DialogResult.Yes));

        Assert.False(failed);
        Assert.Equal(new[] { GlobalSettings.GetDevelopmentLabel() + " - Sybevo Online Update" }, captions);
        Assert.Contains("breaks that signature", Log());
        string download = Directory.GetDirectories(Path.GetTempPath()).Except(before).Single(d => File.Exists(Path.Combine(d, "HotSpring.msi")));
        Assert.StartsWith("Stand-in update package", File.ReadAllText(Path.Combine(download, "HotSpring.msi")));
        Directory.Delete(download, true);
    }

    [Fact]
    public void ErrorReportIsPostedWithItsXml()
    {
        GlobalSettings.ErrorReportServer = Serve((a, d) => new ErrorReportServer(a, d));
        using (var form = new ErrorReportingForm("It broke", new InvalidOperationException("boom"), null))
        {
            form.Show();
            Find<TextBox>(form, "whatDidYouDoCommentBox").Text = "Pressed play";
            Find<Button>(form, "okayButton").PerformClick();
            Assert.True(form.IsDisposed);
        }

        XElement report = XElement.Load(Path.Combine(dir, "server", "reports", "report-1.xml"));
        Assert.Contains("boom", report.Element("Exception").Value);
        Assert.Equal("Pressed play", report.Element("WhatDidYouDo").Value);
    }

    [Fact]
    public void ErrorReportThatCannotBeSentIsSavedForAManualUpload()
    {
        GlobalSettings.ErrorReportServer = FreeAddress();
        using (var form = new ErrorReportingForm("It broke", new InvalidOperationException("boom"), null))
        {
            form.Show();
            Find<Button>(form, "okayButton").PerformClick();
            Assert.True(form.Visible);
        }

        Assert.Contains("boom", File.ReadAllText(Path.Combine(dir, "log", "ErrorReport.xml")));
        Assert.Contains("unable to send the report", Log());
    }

    [Fact]
    public void OnlineEffectsAreImportedAndADuplicateReported()
    {
        string lib = Path.Combine(dir, "lib") + "/";
        SerializeHelper.SaveToFile(Effect("Peony", Path.Combine(lib, "Ann", "Peony.fwe")));
        var collection = new Collection { Details = new CollectionDetails { Name = "Finale", Uploader = "Ann", ID = 5 } };
        foreach (string name in new[] { "Peony", "Willow" })
            collection.Effects.Add(new ZalraLixOnline.Transfer.Effect(EffectFile(name), Png()));
        ServeCollection(5, new DownloadCollectionMessage { Collection = collection }.ToCode());
        FireworkEffectLibrary library = Library(lib);
        var thumbnails = new LazyThumbnailCache(new Size(16, 16), ColorDepth.Depth24Bit);

        string status = Download(library, thumbnails, 5);

        Assert.StartsWith(string.Format(L.Loc("{0} new effects imported from '{1}' by {2}."), 1, "Finale", "Ann"), status);
        Assert.EndsWith(L.Loc("Already in your library: ") + library.Find("Ann", "Peony").Identifier, status);
        FireworkEffect willow = library.Find("Ann", "Willow");
        Assert.Equal(5, willow.EffectSource.Collection.ID);
        Assert.True(File.Exists(willow.FileName));
        Assert.NotNull(thumbnails.FetchThumbnail(willow.MD5Hash));
        Assert.Equal(L.Loc("This collection is already in your library."), Download(Library(lib), thumbnails, 5)); // as read again from its files
    }

    [Fact]
    public void AMissingOrUnreadableCollectionImportsNothing()
    {
        ServeCollection(7, "no collection");
        FireworkEffectLibrary library = Library(Path.Combine(dir, "lib") + "/");
        var thumbnails = new LazyThumbnailCache(new Size(16, 16), ColorDepth.Depth24Bit);

        Assert.Equal(L.Loc("There is no collection with this number."), Download(library, thumbnails, 6));
        Assert.Equal(L.Loc("The server's answer could not be read."), Download(library, thumbnails, 7));
        Assert.Empty(library.Items);
    }

    void ServeCollection(int number, string code)
    {
        Directory.CreateDirectory(Path.Combine(dir, "server", "collections"));
        File.WriteAllText(Path.Combine(dir, "server", "collections", number + ".xml"), code);
        GlobalSettings.OnlineEffectsServer = Serve((a, d) => new OnlineEffectsServer(a, d));
    }

    static FireworkEffectLibrary Library(string folder)
    {
        GlobalSettings.CurrentUserSettings.EffectLibInitWork = SerializeHelper.GetVersion(typeof(UserSettings).Assembly); // its one-time setup is done
        return new FireworkEffectLibrary(new List<LibraryLocation> { new LibraryLocation(folder, false) }, folder, new List<FireworkEffectLibrary.LoadFailure>());
    }

    /// <summary>
    /// Mono's WebBrowser shows no page, so the test reads the stand-in's sign-in page and hands its
    /// code to the sign-in window, as the window's timer would; the program trades it for a token.
    /// </summary>
    [Fact]
    public void VideoIsUploadedToYoutube()
    {
        string server = GlobalSettings.YoutubeServer = Serve((a, d) => new YoutubeServer(a, d));
        string video = Video(), url = null;

        WithDialogs(() => YoutubeUploader.UploadVideo(video), f =>
        {
            if (f is YoutubeForm)
            {
                f.Controls.OfType<TextBox>().First().Text = "Finale";
                f.AcceptButton.PerformClick();
            }
            else if (f is BrowserForm)
            {
                string page = new WebClient().DownloadString(server + "auth");
                string code = page.Split(new[] { ResourceStrings.DecodeString(-412223041), ResourceStrings.DecodeString(-412231201) }, StringSplitOptions.None)[1];
                var tick = (Delegate)typeof(Timer).GetField("Tick", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(((BrowserForm)f).timer1);
                SetCaptured(tick.Target, "code", code);
                f.Close();
            }
            else if (f is ResultForm)
            {
                url = f.Controls.OfType<TextBox>().Single().Text;
                f.Close();
            }
            return f is YoutubeForm || f is BrowserForm || f is ResultForm;
        });

        Assert.EndsWith("youtube-1", url);
        Assert.Contains(File.ReadAllText(video), File.ReadAllText(Path.Combine(dir, "server", "uploads", "youtube-1.bin")));
    }

    static void SetCaptured(object closure, string name, object value)
    {
        foreach (FieldInfo field in closure.GetType().GetFields())
        {
            if (field.Name == name)
                field.SetValue(closure, value);
            else if (field.FieldType.Name.Contains("DisplayClass"))
                SetCaptured(field.GetValue(closure), name, value);
        }
    }

    /// <summary>
    /// From the title on (FBUploader.DoIt's options popup has no view yet): the test signs in at
    /// the stand-in and shows the sign-in window the page it ends on, as Mono's WebBrowser cannot;
    /// the program reads the token from its address.
    /// </summary>
    [Fact]
    public void VideoIsUploadedToFacebookWithItsTitle()
    {
        string server = GlobalSettings.FacebookServer = Serve((a, d) => new FacebookServer(a, d));
        string video = Video();
        var captions = new List<string>();
        Func<Form, bool> boxes = Boxes(captions, DialogResult.OK);

        MethodInfo upload = typeof(FBUploader).GetMethod("UploadVideo", BindingFlags.NonPublic | BindingFlags.Static);
        object uploaded = null;

        WithDialogs(() => uploaded = upload.Invoke(null, new object[] { "Finale", "Fireworks", video }), f =>
        {
            if (!(f is BrowserForm))
                return boxes(f);
            var signIn = (HttpWebRequest)WebRequest.Create(server + "dialog/oauth/?redirect_uri=" + Uri.EscapeDataString(server + "dev/client_token.html"));
            signIn.AllowAutoRedirect = false;
            string landing;
            using (WebResponse answer = signIn.GetResponse())
                landing = answer.Headers["Location"];
            WebBrowser browser = ((BrowserForm)f).webBrowser1;
            typeof(WebBrowser).GetField("url", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(browser, landing);
            typeof(WebBrowser).GetMethod("OnDocumentCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(browser, new object[] { new WebBrowserDocumentCompletedEventArgs(new Uri(landing)) });
            return true;
        });

        Assert.Equal(true, uploaded);
        Assert.Equal(new[] { "Export to Facebook" }, captions);
        Assert.Equal(new[] { "Title: Finale", "Description: Fireworks" }, File.ReadAllLines(Path.Combine(dir, "server", "uploads", "facebook-1.txt")));
        Assert.Equal(File.ReadAllBytes(video), File.ReadAllBytes(Path.Combine(dir, "server", "uploads", "facebook-1.avi")));
    }

    string Video()
    {
        string video = Path.Combine(dir, "show.avi");
        File.WriteAllText(video, "RIFF stand-in video of the show");
        return video;
    }

    static FireworkEffect Effect(string name, string file)
    {
        return new FireworkEffect { Name = name, Author = "Ann", FileName = file };
    }

    /// <summary>
    /// The effect's file as text, as a collection carries it.
    /// </summary>
    static string EffectFile(string name)
    {
        using (var file = new MemoryStream())
        {
            SerializeHelper.SaveToStream(Effect(name, null), file);
            return Encoding.UTF8.GetString(file.ToArray());
        }
    }

    static byte[] Png()
    {
        using (var bitmap = new Bitmap(16, 16))
        using (var png = new MemoryStream())
        {
            bitmap.Save(png, ImageFormat.Png);
            return png.ToArray();
        }
    }

    /// <summary>
    /// Asks the online effects window for a collection; returns what it says.
    /// </summary>
    static string Download(FireworkEffectLibrary library, LazyThumbnailCache thumbnails, int number)
    {
        using (var form = new OnlineSystem(null, library, thumbnails, false))
        {
            form.Show();
            form.Controls.OfType<NumericUpDown>().Single().Value = number;
            form.Controls.OfType<Button>().Single().PerformClick();
            return form.Controls.OfType<Label>().Last().Text;
        }
    }

    static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }
}
