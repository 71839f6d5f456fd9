// The start: `dotnet run --project host [script] [--data DIR] [--debug] [--log]` boots the game and reads one
// command a line from the script file or stdin.
using System;
using System.IO;

namespace GarderenHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = null, data = null;
            bool debug = false, log = false;
            // An argument other than the three options is taken as the script path; the last such
            // one wins.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else if (args[i] == "--debug")
                {
                    debug = true;
                }
                else if (args[i] == "--log")
                {
                    log = true;
                }
                else
                {
                    script = args[i];
                }
            }
            // Without --data the save data lives in a Garderen folder under LocalApplicationData;
            // game logging goes to stderr only with --log, keeping stdout for the transcript.
            var host = new GameHost(data ?? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Garderen"), debug, log ? Console.Error : null);
            Console.WriteLine(host.Boot());
            var input = script != null ? new StreamReader(script) : Console.In;
            string line;
            // Blank lines and lines starting with '#' are skipped without being echoed; reading
            // stops as soon as the game has quit.
            while (!host.HasQuit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                Console.WriteLine(host.Execute(line));
            }
            // Input that ends without a quit still gets one, so the game is paused and then ended
            // as when a player leaves.
            if (!host.HasQuit)
            {
                host.Execute("quit");
            }
            return 0;
        }
    }
}
