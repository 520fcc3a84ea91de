// Stand-in for the listing web server (the site behind http://welvonia.com and http://welvonia.ca):
// it serves the plans, bundles, photos and icons of stubs/Server/data and answers the carousel's
// catalogue requests, for any host name, so http_proxy=http://127.0.0.1:<port> sends the code's own
// URLs here unchanged.
// Usage: dotnet run --project stubs/Server -- <port> [dataFolder]   (port 0 picks a free one)
using System;
using System.IO;
using System.Threading;

namespace ListingStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Server <port> [dataFolder]");
                return 2;
            }
            string folder = args.Length > 1 ? args[1] : ListingServer.DefaultDataFolder();
            if (folder == null || !Directory.Exists(folder))
            {
                Console.Error.WriteLine("data folder not found: " + (folder ?? "data (beside Server.csproj)"));
                return 1;
            }

            ListingServer server = new ListingServer(folder);
            server.Log = Console.WriteLine;
            port = server.Start(port);
            Console.WriteLine("Listing server stand-in on port " + port + ", serving " + server.dataFolder);
            Console.WriteLine("Use it as the proxy: http_proxy=http://127.0.0.1:" + port);

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                quit.Set();
            };
            quit.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
