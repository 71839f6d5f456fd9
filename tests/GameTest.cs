// Every test boots the game as the host does: a clean engine, an empty data folder, one test at a time.
using System;
using System.IO;
using GarderenHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garderen.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "garderen-test-" + Guid.NewGuid().ToString("N"));

        protected GameHost Host;

        protected string Boot()
        {
            Host = new GameHost(DataPath);
            return Host.Boot();
        }

        protected string Run(string command)
        {
            return Host.Execute(command);
        }

        public void Dispose()
        {
            Headless.Reset();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
