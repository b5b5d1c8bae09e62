using InstallStats;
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
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "galrivia-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly int port = FreePort();

        /// <summary>The Code that an installer writes into machine.ini: Setting's GetMD5 ("x") of its sign tag.</summary>
        private static readonly string SignTagCode = string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("SIGN_TAG_PLACEHOLDER")).Select(b => b.ToString("x")));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SettingCountsTheInstallWhenCodeMatches()
        {
            var server = new InstallStatsServer(port);
            WriteCode(SignTagCode);
            Assert.Equal("Count YES", Run("006_Setting", "Setting.exe", dir, server));
            Assert.Single(server.Machines);
            Assert.Contains("Code=\r\n", File.ReadAllText(Path.Combine(dir, "machine.ini")));
        }

        [Fact]
        public void SettingSaysNo1WhenTheServerRefusesTheSign()
        {
            var server = new InstallStatsServer(port, key: "a rule the programs do not follow");
            WriteCode(SignTagCode);
            Assert.Equal("Count NO.1", Run("006_Setting", "Setting.exe", dir, server));
            Assert.Empty(server.Machines);
        }

        [Fact]
        public void SettingSaysNo2WhenCodeDoesNotMatch()
        {
            var server = new InstallStatsServer(port);
            WriteCode("1.0.0");
            Assert.Equal("Count NO.2", Run("006_Setting", "Setting.exe", dir, server));
            Assert.Empty(server.Machines);
        }

        [Fact]
        public void GetMachineInfoPostsTheMachineAndParsesTheAnswer()
        {
            var server = new InstallStatsServer(port);
            string programDir = Path.GetDirectoryName(ProgramPath("003_GetMachineInfo", "GetMachineInfo.exe"));
            Assert.Equal("", Run("003_GetMachineInfo", "GetMachineInfo.exe", programDir, server));
            Assert.NotEqual("", server.Machines.Values.Single()["machineMac"]);
        }

        private void WriteCode(string code)
        {
            File.WriteAllText(Path.Combine(dir, "machine.ini"), "[Setting]\r\nCode=" + code + "\r\n");
        }

        /// <summary>Runs the program under mono in cwd, its proxy pointing at the server; asserts it ends well.</summary>
        private string Run(string folder, string exe, string cwd, InstallStatsServer server)
        {
            server.Start();
            try
            {
                var psi = new ProcessStartInfo("mono", "\"" + ProgramPath(folder, exe) + "\"")
                {
                    WorkingDirectory = cwd,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                psi.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + port;
                psi.EnvironmentVariables.Remove("no_proxy");
                using (Process p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    string error = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    Assert.True(p.ExitCode == 0, error);
                    return output.Trim();
                }
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>The program in its own output folder, built in this test's configuration.</summary>
        private static string ProgramPath(string folder, string exe)
        {
            var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
            return Path.Combine(bin.FullName, "../../../../..", folder, "bin", bin.Parent.Name, bin.Name, exe);
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
