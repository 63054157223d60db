/*
 * Runs the TortaBex program's entry point with different argument lists against a temporary server
 * folder laid out the way the C/FRONT stub reads it, and checks the printed result. The
 * constructor builds that folder: database "Demo" with one company, an existing Table 18, and an
 * objects file holding two tables and a codeunit. Each test imports the objects file and then
 * exports back into the same path, so the export's output replaces the imported text.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Dynamics.NAV.CFront;
using Xunit;

namespace TortaBex.Tests {
    public class ProgramTests {
        // Table 18 is there already, for the imports to replace.
        private readonly string server = Directory.CreateTempSubdirectory().FullName;
        private readonly string objects;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own fresh temporary
        /// folder.
        /// </summary>
        public ProgramTests() {
            Directory.CreateDirectory(Path.Combine(server, "Demo"));
            File.WriteAllText(Path.Combine(server, "Demo", "Companies.txt"), "CRONUS\n");
            File.WriteAllText(Path.Combine(server, "Demo", "Table 18.txt"), "OBJECT Table 18 Old\n");
            objects = Path.Combine(server, "objects.txt");
            File.WriteAllText(objects, "OBJECT Table 18 Customer\n  Fields\nOBJECT Table 9 Country\nOBJECT Codeunit 1 Management\n");
        }

        /// <summary>
        /// The assembly is loaded by name and its entry point gets the whole array as its single
        /// argument. Console output is redirected and not restored, and the trimmed text is
        /// returned.
        /// </summary>
        private static string Run(params string[] args) {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Assembly.Load("TortaBex").EntryPoint.Invoke(null, new object[] { args });
            return output.ToString().Trim();
        }

        [Fact]
        public void DatabaseLoginImportThenWindowsLoginExport() {
            Assert.Equal("Import succeeded", Run("Import", server, "Demo", "sa", "pw", "CRONUS", objects, "path"));
            Assert.Equal("path", CFrontDotNet.NavisionPath);
            // The range 1..20 takes Table 9 and Table 18 but not Codeunit 1, which has another
            // type. The stub writes objects by ascending ID, so 9 comes first.
            Assert.Equal("Export succeeded", Run("Export", server, "Demo", "CRONUS", objects, "Table", "ID=FILTER(1..20)", "client"));
            Assert.Equal("OBJECT Table 9 Country\nOBJECT Table 18 Customer\n  Fields\n", File.ReadAllText(objects));
        }

        [Fact]
        public void WindowsLoginImportThenDatabaseLoginExport() {
            Assert.Equal("Import succeeded", Run("Import", server, "Demo", "CRONUS", objects, "client"));
            // "18" has one bound, which serves as both low and high. Table 9 falls in neither
            // range, so only Table 18 is expected.
            Assert.Equal("Export succeeded", Run("Export", server, "Demo", "sa", "pw", "CRONUS", objects, "Table", "ID=FILTER(18|30..60)", "client"));
            Assert.Equal("OBJECT Table 18 Customer\n  Fields\n", File.ReadAllText(objects));
        }

        [Fact]
        public void FailuresAreReported() {
            // With no arguments, only the prefix of the failure message is checked.
            Assert.StartsWith("It failed: ", Run());
            Assert.Equal("It failed: No file found", Run("Import", server, "Demo", "CRONUS", objects + ".none", "client"));
            Assert.Equal("It failed: Company Nope not found", Run("Import", server, "Demo", "Nope", objects, "client"));
            Assert.Equal(1, Environment.ExitCode);
        }
    }
}
