using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace IxtaVan.Tests;

// Every test run gets its own %AppData% (XDG_CONFIG_HOME on Linux), so the databases, logs and
// component folders the code writes there never touch the user's own or another run's files.
static class TestAppData
{
    [ModuleInitializer]
    internal static void Init()
    {
        var dir = Path.Combine(Path.GetTempPath(), "ixtavan-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
    }
}
