// The host example's entry: `dotnet run --project player -- [--data DIR] [SCRIPT]` (commands on standard input
// when no script is named).
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data")
                    Environment.SetEnvironmentVariable("GAME_DATA_DIR", args[++i]);
                else
                    script = args[i];
            }
            Runner runner = new Runner(Console.Out);
            runner.Start();
            using (TextReader reader = script != null ? File.OpenText(script) : Console.In)
                runner.RunScript(reader);
            return 0;
        }
    }
}
