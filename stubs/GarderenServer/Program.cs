// Garderen web service stand-in: the console start. Usage: GarderenServer [--urls http://127.0.0.1:5080]
// [--translations DIR]; the address defaults to $GARDEREN_SERVER, else http://127.0.0.1:5080.
using System;
using System.Threading;

namespace GarderenServer
{
    public static class Program
    {
        public const string DEFAULT_URL = "http://127.0.0.1:5080";

        public static int Main(string[] args)
        {
            string url = Environment.GetEnvironmentVariable("GARDEREN_SERVER");
            string translations = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls")
                {
                    url = args[i + 1].Split(';')[0];
                }
                else if (args[i] == "--translations")
                {
                    translations = args[i + 1];
                }
            }
            if (string.IsNullOrEmpty(url))
            {
                url = DEFAULT_URL;
            }

            var server = new Server(url, translations) { Log = Console.Out };
            server.Start();
            Console.WriteLine("Garderen server listening on " + server.Url + " (translations: " + (server.Translations.Directory ?? "none") + ")");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
