using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;

public class FrameworkTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "fwtests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    [Fact]
    public void UserSettingsAreSavedAndReadBackWithTheirHash()
    {
        var settings = new UserSettings { FileName = Path.Combine(dir, "sub", "settings.xml"), LastOpenedShow = "show.zalralix2", SoundCardNr = 3, Speed = 0.5f };
        settings.ShownUpdatePopups.Add("popup");
        settings.LastUsedFolders[StorageLocation.Music] = "/music";
        Assembly before = SerializeHelper.executingAssembly;
        SerializeHelper.executingAssembly = typeof(UserSettings).Assembly; // as the start sets it
        try
        {
            SerializeHelper.SaveToFile(settings);
        }
        finally
        {
            SerializeHelper.executingAssembly = before;
        }
        UserSettings back = SerializeHelper.LoadFromFile<UserSettings>(settings.FileName, null, true);

        Assert.Equal("show.zalralix2", back.LastOpenedShow);
        Assert.Equal(3, back.SoundCardNr);
        Assert.Equal(0.5f, back.Speed);
        Assert.Equal(new[] { "popup" }, back.ShownUpdatePopups);
        Assert.Equal("/music", back.LastUsedFolders[StorageLocation.Music]);
        Assert.Equal(settings.FileName, back.FileName);
        Assert.Equal(settings.MD5Hash, back.MD5Hash);
        Assert.Equal(SerializeHelper.GetVersion(typeof(UserSettings).Assembly), back.AuthorSoftwareVersion);
    }

    [Fact]
    public void ElementsMissingFromAnOlderFileKeepTheirDefaultsAndADamagedFileThrows()
    {
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "old.xml");
        File.WriteAllText(file, "<?xml version=\"1.0\"?><UserSettings><SoundCardNr>2</SoundCardNr><UnknownOldElement>1</UnknownOldElement></UserSettings>");

        UserSettings back = SerializeHelper.LoadFromFile<UserSettings>(file, null, false);

        Assert.Equal(2, back.SoundCardNr);
        Assert.Equal(1f, back.Speed);
        Assert.True(back.Vsync);
        Assert.NotNull(back.Help);
        Assert.NotNull(back.ShownUpdatePopups);
        Assert.Throws<InvalidOperationException>(() => SerializeHelper.LoadFromStream<UserSettings>(new MemoryStream(new byte[] { 60, 120 }), null, false, file));
    }

    [Fact]
    public void AFileFromANewerVersionIsAMismatch()
    {
        var assembly = typeof(UserSettings).Assembly;
        Version v = assembly.GetName().Version;
        Assert.True(SerializeHelper.IsVersionMismatch(new UserSettings { AuthorSoftwareVersion = new MyVersion(new Version(v.Major, v.Minor + 1, 0)) }, assembly));
        Assert.False(SerializeHelper.IsVersionMismatch(new UserSettings { AuthorSoftwareVersion = new MyVersion(new Version(v.Major, v.Minor, v.Build + 1)) }, assembly));
        Assert.False(SerializeHelper.IsVersionMismatch(new UserSettings { AuthorSoftwareVersion = null }, assembly));
    }

    /// <summary>
    /// The fronts editor lists a show's fronts in the global FrontListbox; its Add button asks
    /// CreateNewItem for the next free letter.
    /// </summary>
    [Fact]
    public void AddButtonAddsTheNextFreeFrontAndSelectsIt()
    {
        using (var form = new Form())
        {
            var editor = new FrontsEditor();
            form.Controls.Add(editor);
            form.Show();
            Choreography show = Choreography.CreateDefault();
            show.Fronts.Add(new Front { Name = "C" });
            editor.OnChoreographyChanged(show);
            Button add = Find<Button>(editor, "addButton");

            add.PerformClick();
            Assert.Equal(new[] { "A", "C", "B" }, show.Fronts.Select(f => f.Name));
            Assert.Same(show.Fronts[2], editor.SelectedFront);
            Assert.Same(show.Fronts[2], show.FrontsViewstate.SingleSelectedItem);

            for (char c = 'D'; c <= 'Z'; c++)
                show.Fronts.Add(new Front { Name = c.ToString() });
            add.PerformClick();
            Assert.Equal("A", show.Fronts.Last().Name);

            Find<Button>(editor, "removeButton").PerformClick();
            Assert.Equal(26, show.Fronts.Count);
        }
    }

    static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }
}
