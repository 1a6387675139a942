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
    const string Cam = "scenetext 1\nnode root -\nend\nnode cam root\nend\n";
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "WorldTests" + Guid.NewGuid().ToString("N"));
    static WorldObject[] models;

    public WorldTests()
    {
        TestProgram.Start();
        // xUnit builds an instance per test; the static library setup runs only once.
        if (models != null)
            return;
        GC.SuppressFinalize(GlobalSettings.GetInstance()); // its finalizer writes settings to $HOME
        string errors = null;
        WorldRepository.Initialize(ref errors);
        Write("lib/crate.x", Mesh);
        // The trailing # makes the two files' contents differ.
        Write("lib/tree.obj", Mesh + "#");
        ModelLibrary.Instance.AddModelsFromPath(Path.Combine(Dir, "lib"));
        // Only this class's models, ordered so crate.x is models[0] and tree.obj models[1].
        models = ModelLibrary.Instance.Items.Where(m => m.FileName.StartsWith(Dir)).OrderBy(m => m.FileName).ToArray();
    }

    static string Write(string name, string text)
    {
        string path = Path.Combine(Dir, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    // Runs action, handing each modal window it opens to onDialog.
    static void WithDialogs(Action<Form> onDialog, Action action)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        // Ticks also run inside the modal loop, which is how they reach dialogs that action opens;
        // ToList copies the open forms first, since onDialog may close one.
        timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(onDialog);
        timer.Start();
        action();
        timer.Dispose();
    }

    [Fact]
    public void WorldIsSavedAndLoadedBack()
    {
        var world = new FWWorld { Identifier = new WorldIdentifier("Park", "Ann"), FileName = Path.Combine(Dir, "w/park.world.xml") };
        world.Objects.Add(new WorldObjectInstance(models[0]) { Position = new Vector3(1, 2, 3), Scale = 2, Rotation = new Rotation3(0, 1.5f, 0) });
        var gone = new WorldObject("Gone", "gone.x", Hash16Byte.New());
        world.Objects.Add(new WorldObjectInstance(gone));
        WorldRepository repository = WorldRepository.GetInstance();
        using (var manager = new WorldManager(repository) { PrivateWorld = world })
            manager.Save(false);
        // Saving registers this same world object in the repository.
        Assert.Same(world, repository.Find(world.Identifier));
        // A broken file beside it must be reported without keeping the others from loading.
        Write("w/broken.world.xml", "<FWWorld><Objects>");

        // The third argument is the errors string by reference; Invoke writes it back into args.
        var args = new object[] { Path.Combine(Dir, "w"), false, null };
        typeof(WorldRepository).GetMethod("AddWorldsFromPath", Private).Invoke(repository, args);

        Assert.Contains("broken.world.xml", (string)args[2]);
        // The park world loaded from disk is the last item.
        FWWorld back = repository.Items.Last();
        Assert.Equal(world.Identifier, back.Identifier);
        WorldObjectInstance placed = back.Objects[0];
        Assert.Same(models[0], placed.Object);
        Assert.Equal(new object[] { new Vector3(1, 2, 3), 2f, 1.5f }, new object[] { placed.Position, placed.Scale, placed.Rotation.AngleY });
        // A model gone from the library leaves a placeholder with its name and hash.
        WorldObject placeholder = back.Objects[1].Object;
        Assert.Equal(new object[] { "Gone", gone.Hash }, new object[] { placeholder.Name, placeholder.Hash });
        Assert.NotNull(AssimpLoader.Instance.Load(placeholder.FileName));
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
        // The trailing separator matters: the expected folders are built by plain concatenation.
        string library = Path.Combine(Dir, "Models") + Path.DirectorySeparatorChar;
        using (var form = new ModelLibraryForm())
        {
            // The import button's steps: its file dialog and $HOME folder are out of a test's reach.
            Func<object> installPath = () => typeof(ModelLibraryForm).GetMethod("AdjustForDuplicateFolders", Private).Invoke(form, new object[] { library, "rocket", 1 });
            string folder = (string)installPath();
            Assert.True(ZipWrapper.Extract(zip, folder));
            // With rocket taken, the same request gives rocket_2.
            Assert.Equal(new[] { library + "rocket", library + "rocket_2" }, new[] { folder, installPath() });
            File.Delete(Path.Combine(folder, "readme.txt")); // the models only in a subfolder
            Assert.Equal(library + "rocket_2", installPath());
        }
        string model = AssimpLoader.Instance.FindModels(library).Single();
        Assert.NotNull(AssimpLoader.Instance.Load(model));
        ModelLibrary.Instance.AddModelsFromPath(library);
        // The library then finds the imported model by the MD5 of its file.
        Assert.Equal(model, ModelLibrary.Instance.GetByMD5Hash(Utility.GetMD5hashFromFile(model)).FileName);
    }

    [Fact]
    public void FourthObjectIsKeptOutForAnUnlicensedUser()
    {
        var world = new FWWorld();
        // Two objects, one per library model, before any adding.
        Array.ForEach(models, m => world.Objects.Add(new WorldObjectInstance(m)));
        using (var form = new Form())
        {
            var sidebar = new WorldEditorSidebar { Parent = form };
            form.Show();
            sidebar.LoadModelLibrary(ModelLibrary.Instance);
            sidebar.ShowWorld(world);
            Button add = sidebar.Controls.OfType<WorldObjectListbox>().Single().Controls.OfType<Button>().Single(b => b.Text == "Add");
            Action<Form> pickFirst = d => d.Controls.OfType<ModelLibraryControl>().Single().Controls.OfType<ListBox>().Single().SelectedIndex = 0;

            WithDialogs(pickFirst, add.PerformClick);
            // The first add fits and gets offset correction on; the second, a fourth object, is
            // refused.
            Assert.Equal(3, world.Objects.Count);
            Assert.True(world.Objects[2].ActivateOffsetCorrection);

            WithDialogs(pickFirst, add.PerformClick);
            Assert.Equal(3, world.Objects.Count);
        }
    }

    [Fact]
    public void CameraMoveIsReadFromAModelFile()
    {
        // No camera to read the field of view from: 60 degrees are taken.
        string file = Write("fly.fbx", Cam + "animation a\nduration 50\ntickspersecond 25\nchannel cam\npos 0 0 200 -500\npos 50 1000 200 -500\nrot 0 1 0 0 0\nrot 50 1 0 0 0\nend\n");
        BakedCameraMove move = null;
        // Dialogs the import opens are closed so the call can return.
        WithDialogs(d => d.Close(), () => move = BakedCameraMove.ImportFromFile(file));

        Assert.Equal(new object[] { 0.5, 4f }, new object[] { move.Fps, move.Duration });
        // π/3 radians are 60 degrees.
        Assert.Equal(Math.PI / 3, move.VerticalFov, 6);
        // FBX counts in centimetres; Z is mirrored into Direct3D's left-handed space.
        Assert.Equal(new Vector3(10, 2, 5), move.Keyframes[1].Position);

        // No animation: the still pose of the camera named for the program; 45 degrees across are 26.2 high at 16:9.
        var positions = new List<Vector3>();
        double fov, fps;
        float scaling;
        CameraImporter.Import(Write("still.x", Cam + "node zalralixcam root\nmatrix 1 0 0 7 0 1 0 8 0 0 1 9 0 0 0 1\nend\ncamera cam\nend\ncamera zalralixcam\nend\n"), positions, new List<Quaternion>(), out fov, out fps, out scaling);
        // The matrix's translation 7, 8, 9 comes out with Z mirrored.
        Assert.Equal(new[] { new Vector3(7, 8, -9) }, positions);
        // 0.4578 radians is 2 atan(tan 22.5° * 9/16), about 26.2 degrees.
        Assert.Equal(0.4578, fov, 4);
    }

    [Fact]
    public void BrokenCameraFileIsRefused()
    {
        // A file cut off mid-mesh and without a camera yields null, not an exception.
        Assert.Null(BakedCameraMove.ImportFromFile(Write("broken.fbx", "scenetext 1\nmesh m\nv 0 0 0\n")));
    }
}
