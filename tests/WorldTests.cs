using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ionic.Zip;
using SlimDX;
using SlimEngine;
using SlimEngineAssimp;
using Xunit;
using ZalraLix;
using ZalraLix.Serialization;
using ZalraLix.UI.WorldEditor;
using ZalraLix.World;

public class WorldTests
{
    const string Mesh = "scenetext 1\nmesh m\nv 0 0 0\nv 1 0 0\nv 0 0 1\nf 0 1 2\nend\n";
    const string Cam = "scenetext 1\nnode root -\nend\nnode cam root\nmatrix 1 0 0 4 0 1 0 5 0 0 1 6 0 0 0 1\nend\n";
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "WorldTests" + Guid.NewGuid().ToString("N"));
    static WorldObject[] models;

    public WorldTests()
    {
        L.IsInUnitTestMode = true;
        if (models != null)
            return;
        if (GlobalSettings.GetSkyboxesRoot() == null)
            GlobalSettings.InitializePaths();
        if (GlobalSettings.GetInstance() == null)
            GC.SuppressFinalize(new GlobalSettings()); // its finalizer writes to $HOME
        string errors = null;
        WorldRepository.Initialize(ref errors);
        Write("lib/crate.x", Mesh);
        Write("lib/tree.obj", Mesh + "#");
        ModelLibrary.Instance.AddModelsFromPath(Path.Combine(Dir, "lib"));
        models = ModelLibrary.Instance.Items.Where(m => m.FileName.StartsWith(Dir)).OrderBy(m => m.FileName).ToArray();
    }

    static string Write(string name, string text)
    {
        string path = Path.Combine(Dir, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    // Runs action; the first modal window it opens is handed to onDialog.
    static void WithDialog(Action<Form> onDialog, Action action)
    {
        using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
        {
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog != null)
                {
                    timer.Stop();
                    onDialog(dialog);
                }
            };
            timer.Start();
            action();
        }
    }

    [Fact]
    public void WorldIsSavedAndLoadedBack()
    {
        var world = new FWWorld { Identifier = new WorldIdentifier("Park", "Ann"), FileName = Path.Combine(Dir, "w/park.world.xml") };
        world.Objects.Add(new WorldObjectInstance(models[0]) { Position = new Vector3(1, 2, 3), Scale = 2, Rotation = new Rotation3(0, 1.5f, 0) });
        var gone = new WorldObject("Gone", "gone.x", Hash16Byte.New());
        world.Objects.Add(new WorldObjectInstance(gone));
        WorldRepository repository = WorldRepository.GetInstance();
        using (var manager = new WorldManager(repository))
        {
            manager.PrivateWorld = world;
            manager.Save(false);
        }
        Assert.Same(world, repository.Find(world.Identifier));
        Write("w/broken.world.xml", "<FWWorld><Objects>");

        var args = new object[] { Path.Combine(Dir, "w"), false, null };
        typeof(WorldRepository).GetMethod("AddWorldsFromPath", Private).Invoke(repository, args);

        Assert.Contains("broken.world.xml", (string)args[2]);
        FWWorld back = repository.Items.Last();
        Assert.NotSame(world, back);
        Assert.Equal(world.Identifier, back.Identifier);
        Assert.Same(models[0], back.Objects[0].Object);
        Assert.Equal(new Vector3(1, 2, 3), back.Objects[0].Position);
        Assert.Equal(2f, back.Objects[0].Scale);
        Assert.Equal(1.5f, back.Objects[0].Rotation.AngleY);
        // A model gone from the library leaves a placeholder with its name and hash.
        Assert.Equal("Gone", back.Objects[1].Object.Name);
        Assert.Equal(gone.Hash, back.Objects[1].Object.Hash);
        Assert.NotNull(AssimpLoader.Instance.Load(back.Objects[1].Object.FileName));
    }

    [Fact]
    public void ZippedModelIsImportedIntoTheLibraryFolder()
    {
        string zip = Path.Combine(Dir, "rocket.zip");
        using (var file = new ZipFile())
        {
            file.AddEntry("rocket/rocket.x", Mesh + "#rocket");
            file.AddEntry("readme.txt", "Rocket");
            file.Save(zip);
        }
        string library = Path.Combine(Dir, "Models") + Path.DirectorySeparatorChar;
        using (var form = new ModelLibraryForm())
        {
            // The import button's steps; its file dialog and $HOME folder are out of a test's reach.
            MethodInfo installPath = typeof(ModelLibraryForm).GetMethod("AdjustForDuplicateFolders", Private);
            string folder = (string)installPath.Invoke(form, new object[] { library, "rocket", 1 });
            Assert.True(ZipWrapper.Extract(zip, folder));
            Assert.Equal(library + "rocket_2", installPath.Invoke(form, new object[] { library, "rocket", 1 }));
            string model = AssimpLoader.Instance.FindModels(folder).Single();
            Assert.NotNull(AssimpLoader.Instance.Load(model));
            ModelLibrary.Instance.AddModelsFromPath(folder);
            Assert.Equal(model, ModelLibrary.Instance.GetByMD5Hash(Utility.GetMD5hashFromFile(model)).FileName);
        }
    }

    [Fact]
    public void FourthObjectIsKeptOutForAnUnlicensedUser()
    {
        var world = new FWWorld();
        world.Objects.Add(new WorldObjectInstance(models[0]));
        world.Objects.Add(new WorldObjectInstance(models[1]));
        using (var form = new Form())
        {
            var sidebar = new WorldEditorSidebar();
            form.Controls.Add(sidebar);
            form.Show();
            sidebar.LoadModelLibrary(ModelLibrary.Instance);
            sidebar.ShowWorld(world);
            Button add = sidebar.Controls.OfType<WorldObjectListbox>().Single().Controls.OfType<Button>().Single(b => b.Text == "Add");
            Action<Form> pickFirst = d => d.Controls.OfType<ModelLibraryControl>().Single().Controls.OfType<ListBox>().Single().SelectedIndex = 0;

            WithDialog(pickFirst, add.PerformClick);
            Assert.Equal(3, world.Objects.Count);
            Assert.True(world.Objects[2].ActivateOffsetCorrection);

            WithDialog(pickFirst, add.PerformClick);
            Assert.Equal(3, world.Objects.Count);
        }
    }

    [Fact]
    public void CameraMoveIsReadFromAModelFile()
    {
        string file = Write("fly.fbx", Cam + "camera cam\nend\nanimation fly\nduration 50\ntickspersecond 25\nchannel cam\n"
            + "pos 0 0 200 -500\npos 25 500 200 -500\npos 50 1000 200 -500\nrot 0 1 0 0 0\nrot 25 1 0 0 0\nrot 50 1 0 0 0\nend\n");
        BakedCameraMove move = null;
        WithDialog(d => d.Close(), () => move = BakedCameraMove.ImportFromFile(file));

        Assert.Equal(1.0, move.Fps);
        Assert.Equal(3f, move.Duration);
        // FBX counts in centimetres; Z is mirrored into Direct3D's left-handed space.
        Assert.Equal(new Vector3(5, 2, 5), move.Keyframes[1].Position);
        Assert.Equal(Math.Atan(Math.Tan(0.785398f * 0.5f) / 16 * 9) * 2, move.VerticalFov, 5);

        // Without animation, the still pose of the camera named for the program; without camera, 60 degrees.
        var positions = new List<Vector3>();
        double fov, fps;
        float scaling;
        string still = Write("still.x", Cam + "node zalralixcam root\nmatrix 1 0 0 7 0 1 0 8 0 0 1 9 0 0 0 1\nend\ncamera cam\nend\ncamera zalralixcam\nend\n");
        CameraImporter.Import(still, positions, new List<Quaternion>(), out fov, out fps, out scaling);
        Assert.Equal(new[] { new Vector3(7, 8, -9) }, positions);
        string lost = Write("lost.x", Cam + "animation a\nchannel cam\npos 0 0 0 0\nrot 0 1 0 0 0\nend\n");
        WithDialog(d => d.Close(), () => CameraImporter.Import(lost, positions, new List<Quaternion>(), out fov, out fps, out scaling));
        Assert.Equal(Math.PI / 3, fov, 6);
    }

    [Fact]
    public void BrokenCameraFileIsRefused()
    {
        Assert.Null(BakedCameraMove.ImportFromFile(Write("broken.fbx", "scenetext 1\nmesh m\nv 0 0 0\n")));

        double fov, fps;
        float scaling;
        string unpaired = Write("unpaired.x", Cam + "camera cam\nend\nanimation a\nchannel cam\npos 0 0 0 0\nrot 0 1 0 0 0\nrot 1 1 0 0 0\nend\n");
        Assert.Equal(CameraImporter.ImportResultCode.UnknownError, CameraImporter.Import(unpaired, new List<Vector3>(), new List<Quaternion>(), out fov, out fps, out scaling));
    }
}
