// Stand-in for the game's server: the console program that serves it on 127.0.0.1 (port as first argument, default 5080).
using System;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("Api server stand-in listening on " + server.BaseUrl + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
