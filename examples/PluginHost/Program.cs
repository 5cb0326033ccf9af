// Does the host program's part for the plug-ins: loads a plug-in assembly, creates each plug-in
// class in it, prints what it is, calls one lookup with the input read from a file and prints the
// XML that comes back.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RenbeZo;

namespace PluginHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: PluginHost.exe PLUGIN.dll GetArtistResultByMBID|GetAlbumResultByMBID|GetTrackInformationSearch|GetTrackInformationResult INPUT.xml");
                return 2;
            }
            string input = File.ReadAllText(args[2]);
            var plugins = Assembly.LoadFrom(args[0]).GetTypes()
                .Where(t => typeof(IBradevexPluginInterface).IsAssignableFrom(t) && !t.IsAbstract);

            foreach (Type type in plugins)
            {
                var plugin = (IBradevexPluginInterface)Activator.CreateInstance(type);
                Console.WriteLine("{0} {1} ({2})", plugin.PluginName(), plugin.PluginVersion(), plugin.InternalPluginType());
                Console.WriteLine(Call(plugin, args[1], input));
            }
            return 0;
        }

        /// <summary>
        /// The host hands the same input string to every argument that carries one.
        /// </summary>
        private static string Call(IBradevexPluginInterface plugin, string method, string input)
        {
            switch (method)
            {
                case "GetArtistResultByMBID":
                    return (plugin as IBradevexArtistInformationByMBID)?.GetArtistResultByMBID(input, false) ?? "(not offered)";
                case "GetAlbumResultByMBID":
                    return (plugin as IBradevexAlbumInformationByMBID)?.GetAlbumResultByMBID(input, string.Empty, false, false) ?? "(not offered)";
                case "GetTrackInformationSearch":
                    return (plugin as IBradevexTrackInformationEx)?.GetTrackInformationSearch(input, string.Empty, string.Empty, 0) ?? "(not offered)";
                case "GetTrackInformationResult":
                    return (plugin as IBradevexTrackInformationEx)?.GetTrackInformationResult(input, input) ?? "(not offered)";
            }
            return "(no such call: " + method + ")";
        }
    }
}
