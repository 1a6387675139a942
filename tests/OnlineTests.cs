using System;
using System.Collections.Generic;
using System.Drawing;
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

// Against the server stand-ins on free ports of 127.0.0.1; the program's log goes to the test's folder.
public class OnlineTests : IDisposable
{
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
    readonly string dir = Path.Combine(Path.GetTempPath(), "onlinetests-" + Guid.NewGuid().ToString("N"));
    readonly List<StandInServer> servers = new List<StandInServer>();
    readonly UserSettings settings;
    readonly string logFolder = GlobalSettings.ConfigSubfolder;
    readonly List<string> boxes = new List<string>();
    readonly LazyThumbnailCache thumbnails = new LazyThumbnailCache(new Size(16, 16), ColorDepth.Depth24Bit);

    public OnlineTests()
    {
        TestProgram.Start(); // first, so that the settings kept for after the test are the program's
        settings = GlobalSettings.CurrentUserSettings;
        L.IsInUnitTestMode = true;
        Directory.CreateDirectory(dir);
        GlobalSettings.ConfigSubfolder = In("log"); // rooted, so Dialogs' log lands here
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
        thumbnails.Dispose();
        Directory.Delete(dir, true);
    }

    string In(params string[] parts) => Path.Combine(new[] { dir }.Concat(parts).ToArray());

    string Serve(Func<string, string, StandInServer> create)
    {
        StandInServer server = create(FreeAddress(), In("server"));
        server.Start();
        servers.Add(server);
        return server.Address;
    }

