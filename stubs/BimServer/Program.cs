// Stand-in of the product's web service: `mono BimServer.exe <port> <seed.json>`.
using System;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: BimServer.exe <port> <seed.json>");
                return 2;
            }
            var server = new BimServer(args[1]);
            server.Start(int.Parse(args[0]));
            Console.WriteLine("BimServer listening on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
