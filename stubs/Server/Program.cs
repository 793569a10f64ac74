// Starts the server stand-in on loopback: port from the first argument (default 18080), data
// folder from the second (default the data folder beside the program). Prints the certificate
// authority's file, for clients' SSL_CERT_FILE.
using System;
using System.IO;
using System.Threading;

static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
        string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
        var server = new ProxyServer(port, data);
        server.Start();
        Console.WriteLine("server stand-in on 127.0.0.1:" + server.Port + ", serving " + data + ", certificates from " + ProxyServer.CertificateFile);
        Thread.Sleep(Timeout.Infinite);
    }
}