    static string FreeAddress()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
        l.Stop();
        return address;
    }

    string Log()
    {
        Dialogs.FlushLog();
        return File.ReadAllText(In("log", "ZalraLix.log"));
    }

    string Video()
    {
        File.WriteAllText(In("show.avi"), "RIFF stand-in video of the show");
        return In("show.avi");
    }

    // Runs the action while a timer on this thread hands each dialog on screen to answer until it
    // takes it; message boxes it leaves get reply, their captions noted in boxes.
    void WithDialogs(Action action, Func<Form, bool> answer, DialogResult reply = DialogResult.OK)
    {
        var done = new HashSet<Form>();
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !done.Contains(f)).ToArray())
                    if (answer(f) || f.GetType().DeclaringType == typeof(MessageBox) && Answer(f, reply))
                        done.Add(f);
            };
            timer.Start();
            action();
        }
    }

    bool Answer(Form box, DialogResult reply)
    {
        boxes.Add(box.Text);
        box.DialogResult = reply;
        return true;
    }

    // As CheckForUpdatesManually does, without its wait dialog on a thread of its own: with the
    // message boxes on this thread, Mono's X11 driver can crash.
    void CheckForUpdates(DialogResult reply = DialogResult.OK)
    {
        bool failed;
        WithDialogs(() => new UpdateChecker(null, "fingerprint").CheckForUpdates(true, true, out failed), f => false, reply);
    }

    [Fact]
    public void UpdateCheckReadsNoUpdateAndFailsWithoutServer()
    {
        GlobalSettings.UpdateServer = Serve((a, d) => new UpdateServer(a, d)) + "latest/";
        CheckForUpdates();
        Assert.Equal(new[] { GlobalSettings.GetDevelopmentLabel() }, boxes); // up to date; a trial copy is not "personalised"

        GlobalSettings.UpdateServer = FreeAddress() + "latest/";
        CheckForUpdates();
        Assert.Equal(new[] { GlobalSettings.GetDevelopmentLabel(), "" }, boxes); // unable to connect
    }

    [Fact]
    public void UpdateAvailableIsDownloadedAndItsSignatureRefused()
    {
        GlobalSettings.UpdateServer = Serve((a, d) => new UpdateServer(a, d)) + "newer/";
        string[] before = Directory.GetDirectories(Path.GetTempPath());

        CheckForUpdates(DialogResult.Yes);

        Assert.Equal(new[] { GlobalSettings.GetDevelopmentLabel() + " - Sybevo Online Update" }, boxes);
        Assert.Contains("breaks that signature", Log());
        string download = Directory.GetDirectories(Path.GetTempPath()).Except(before).Single(d => File.Exists(d + "/HotSpring.msi"));
        Assert.StartsWith("Stand-in update package", File.ReadAllText(download + "/HotSpring.msi"));
        Directory.Delete(download, true);
    }

    [Fact]
    public void AutomaticUpdateCheckRunsOnlyWhenSwitchedOnAndDue()
    {
        GlobalSettings.UpdateServer = Serve((a, d) => new UpdateServer(a, d)) + "latest/";
        UserSettings user = GlobalSettings.CurrentUserSettings;
        var checker = new UpdateChecker(null, "fingerprint");
        checker.CheckForUpdatesAutomatically();
        Assert.Equal(default(DateTime), user.LastAutoUpdateTime); // off

        user.AutoUpdate = true;
        checker.CheckForUpdatesAutomatically();
        Assert.True(DateTime.Now - user.LastAutoUpdateTime < TimeSpan.FromMinutes(1));

        DateTime last = user.LastAutoUpdateTime = DateTime.Now.AddDays(-4);
        checker.CheckForUpdatesAutomatically();
        Assert.Equal(last, user.LastAutoUpdateTime); // not due before five days
    }

    [Fact]
    public void ErrorReportIsPostedWithItsXmlOrSavedWhenItCannotBe()
    {
        GlobalSettings.ErrorReportServer = Serve((a, d) => new ErrorReportServer(a, d));
        Assert.False(SendReport("Pressed play")); // closed once sent
        XElement report = XElement.Load(In("server", "reports", "report-1.xml"));
        Assert.Contains("boom", report.Element("Exception").Value);
        Assert.Equal("Pressed play", report.Element("WhatDidYouDo").Value);

        GlobalSettings.ErrorReportServer = FreeAddress();
        Assert.True(SendReport("Again"));
        Assert.Contains("Again", File.ReadAllText(In("log", "ErrorReport.xml")));
    }

    // Whether the error report window stays open after OK.
    static bool SendReport(string whatDidYouDo)
    {
        using (var form = new ErrorReportingForm("It broke", new InvalidOperationException("boom"), null))
        {
            form.Show();
            form.Controls.Find("whatDidYouDoCommentBox", true).Single().Text = whatDidYouDo;
            ((Button)form.Controls.Find("okayButton", true).Single()).PerformClick();
            bool open = !form.IsDisposed && form.Visible;
            if (open)
                form.Close(); // as the user would; until then the main window draws no frames
            return open;
        }
    }

    [Fact]
    public void OnlineEffectsAreImportedAndADuplicateReported()
    {
        string lib = In("lib") + "/";
        SerializeHelper.SaveToFile(Effect("Peony", lib + "Ann/Peony.fwe"));
        var collection = new Collection { Details = new CollectionDetails { Name = "Finale", Uploader = "Ann", ID = 5 } };
        foreach (string name in new[] { "Peony", "Willow" })
            using (var file = new MemoryStream())
            using (var png = new MemoryStream())
            {
                SerializeHelper.SaveToStream(Effect(name, null), file); // as the effect's file
                new Bitmap(16, 16).Save(png, System.Drawing.Imaging.ImageFormat.Png);
                collection.Effects.Add(new ZalraLixOnline.Transfer.Effect(Encoding.UTF8.GetString(file.ToArray()), png.ToArray()));
            }
        ServeCollection(5, new DownloadCollectionMessage { Collection = collection }.ToCode());
        FireworkEffectLibrary library = Library(lib);

        string status = Download(library, 5);

        Assert.StartsWith(string.Format(L.Loc("{0} new effects imported from '{1}' by {2}."), 1, "Finale", "Ann"), status);
        Assert.EndsWith("Already in your library: " + library.Find("Ann", "Peony").Identifier, status);
        FireworkEffect willow = library.Find("Ann", "Willow");
        Assert.Equal(5, willow.EffectSource.Collection.ID);
        Assert.True(File.Exists(willow.FileName));
        Assert.NotNull(thumbnails.FetchThumbnail(willow.MD5Hash));
        Assert.Equal(L.Loc("This collection is already in your library."), Download(Library(lib), 5)); // read again from its files
    }

    // Two effects of the user's library chosen in the effect selector go up as a collection; the
    // number the stand-in answers brings them down again into a fresh library.
    [Fact]
    public void OwnEffectsAreUploadedAndDownloadedByTheirNumber()
    {
        string user = SaveUserEffects("Peony", "Willow");
        GlobalSettings.OnlineEffectsServer = Serve((a, d) => new OnlineEffectsServer(a, d));
        try
        {
            FireworkEffectLibrary library = Library(user);
            var selector = new EffectSelector(library, thumbnails, () => new OpenEffectEditorReturns());
            Choose(selector, true);
            Assert.Equal(string.Format(L.Loc("Uploaded as collection {0}."), 1), Upload(library, selector, "Finale", "Ann"));
            FireworkEffectLibrary fresh = Library(In("fresh") + "/");
            Assert.StartsWith(string.Format(L.Loc("{0} new effects imported from '{1}' by {2}."), 2, "Finale", "Ann"), Download(fresh, 1));
            Assert.Single(fresh.Find("Ann", "Willow").GetDescendantsByType<Stars>());

            Assert.Equal(L.Loc("Please give the collection a name and an uploader."), Upload(library, selector, "", "Ann"));
            Choose(selector, false);
            Assert.Equal(L.Loc("Please choose the effects to upload."), Upload(library, selector, "Finale", "Ann"));
            GlobalSettings.OnlineEffectsServer = "http://127.0.0.1:1/"; // refuses
            Choose(selector, true);
            Assert.Equal(L.Loc("Unable to connect to server right now, please try again later."), Upload(library, selector, "Finale", "Ann"));
        }
        finally
        {
            Directory.Delete(user + "Ann", true);
        }
    }

    // Three uploads in one session, another effect clicked each time: each collection holds just
    // that effect, none left chosen from the time before.
    [Fact]
    public void EachUploadSendsTheEffectsChosenThatTime()
    {
        string[] names = { "Peony", "Willow", "Comet" };
        string user = SaveUserEffects(names);
        GlobalSettings.OnlineEffectsServer = Serve((a, d) => new OnlineEffectsServer(a, d));
        try
        {
            FireworkEffectLibrary library = Library(user);
            var selector = new EffectSelector(library, thumbnails, () => new OpenEffectEditorReturns());
            foreach (string name in names)
            {
                Choose(selector, true, name);
                Upload(library, selector, name, "Ann");
            }
            for (int i = 0; i < names.Length; i++)
            {
                FireworkEffectLibrary fresh = Library(In("fresh" + i) + "/");
                Download(fresh, i + 1);
                Assert.Equal(new[] { names[i] }, fresh.Items.Select(e => e.Name));
            }
        }
        finally
        {
            Directory.Delete(user + "Ann", true);
        }
    }

    // Saves a default shell by Ann under each name in the user's effect folder, which it returns.
    static string SaveUserEffects(params string[] names)
    {
        string user = GlobalSettings.GetInstance().UserEffectPath;
        foreach (string name in names)
        {
            FireworkEffect shell = FireworkEffect.NewDefaultShell();
            shell.Identifier = new EffectIdentifier(name, "Ann");
            shell.FileName = user + "Ann/" + name + ".fwe";
            SerializeHelper.SaveToFile(shell);
        }
        return user;
    }

    // Answers the effect selector when it next shows: every effect (or the one named) clicked and
    // OK, or Cancel.
    static void Choose(EffectSelector selector, bool pick, string only = null)
    {
        var timer = new Timer { Interval = 200 };
        timer.Tick += (t, e) =>
        {
            if (!selector.Visible) return;
            timer.Dispose();
            Func<Control, IEnumerable<Control>> all = null;
            all = c => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(all(k)));
            if (pick)
                foreach (ListViewItem item in all(selector).OfType<ListView>().Single().Items.Cast<ListViewItem>().Where(i => only == null || i.Text == only))
                    item.Selected = true; // as a click on each
            ((Button)selector.Controls.Find(pick ? "okButton" : "cancelButton", true).Single()).PerformClick();
        };
        timer.Start();
    }

    string Upload(FireworkEffectLibrary library, EffectSelector selector, string name, string uploader)
    {
        using (var form = new OnlineSystem(selector, library, thumbnails, false))
        {
            form.Show();
            TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
            boxes[0].Text = name;
            boxes[1].Text = uploader;
            form.Controls.OfType<Button>().Last().PerformClick();
            return form.Controls.OfType<Label>().Last().Text;
        }
    }

    [Fact]
    public void AMissingOrUnreadableCollectionImportsNothing()
    {
        ServeCollection(7, "no collection");
        FireworkEffectLibrary library = Library(In("lib") + "/");

        Assert.Equal(L.Loc("There is no collection with this number."), Download(library, 6));
        Assert.Equal(L.Loc("The server's answer could not be read."), Download(library, 7));
        Assert.Empty(library.Items);
    }

    static FireworkEffect Effect(string name, string file) => new FireworkEffect { Name = name, Author = "Ann", FileName = file };

    void ServeCollection(int number, string code)
    {
        Directory.CreateDirectory(In("server", "collections"));
        File.WriteAllText(In("server", "collections", number + ".xml"), code);
        GlobalSettings.OnlineEffectsServer = Serve((a, d) => new OnlineEffectsServer(a, d));
    }

    static FireworkEffectLibrary Library(string folder)
    {
        GlobalSettings.CurrentUserSettings.EffectLibInitWork = SerializeHelper.GetVersion(typeof(UserSettings).Assembly); // its one-time setup is done
        return new FireworkEffectLibrary(new List<LibraryLocation> { new LibraryLocation(folder, false) }, folder, new List<FireworkEffectLibrary.LoadFailure>());
    }

    // What the online effects window says after asking for the collection.
    string Download(FireworkEffectLibrary library, int number)
    {
        using (var form = new OnlineSystem(null, library, thumbnails, false))
        {
            form.Show();
            form.Controls.OfType<NumericUpDown>().Single().Value = number;
            form.Controls.OfType<Button>().First().PerformClick();
            return form.Controls.OfType<Label>().Last().Text;
        }
    }

    // Mono's WebBrowser shows no page: the test reads the stand-in's sign-in page and hands its code
    // to the sign-in window, as the window's timer would; the program trades it for a token.
    [Fact]
    public void VideoIsUploadedToYoutube()
    {
        string server = GlobalSettings.YoutubeServer = Serve((a, d) => new YoutubeServer(a, d)), url = null;
        string code = new WebClient().DownloadString(server + "auth").Split(new[] { ResourceStrings.DecodeString(-412223041), ResourceStrings.DecodeString(-412231201) }, StringSplitOptions.None)[1];

        WithDialogs(() => YoutubeUploader.UploadVideo(Video()), f =>
        {
            if (f is ResultForm)
            {
                url = f.Controls.OfType<TextBox>().Single().Text;
                f.Close();
            }
            return Youtube(f, code) || f is ResultForm;
        });

        Assert.EndsWith("youtube-1", url);
        Assert.Contains(File.ReadAllText(Video()), File.ReadAllText(In("server", "uploads", "youtube-1.bin")));
        Assert.Empty(boxes);
    }

    [Fact]
    public void AFailedYoutubeSignInShowsTheServersAnswerAndOffersARetry()
    {
        GlobalSettings.YoutubeServer = Serve((a, d) => new YoutubeServer(a, d));

        WithDialogs(() => YoutubeUploader.UploadVideo(Video()), f => Youtube(f, "stale"), DialogResult.No);

        Assert.Equal(2, boxes.Count); // retry? no; then where the video is
        Assert.Contains("invalid_grant", Log());
        Assert.False(Directory.Exists(In("server", "uploads")));
    }

    static bool Youtube(Form f, string code)
    {
        if (f is YoutubeForm)
        {
            f.Controls.OfType<TextBox>().First().Text = "Finale";
            f.AcceptButton.PerformClick();
        }
        else if (f is BrowserForm)
        {
            SetCaptured(((Delegate)typeof(Timer).GetField("Tick", Hidden).GetValue(((BrowserForm)f).timer1)).Target, "code", code);
            f.Close();
        }
        return f is YoutubeForm || f is BrowserForm;
    }

    static void SetCaptured(object closure, string name, object value)
    {
        foreach (FieldInfo field in closure.GetType().GetFields())
            if (field.Name == name)
                field.SetValue(closure, value);
            else if (field.FieldType.Name.Contains("DisplayClass"))
                SetCaptured(field.GetValue(closure), name, value);
    }

    // From the title on (DoIt's options popup cannot open: its view is missing): the test signs in at
    // the stand-in and shows the sign-in window the page it ends on, which Mono's WebBrowser cannot;
    // the program reads the token from that page's address.
    [Fact]
    public void VideoIsUploadedToFacebookWithItsTitle()
    {
        string server = GlobalSettings.FacebookServer = Serve((a, d) => new FacebookServer(a, d));
        object uploaded = null;

        WithDialogs(() => uploaded = typeof(FBUploader).GetMethod("UploadVideo", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "Finale", "Fireworks", Video() }), f =>
        {
            if (!(f is BrowserForm))
                return false;
            var signIn = (HttpWebRequest)WebRequest.Create(server + "dialog/oauth/?redirect_uri=" + Uri.EscapeDataString(server + "dev/client_token.html"));
            signIn.AllowAutoRedirect = false;
            string[] landing;
            using (WebResponse answer = signIn.GetResponse())
                landing = answer.Headers["Location"].Split('#', '&');
            string page = landing[0] + "#" + landing[2] + "&" + landing[1]; // the token first, as Facebook sends it
            WebBrowser browser = ((BrowserForm)f).webBrowser1;
            typeof(WebBrowser).GetField("url", Hidden).SetValue(browser, page);
            typeof(WebBrowser).GetMethod("OnDocumentCompleted", Hidden).Invoke(browser, new object[] { new WebBrowserDocumentCompletedEventArgs(new Uri(page)) });
            f.Close(); // if the program did not
            return true;
        });

        Assert.Equal(true, uploaded);
        Assert.Equal(new[] { "Export to Facebook" }, boxes);
        Assert.Equal(new[] { "Title: Finale", "Description: Fireworks" }, File.ReadAllLines(In("server", "uploads", "facebook-1.txt")));
        Assert.Equal(File.ReadAllBytes(Video()), File.ReadAllBytes(In("server", "uploads", "facebook-1.avi")));
    }

    [Fact]
    public void AWebErrorWithoutAnHttpAnswerIsShownAsAnException()
    {
        using (WebResponse file = WebRequest.Create(new Uri(Video())).GetResponse())
            WebErrorReporter.ShowWebError(new WebException("no http answer", null, WebExceptionStatus.ProtocolError, file));
        Assert.Contains("no http answer", Log());
    }
}
