// Drives the game through the host's runner, as the player does, and collects what it logs.
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Play
    {
        public readonly List<string> Lines = new List<string>();
        public readonly Runner Runner;
        public readonly string DataFolder;

        /// <summary>A new game on a data folder (a fresh one unless given) started at its first scene.</summary>
        public Play(string dataFolder = null, string firstScene = "CoverPage")
        {
            // The game before ends first, so that what it saves on leaving stays in its own folder.
            Host.Reset();
            DataFolder = dataFolder ?? NewFolder();
            Host.DataFolder = DataFolder;
            Host.Log = Lines.Add;
            Runner = new Runner(new LineWriter(Lines));
            Runner.Start(firstScene);
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public Play Do(params string[] commands)
        {
            foreach (string command in commands)
                Runner.Run(command);
            return this;
        }

        public bool Logged(string text)
        {
            return Lines.Exists(l => l.Contains(text));
        }

        public T Get<T>()
        {
            return Runner.Bound<T>();
        }

        class LineWriter : StringWriter
        {
            readonly List<string> lines;
            public LineWriter(List<string> lines) { this.lines = lines; }
            public override void WriteLine(string value) { lines.Add(value); }
        }
    }
}
