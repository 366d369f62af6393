/*
 * Console start of the API stand-in (see ApiStandIn.cs): `dotnet run --project stubs/ApiServer [port]`,
 * or the port from IXTAVAN_API_PORT (default 5080). Point the programs at the printed address with
 * IXTAVAN_API_BASE. Requests and the SMS codes it "sends" are printed here.
 */
using System;
using System.Threading;

namespace IxtaVan.Stubs.ApiServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            var portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("IXTAVAN_API_PORT");
            var port = int.TryParse(portText, out var p) ? p : 5080;
            using var server = new ApiStandIn(port, Console.Out);
            Console.WriteLine($"API stand-in listening on {server.BaseAddress}");
            Console.WriteLine($"Point the programs at it: IXTAVAN_API_BASE={server.BaseAddress}");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
        }
    }
}
