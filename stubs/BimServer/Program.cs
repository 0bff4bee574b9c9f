// Stand-in of the product's web service: `mono BimServer.exe <port> <seed.json> [hits.jsonl]`.
using System;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 && args.Length != 3)
            {
                Console.Error.WriteLine("usage: BimServer.exe <port> <seed.json> [hits.jsonl]");
                return 2;
            }
            var server = new BimServer(args[1], args.Length > 2 ? args[2] : null);
            server.Start(int.Parse(args[0]));
            Console.WriteLine("BimServer listening on " + server.BaseUrl + ", analytics hits in " + server.HitsFile);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
