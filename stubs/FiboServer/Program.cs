// Stand-in for the collection server: not the real service. It answers the configuration profile,
// the printer whitelist and uploads from files on this machine, so that the library can be run and tested.
namespace FiboServer
{
    using System;
    using System.IO;

    /// <summary>
    /// Starts the stand-in: FiboServer.exe [prefix] [dataFolder].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://localhost:8731/";
            string dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (FiboServer server = new FiboServer(prefix, dataFolder))
            {
                server.Start();
                Console.WriteLine("Stand-in collection server on " + prefix + ", data in " + dataFolder + ", uploads in " + server.UploadsFolder);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
