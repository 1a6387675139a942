using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using SlimDX;
using Xunit;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;
using ZalraLix.Plugins;

// A plug-in in a DLL of the plug-in folder: channels as for VAK, pins up to 18.
public class VakPlugin : DataExportPlugin
{
    public static ExportData<ExportCue> Exported;
    public VakPlugin() { Requirements.List.Add(new MaxPinNr(18)); }
    public override string ExporterName => "VAK";
    public override string InternalID => "VAK";
    public override IList<string> GetAvailableConstraints() => new[] { "VAK" };
    public override void Export(ExportData<ExportCue> data) { Exported = data; }
}

public class ExportTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "exporttests_" + Guid.NewGuid().ToString("N"));
    readonly UserSettings saved = GlobalSettings.CurrentUserSettings;
    readonly FireworkEffectLibrary lib;
    readonly PluginLoader loader;
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

    public ExportTests()
    {
        L.IsInUnitTestMode = true;
        Directory.CreateDirectory(dir);
        GlobalSettings.CurrentUserSettings = null; // else the library tidies the user's effect folders
        lib = new FireworkEffectLibrary(new List<LibraryLocation>(), dir, new List<FireworkEffectLibrary.LoadFailure>());
        FireworkEffect shell = FireworkEffect.NewDefaultShell();
        shell.Identifier = new EffectIdentifier("Peony", "T");
        lib.Add(shell);
        var columns = new List<ExportDataDescription> { new ExportDataDescription { ECPropertyName = "FullAddress" }, new ExportDataDescription { Special = "EffectName" } };
        GlobalSettings.CurrentUserSettings = new UserSettings { ColumnsForCSV = columns, ColumnsForHTML = columns, CSVSeparator = ";" };
        File.Copy(typeof(VakPlugin).Assembly.Location, Path.Combine(dir, "vak.dll"));
        File.WriteAllText(Path.Combine(dir, "broken.dll"), "no DLL");
        loader = new PluginLoader(dir);
    }

    public void Dispose()
    {
        GlobalSettings.CurrentUserSettings = saved;
        Directory.Delete(dir, true);
    }

    FireworkCue Cue(Choreography show, string name, float time, float x, int module = 0, int pin = 0)
    {
        var cue = new FireworkCue(new EffectIdentifier(name, "T"), null, lib) { StartTime = time, Position = new Vector3(x, 0, 0) };
        if (pin > 0)
            cue.ChAssignment = new ChannelAssignment { Module = new NumericAddress(module), Pin = new NumericAddress(pin), IsFixed = true };
        show.Add(cue);
        return cue;
    }

    // Three cues on module 1, two of them at the same time.
    ExportData<ExportCue> Finale()
    {
        var show = new Choreography { FileName = Path.Combine(dir, "Finale.chfw") };
        show.Modules.Add(new FiringSystemModule { Nr = 1, NrChannels = 4 });
        Cue(show, "Peony", .25f, 0, 1, 1);
        Cue(show, "Gold, Willow", .25f, 0, 1, 2);
        Cue(show, "Grün Öl", 1.75f, 0, 1, 3);
        return ExportData.Create(show, new ExportDataProcessing(false), show.ExportSettings.Mode, ((AdapterHost)show).GetAdapter());
    }

    // Module 1 at x=0 with 2 channels, module 2 at x=100; a cue fixed on 1,1 and three free ones.
    Choreography VakShow()
    {
        var show = new Choreography();
        show.Modules.Add(new FiringSystemModule { Nr = 1, NrChannels = 2 });
        show.Modules.Add(new FiringSystemModule { Nr = 2, NrChannels = 20, AbsolutePosition = new Vector3(100, 0, 0) });
        Cue(show, "Peony", 0, 0, 1, 1);
        Cue(show, "Peony", 1, 5);
        Cue(show, "Peony", 2, 90);
        Cue(show, "Peony", 3, 1);
        return show;
    }

    ToolStripMenuItem Menu(Choreography show)
    {
        var menu = new ToolStripMenuItem();
        loader.FillMenu(menu, () => show, lib);
        return menu;
    }

    void ClickVak(Choreography show)
    {
        VakPlugin.Exported = null;
        Menu(show).DropDownItems.Cast<ToolStripItem>().Single(i => i.Tag is VakPlugin).PerformClick();
    }

    static string Log() => typeof(Dialogs.LogFile).GetField("pending", Hidden).GetValue(Dialogs.Log).ToString();

    // Answers the next save dialog as the user would: the file typed in and Save, or Cancel.
    static void AnswerSaveDialog(string file)
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
            if (dialog == null) return;
            timer.Dispose();
            var controls = dialog.Controls.Cast<Control>().ToList();
            if (file != null)
            {
                Control name = controls.Single(c => c.Text == "File name:");
                controls.OfType<ComboBox>().Single(c => c.Top == name.Top).Text = file;
            }
            controls.OfType<Button>().Single(b => b.Text == (file == null ? "Cancel" : "Save")).PerformClick();
        };
        timer.Start();
    }

    // CSV Export chosen in the Export menu as a click does, with the settings a first start
    // creates: the save dialog asks for its file, which gets a row of values per cue; cancelled,
    // nothing is written and no trial notice is shown.
    [Fact]
    public void CsvExportFromTheMenuAsksForItsFile()
    {
        GlobalSettings.CurrentUserSettings = new UserSettings { CSVSeparator = ";" };
        GlobalSettings.CurrentUserSettings.OnCreated(); // as GlobalSettings does without a settings file
        string path = Path.Combine(dir, "menu.csv");
        ToolStripItem csv = Menu(VakShow()).DropDownItems.Cast<ToolStripItem>().Single(i => i.Tag is CsvExportPlugin);
        Dialogs.FlushLog();
        AnswerSaveDialog(null);
        csv.PerformClick();
        Assert.False(File.Exists(path));
        Assert.DoesNotContain("trial", Log());
        AnswerSaveDialog(path);
        csv.PerformClick();
        Assert.Equal(4, File.ReadAllLines(path).Count(l => l.Contains(";Peony;")));
        Assert.Contains("trial", Log());
    }


    [Fact]
    public void MenuHasAnItemPerPluginAndShowsThoseForTheShowsFiringSystem()
    {
        var show = new Choreography();
        show.ExportSettings.ConstraintsPreset = "UN";
        ToolStripMenuItem menu = Menu(show);
        var items = menu.DropDownItems.Cast<ToolStripItem>().ToList();

        Assert.Equal(PluginLoader.GetLoadedPlugins(), items.Select(i => (DataExportPlugin)i.Tag));
        Assert.Equal(items.Select(i => ((DataExportPlugin)i.Tag).ExporterName), items.Select(i => i.Text));
        Assert.IsType<VakPlugin>(items.Last().Tag); // the broken DLL is left out
        typeof(ToolStripDropDownItem).GetMethod("OnDropDownShow", Hidden).Invoke(menu, new object[] { EventArgs.Empty });
        Assert.Equal(new[] { "CsvExportPlugin", "CueTextExporter2", "CueTextExportPlugin", "HtmlExportPlugin" },
            items.Where(i => i.Available).Select(i => i.Tag.GetType().Name));
    }

    [Theory]
    [InlineData("CsvExportPlugin", "exportPath", "\n1,1;Peony\n1,2;\n1,3;\n")]
    [InlineData("CsvDescriptionExporter", "OutputPath", "\n-412315318,|\n,,,,,,,,,,\"\",,,,,,\n")]
    [InlineData("CobraExporter", "OutputPath", "\n0:250,1,1,Peony\n0:250,1,2,Gold Willow\n|EOF")]
    [InlineData("CueTextExporter", "OutputPath", "\n1-412314276|Peony|\n1-412314276|\n2-412314276")]
    [InlineData("CueTextExporter2", "OutputPath", "\nMode2Effect\n|\n0:00,1,2,Gold, Willow\n0:02,1,3,Grün Öl\n\"")]
    [InlineData("CueListExporter", "OutputPath", "\n1,00:00:00.25,1,1,ATashShTtpDfrAT,79,\"Peony\"\n|\n0,Time,")]
    [InlineData("ChannelListExporter", "OutputPath", "\n1\t1\t4\nCues\n|\tPeony\t\t\t\t\t7.520\t00:00.25\t5.120\t00:05.35\n|\nEnd")]
    [InlineData("TextExporter", "OutputPath", ",Finale\n|,250,1,-412312665,1,-412312540,,Peony\n|,Gruen Oel\n")]
    [InlineData("CueTextExportPlugin", "saveFilename", "\nTijdinsecARaket;|\n00:05.37;5.12;|Created with ")]
    [InlineData("HtmlExportPlugin", "m_fileInput", "<h1>Finale</h1>|Once licensed|<td>1,1</td><td>Peony</td>")]
    [InlineData("TextDataExporter", "fullPathToFile", "\n%%%% cue 1 .globaltime 300 .module 1 .channel 1 .fork .fw Peony\n%%%% cue 1 |\n%%%% cue 2 .globaltime 1800 ")]
    public void PluginWritesItsFormat(string plugin, string pathField, string expected)
    {
        DataExportPlugin p = PluginLoader.GetLoadedPlugins().Single(x => x.GetType().Name == plugin);
        string path = Path.Combine(dir, plugin.ToLowerInvariant() + ".out");
        p.GetType().GetField(pathField, Hidden).SetValue(p, path); // as BeforePopupSettings leaves it
        p.statProvider = new EffectStatisticsProvider(lib);

        p.Export(Finale());

        string text = "\n" + File.ReadAllText(path).Replace("\r", "");
        int at = 0;
        foreach (string part in expected.Split('|'))
        {
            at = text.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(at >= 0, part + " missing in order in:" + text);
            at += part.Length;
        }
    }

    [Fact]
    public void ExcelSheetHasTheHeaderAndARowPerCue()
    {
        var columns = GlobalSettings.CurrentUserSettings.ColumnsForCSV.Concat(new[] { new ExportDataDescription { ECPropertyName = "GlobalStartTime" } }).Cast<ExportColumn>().ToList();
        var stream = new MemoryStream();
        using (var writer = new ExcelExportWriter(new[] { "Channel", "Effect", "Start" }, columns, stream, CultureInfo.InvariantCulture))
            writer.WriteAll(new EffectStatisticsProvider(lib), Finale());

        var sheet = new HSSFWorkbook(new MemoryStream(stream.ToArray())).GetSheet("Export");
        Assert.Equal(new[] { "Channel", "1,1", "1,2", "1,3" }, Enumerable.Range(0, 4).Select(r => sheet.GetRow(r).GetCell(0).StringCellValue));
        Assert.Equal("Peony", sheet.GetRow(1).GetCell(1).StringCellValue);
        Assert.Equal(1.75, sheet.GetRow(3).GetCell(2).NumericCellValue);
        Assert.Equal(3, sheet.LastRowNum);
    }

    [Fact]
    public void ExportStopsAtAPinAboveTheFiringSystemsMaximum()
    {
        Choreography show = VakShow();
        Cue(show, "Peony", 4, 100, 2, 19);
        Dialogs.FlushLog(); // the log's buffer starts empty, so the click's message stays in it
        int errors = Dialogs.GetErrorCount();

        ClickVak(show);

        Assert.Null(VakPlugin.Exported);
        Assert.Equal(errors + 1, Dialogs.GetErrorCount());
        Assert.Contains("(2,19): " + new MaxPinNr(18).Description, Log());
    }

    [Fact]
    public void PinAssignerGivesUnfixedCuesTheNearestModuleWithAFreePin()
    {
        Choreography show = VakShow();
        ClickVak(show);
        Assert.Equal(new[] { "1,1", "1,2", "2,1", "2,2" }, VakPlugin.Exported.Select(c => c.FullAddress));

        // A module kept for a front and full already leaves the front's free cues to nearby ones.
        var front = new Front();
        var full = new FiringSystemModule { Nr = 3, NrChannels = 1, AssignmentMode = BoxAssignmentModeEnum.OnlySpecific };
        full.ConnectedFronts.Add(front);
        show.Modules.Add(full);
        Cue(show, "Peony", 4, 95, 3, 1).Front = front;
        Cue(show, "Peony", 5, 95).Front = front;
        ClickVak(show);
        Assert.Equal(new[] { "1,1", "1,2", "2,1", "2,2", "3,1", "2,3" }, VakPlugin.Exported?.Select(c => c.FullAddress));
    }
}
