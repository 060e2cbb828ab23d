using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DFCore.Tests
{
    /// <summary>
    /// Test set-up: a clean engine scene, a temporary persistentDataPath and a copy of the sample
    /// campaign package that a test may change.
    /// </summary>
    public static class TestScene
    {
        public static string reset()
        {
            EngineHost.reset();
            string dir = Path.Combine(Path.GetTempPath(), "dfcore-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Application.persistentDataPath = dir;
            return dir;
        }

        /// <summary>Resets the scene and returns a fresh copy of data/SampleCampaign.</summary>
        public static string copySamplePackage()
        {
            string target = Path.Combine(reset(), "SampleCampaign");
            string source = Path.Combine(repoRoot(), "data", "SampleCampaign");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(target, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            Directory.CreateDirectory(Path.Combine(target, "missions"));
            return target;
        }

        static string repoRoot([CallerFilePath] string thisFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
        }
    }
}
