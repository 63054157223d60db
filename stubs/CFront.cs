// Stands in for the C/FRONT .NET library and the NAV database server, on folders: see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Dynamics.NAV.CFront {
    public enum NavisionDriverType { Sql }
    public enum NavisionNetType { SqlDefault }
    public enum NavisionImportMode { Overwrite }

    public class CFrontDotNet : IDisposable {
        private string database;

        public static NavisionDriverType DriverType { get; set; }
        public static string NavisionPath { get; set; }

        public static CFrontDotNet Instance { get; } = new CFrontDotNet();

        // Logins are taken as given: no sign-in service is rebuilt.
        public void ConnectServerAndOpenDatabase(string server, NavisionNetType netType, string databaseName, int cache,
                bool useCommitCache, bool useNTAuthentication, string user, string password) {
            database = Path.Combine(server, databaseName);
            if (!Directory.Exists(database)) {
                throw new ArgumentException("Database " + databaseName + " not found");
            }
        }

        public void OpenCompany(string company) {
            if (Array.IndexOf(File.ReadAllLines(Path.Combine(database, "Companies.txt")), company) < 0) {
                throw new ArgumentException("Company " + company + " not found");
            }
        }

        // Each line that starts "OBJECT " begins an object, which replaces the one of its type and ID.
        public void ImportFOB(string file, NavisionImportMode mode) {
            int count = 0;
            foreach (string text in Regex.Split(File.ReadAllText(file), "^(?=OBJECT )", RegexOptions.Multiline)) {
                if (text.StartsWith("OBJECT ")) {
                    string[] words = text.Split(' ');
                    File.WriteAllText(Path.Combine(database, words[1] + " " + words[2] + ".txt"), text);
                    count++;
                }
            }
            if (count == 0) {
                throw new ArgumentException("No object in " + file);
            }
        }

        // Only the filter that Program.cs builds is read: a type, and IDs or ranges a..b joined by |.
        public void ExportFOB(string file, string filter) {
            Match match = Regex.Match(filter, @"^WHERE\(Type=CONST\((\w+)\),ID=FILTER\(([\d.|]+)\)\)$");
            if (!match.Success) {
                throw new ArgumentException("Filter not supported: " + filter);
            }
            SortedDictionary<int, string> objects = new SortedDictionary<int, string>();
            foreach (string path in Directory.GetFiles(database, match.Groups[1].Value + " *.txt")) {
                int id = int.Parse(Path.GetFileNameWithoutExtension(path).Split(' ')[1]);
                foreach (string range in match.Groups[2].Value.Split('|')) {
                    string[] bounds = range.Split("..");
                    if ((id >= int.Parse(bounds[0])) && (id <= int.Parse(bounds[bounds.Length - 1]))) {
                        objects[id] = File.ReadAllText(path);
                        break;
                    }
                }
            }
            File.WriteAllText(file, string.Concat(objects.Values));
        }

        public void CloseCompany() { }

        public void CloseDatabase() {
            database = null;
        }

        public void DisconnectServer() { }

        public void Dispose() { }
    }
}
