// Starts the stand-in web services (StandInServer) on 127.0.0.1; the port is the first argument.
using System;
using System.IO;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        public const int DEFAULT_PORT = 8390;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_PORT;
            string catalogue = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.json");
            var server = new StandInServer(catalogue, port);
            server.Start();
            Console.WriteLine("Stand-in web services on 127.0.0.1:{0}; set http_proxy=http://127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
