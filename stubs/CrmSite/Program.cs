// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: the console entry point. Usage: CrmSite [port=8080] [data file=site-data.json beside the executable]

using System.Runtime.InteropServices;

namespace CrmSite;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        string dataPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "site-data.json");
        if (!File.Exists(dataPath))
        {
            Console.Error.WriteLine("Data file not found: " + dataPath);
            return 1;
        }
        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c =>
        {
            c.Cancel = true;
            stop.Set();
        });
        using (SiteServer server = new SiteServer(port, dataPath))
        {
            server.Start();
            Console.WriteLine("CRM site stand-in listening on http://127.0.0.1:" + port + "/index.php");
            stop.WaitOne();
        }
        return 0;
    }
}
