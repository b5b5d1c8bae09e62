using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace GalriVia.Tests
{
    /// <summary>Setting and GetMachineInfo run under mono as an installer runs them, against the install-stats server stand-in.</summary>
    public class ConsoleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own temp folder with
        /// its own machine.ini and records file. Dispose removes the folder.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "galrivia-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// The port is picked when the instance is built. It is then left unbound so the server
        /// process can listen on it.
        /// </summary>
        private readonly int port = FreePort();

        /// <summary>The Code that an installer writes into machine.ini: Setting's GetMD5 ("x") of its sign tag.</summary>
        private static readonly string SignTagCode = string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("SIGN_TAG_PLACEHOLDER")).Select(b => b.ToString("x")));

        public void Dispose()
        {
            // Recursive delete: the folder also holds machine.ini and records.jsonl.
            Directory.Delete(dir, true);
        }

        /// <summary>The machines the server recorded: one JSON line per post.</summary>
        private string[] Records => File.Exists(RecordsFile) ? File.ReadAllLines(RecordsFile) : new string[0];
        private string RecordsFile => Path.Combine(dir, "records.jsonl");

        [Fact]
        public void SettingCountsTheInstallWhenCodeMatches()
        {
            WriteCode(SignTagCode);
            Assert.Equal("Count YES", Run("006_Setting", "Setting.exe", dir, true));
            Assert.Single(Records);
            // A counted install must leave Code empty in machine.ini.
            Assert.Contains("Code=\r\n", File.ReadAllText(Path.Combine(dir, "machine.ini")));
        }

        [Fact]
        public void SettingSaysNo1WhenTheServerDoesNotAnswer()
        {
            WriteCode(SignTagCode);
            // No server is started, so nothing listens on the proxy port. The program must still
            // exit with 0 and report NO.1.
            Assert.Equal("Count NO.1", Run("006_Setting", "Setting.exe", dir, false));
        }

        [Fact]
        public void SettingSaysNo2WhenCodeDoesNotMatch()
        {
            WriteCode("1.0.0");
            // A Code that does not match must never reach the server, so no record is written.
            Assert.Equal("Count NO.2", Run("006_Setting", "Setting.exe", dir, true));
            Assert.Empty(Records);
        }

        [Fact]
        public void GetMachineInfoPostsTheMachineAndParsesTheAnswer()
        {
            string programDir = Path.GetDirectoryName(ProgramPath("003_GetMachineInfo", "GetMachineInfo.exe"));
            // This program runs in its own output folder and prints nothing. Its one record must
            // carry a non-empty machineMac.
            Assert.Equal("", Run("003_GetMachineInfo", "GetMachineInfo.exe", programDir, true));
            Assert.DoesNotContain("\"machineMac\":\"\"", Records.Single());
        }

        private void WriteCode(string code)
        {
            File.WriteAllText(Path.Combine(dir, "machine.ini"), "[Setting]\r\nCode=" + code + "\r\n");
        }

        /// <summary>Runs the program under mono in cwd, its proxy pointing at the port (the server stand-in on it when serve); asserts it ends well.</summary>
        private string Run(string folder, string exe, string cwd, bool serve)
        {
            Process server = null;
            if (serve)
            {
                server = Process.Start(new ProcessStartInfo("mono", "\"" + ProgramPath("stubs/InstallStatsServer", "InstallStatsServer.exe") + "\" " + port + " \"" + RecordsFile + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                });
                // Blocks until the server prints its first line, so the program is not started
                // before the port is listening.
                server.StandardOutput.ReadLine(); // "install-stats server on ...": it listens
            }
            try
            {
                var psi = new ProcessStartInfo("mono", "\"" + ProgramPath(folder, exe) + "\"")
                {
                    WorkingDirectory = cwd,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                // The programs reach the server only through this proxy. no_proxy is removed so no
                // inherited exclusion bypasses it.
                psi.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + port;
                psi.EnvironmentVariables.Remove("no_proxy");
                using (Process p = Process.Start(psi))
                {
                    // Both streams are read to the end before WaitForExit, so ExitCode is read
                    // only after all output is taken.
                    string output = p.StandardOutput.ReadToEnd();
                    string error = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    // On failure the program's stderr becomes the assertion message.
                    Assert.True(p.ExitCode == 0, error);
                    return output.Trim();
                }
            }
            finally
            {
                // Runs even when the assertion fails, so no server process outlives the test or
                // holds the port.
                if (server != null)
                {
                    server.Kill();
                    server.WaitForExit();
                    server.Dispose();
                }
            }
        }

        /// <summary>The program in its own output folder, built in this test's configuration.</summary>
        private static string ProgramPath(string folder, string exe)
        {
            var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
            // Five levels up from bin/<Config>/<Target> of this project is the root folder. For
            // example, tests/GalriVia.Tests/bin/Debug/T gives 006_Setting/bin/Debug/T/Setting.exe.
            return Path.Combine(bin.FullName, "../../../../..", folder, "bin", bin.Parent.Name, bin.Name, exe);
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free loopback port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
