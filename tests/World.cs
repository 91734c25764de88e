using System;
using System.IO;
using UnityEngine;

namespace DrumsTests
{
    /// <summary>
    /// A clean engine world with its own persistentDataPath, for the tests that drive the game's code directly.
    /// </summary>
    public class World : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "drums-test-" + Guid.NewGuid().ToString("N"));

        public World()
        {
            EngineLoop.Reset();
            Application.SetPersistentDataPath(DataPath);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(DataPath, true);
        }
    }
}
