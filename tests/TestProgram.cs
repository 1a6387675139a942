using ZalraLix;

/// <summary>
/// Sets the program up once per test run as Program.Run does: InitializePaths prefixes the resource
/// folder each time it runs, so it must run only once in a process.
/// </summary>
internal static class TestProgram
{
    private static bool started;

    public static void Start()
    {
        if (started)
            return;
        started = true;
        L.IsInUnitTestMode = true;
        Program.InitializeLocalization();
        if (GlobalSettings.ApplicationDirectory == null)
            GlobalSettings.InitializePaths();
        if (GlobalSettings.GetInstance() == null)
            System.GC.SuppressFinalize(new GlobalSettings());
    }
}
