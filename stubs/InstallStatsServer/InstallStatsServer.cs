// STAND-IN for the install-statistics server (API_URL_2019 + "/api/bootup/setup") that Setting and
// GetMachineInfo post to. A small working replacement on 127.0.0.1: it checks the posted `sign` (md5, "x2",
// of machineName + machineMac + machineCPU + machineDisk + machineBord + machineOs, as both programs sign it),
// records the machine (when given a file, one JSON line per post in it) and answers
// {"code":200,"info":...,"data":{machine...}}; a wrong sign gets {"code":400,...}. The programs reach it
// through the http_proxy environment variable (the proxied request keeps its install-stats URL).
// Usage: mono InstallStatsServer.exe <port> [records file]   (it runs until stopped: Ctrl+C or kill)
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace InstallStats
{
    public class InstallStatsServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string recordsFile;

        public InstallStatsServer(int port, string recordsFile = null)
        {
            this.recordsFile = recordsFile;
            // Mono's HttpListener matches a prefix against the request's host, which through the proxy is the
            // install-stats host: the wildcard takes it, and OnContext serves 127.0.0.1 only.
            listener.Prefixes.Add("http://*:" + port + "/");
        }

        public static void Main(string[] args)
        {
            var server = new InstallStatsServer(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
            server.Start();
            Console.WriteLine("install-stats server on 127.0.0.1:" + args[0] + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }
            using (HttpListenerResponse response = context.Response)
            {
                HttpListenerRequest request = context.Request;
                if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
                {
                    response.StatusCode = 403;
                    return;
                }
                if (request.HttpMethod != "POST" || request.Url.AbsolutePath != "/api/bootup/setup")
                {
                    response.StatusCode = 404;
                    return;
                }
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Setup(HttpUtility.ParseQueryString(body)));
                response.ContentType = "application/json; charset=utf-8";
                response.OutputStream.Write(answer, 0, answer.Length);
            }
        }

        /// <summary>Checks the sign, records the machine, and answers its data.</summary>
        private string Setup(NameValueCollection form)
        {
            var machine = new Dictionary<string, string>
            {
                ["machineName"] = form["machineName"] ?? "",
                ["machineMac"] = form["machineMac"] ?? "",
                ["machineCPU"] = form["machineCPU"] ?? "",
                ["machineDisk"] = form["machineDisk"] ?? "",
                ["machineBord"] = form["machineBord"] ?? "",
                ["machineOS"] = form["machineOs"] ?? "",
            };
            string sign = form["sign"] ?? "";
            if (sign != GetMD5X2(machine["machineName"] + machine["machineMac"] + machine["machineCPU"] + machine["machineDisk"] + machine["machineBord"] + machine["machineOS"]))
            {
                Console.WriteLine("setup refused, sign mismatch: " + sign);
                return JsonConvert.SerializeObject(new { code = 400, info = "sign mismatch", data = (object)null });
            }

            if (recordsFile != null)
                lock (listener)
                    File.AppendAllText(recordsFile, JsonConvert.SerializeObject(new { sign, channel = form["channel"], version = form["version"], machine }) + "\n");
            Console.WriteLine("setup recorded: " + sign);
            return JsonConvert.SerializeObject(new { code = 200, info = "setup recorded", data = machine });
        }

        private static string GetMD5X2(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
