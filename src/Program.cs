/*
 * Connects to a Navision database through C/FRONT, opens a company, and then either imports
 * objects from a FOB file or exports filtered objects to one, depending on args[0]. The number of
 * arguments selects between two layouts. One includes a user name and password, and the other
 * passes empty credentials with a different connection flag. On success the company, database and
 * server are closed in reverse order of opening. Any exception prints its message and sets exit
 * code 1.
 */
using System;
using System.IO;
using Microsoft.Dynamics.NAV.CFront;

namespace TortaBex {
    class Program {
        static void Main(string[] args) {
            // Navision variables
            const NavisionDriverType driverType = NavisionDriverType.Sql;
            const NavisionNetType netType = NavisionNetType.SqlDefault;
            const NavisionImportMode importMode = NavisionImportMode.Overwrite;

            try {
                CFrontDotNet.DriverType = driverType;
                // The long layout is verb, server, database, user, password, company, file, type,
                // filter, path. Import omits type and filter, so its path sits at args[7]. Empty
                // args makes args[0] throw, which ends up in the catch.
                if ((args.Length == 10) || ((args[0] == "Import") && (args.Length == 8))) {
                    CFrontDotNet.NavisionPath = args[args.Length - 1];
                    CFrontDotNet.Instance.ConnectServerAndOpenDatabase(args[1], netType, args[2], 2000, true, false, args[3], args[4]);
                    CFrontDotNet.Instance.OpenCompany(args[5]);
                    if (args[0] == "Import") {
                        if (File.Exists(args[6])) {
                            CFrontDotNet.Instance.ImportFOB(args[6], importMode);
                            Console.WriteLine("Import succeeded");
                        } else {
                            throw new ArgumentException("No file found");
                        }
                    } else {
                        if (args[0] == "Export") {
                            if (File.Exists(args[6])) {
                                File.Delete(args[6]);
                            }
                            // For example, type "Table" and filter "ID=CONST(18)" give
                            // "WHERE(Type=CONST(Table),ID=CONST(18))".
                            CFrontDotNet.Instance.ExportFOB(args[6], "WHERE(Type=CONST(" + args[7] + ")," + args[8] + ")");
                            Console.WriteLine("Export succeeded");
                        }
                    }
                } else {
                    // The short layout is verb, server, database, company, file, and then type and
                    // filter for Export. Eight arguments put the path at args[7]; otherwise, as
                    // with a six-argument Import, it is at args[5].
                    if (args.Length == 8) {
                        CFrontDotNet.NavisionPath = args[7];
                    } else {
                        CFrontDotNet.NavisionPath = args[5];
                    }
                    CFrontDotNet.Instance.ConnectServerAndOpenDatabase(args[1], netType, args[2], 2000, true, true, "", "");
                    CFrontDotNet.Instance.OpenCompany(args[3]);
                    if (args[0] == "Import") {
                        if (File.Exists(args[4])) {
                            CFrontDotNet.Instance.ImportFOB(args[4], importMode);
                            Console.WriteLine("Import succeeded");
                        } else {
                            throw new ArgumentException("No file found");
                        }
                    } else {
                        if (args[0] == "Export") {
                            if (File.Exists(args[4])) {
                                File.Delete(args[4]);
                            }
                            CFrontDotNet.Instance.ExportFOB(args[4], "WHERE(Type=CONST(" + args[5] + ")," + args[6] + ")");
                            Console.WriteLine("Export succeeded");
                        }
                    }
                }
                // This teardown is skipped when an exception is thrown.
                CFrontDotNet.Instance.CloseCompany();
                CFrontDotNet.Instance.CloseDatabase();
                CFrontDotNet.Instance.DisconnectServer();
                CFrontDotNet.Instance.Dispose();
            } catch (Exception e) {
                Console.WriteLine(string.Format("It failed: {0}", e.Message));
                // Success leaves the default exit code of 0.
                Environment.ExitCode = 1;
            }
        }
    }
}
