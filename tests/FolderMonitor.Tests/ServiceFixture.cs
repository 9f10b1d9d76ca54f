using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace FolderMonitor.Tests
{
    /// <summary>
    /// The notebook service stand-in (stubs/NotebookService), started once for the test run and
    /// stopped at its end. It must be built first: `dotnet build stubs/NotebookService -c Release`.
    ///
    /// Use: [Collection(EngineCollection.Name)] on the test class and a ServiceFixture constructor
    /// parameter. <see cref="Url"/> is the plain service URL (http://127.0.0.1:free port) to sign in
    /// to, e.g. Engine.LogIn("10001", service.Url) for Alice; the users and notebooks are
    /// stubs/NotebookService/users.json (alice / alice-pass: id 10001, notebooks 20001-20004 with one
    /// hidden and one student; bob@example.org / "b0b&amp;Secret+ 1": id 10002). The service takes the
    /// program's access key and password, refuses uploads past <see cref="MaxUploadBytes"/> (413) and
    /// keeps them under <see cref="Storage"/>. <see cref="State"/> and <see cref="DeleteEntry"/> are
    /// its unsigned test helpers (GET /_stub/state, DELETE /_stub/entries/{eid}).
    ///
    /// As root it also serves https://127.0.0.1:443 for the fixed host names of the code
    /// (https://records-portal.example, ...) after stubs/NotebookService/setup-hosts.sh (hosts
    /// entries, a trusted certificate); when port 443 is already served, that service is used.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public const long MaxUploadBytes = 1 << 20;
        private static readonly string Dir = Path.Combine(typeof(ServiceFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(a => a.Key == "RepoRoot").Value, "stubs", "NotebookService");
        private readonly List<Process> _processes = new List<Process>();
        private readonly HttpClient _http = new HttpClient();

        public string Url { get; }
        public string Storage { get; } = Path.Combine(Engine.Root, "service-files");

        /// <summary>http://127.0.0.1: and a port nothing listens on now.</summary>
        public static string FreeLoopbackUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return url;
        }

        public ServiceFixture()
        {
            var dll = Path.Combine(Dir, "bin", "Release", "net10.0", "NotebookService.dll");
            if (!File.Exists(dll))
                throw new InvalidOperationException(dll + " is missing: build it first with `dotnet build stubs/NotebookService -c Release`");
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Dispose();
            Url = FreeLoopbackUrl();
            var output = new StringBuilder();
            var service = Start(dll, Url, Storage, output);

            // The portal host name: as root (else setup-hosts.sh refuses and nothing binds 443).
            var https = Run("bash", Quote(Path.Combine(Dir, "setup-hosts.sh"))) != 0 ? null :
                Start(dll, "https://127.0.0.1:443", Storage + "-https", new StringBuilder(),
                    "--Kestrel:Certificates:Default:Path /var/tmp/notebook-service-stand-in/certs/server.pfx --Kestrel:Certificates:Default:Password notebook-stand-in");

            for (var until = DateTime.Now.AddSeconds(60); ; Thread.Sleep(200))
            {
                try
                {
                    if (_http.GetAsync(Url + "/api/utilities/epoch_time?akid=x").Result.StatusCode == HttpStatusCode.Unauthorized)
                        break;
                }
                catch (AggregateException) when (!service.HasExited && DateTime.Now < until)
                {
                }
                catch (AggregateException)
                {
                    throw new InvalidOperationException("The notebook service did not start at " + Url + ":\n" + output);
                }
            }
            for (var until = DateTime.Now.AddSeconds(30); https != null && !https.HasExited && DateTime.Now < until; Thread.Sleep(200))
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 443))
                        break;
                }
                catch (SocketException)
                {
                }
            }
        }

        private Process Start(string dll, string urls, string storage, StringBuilder output, string more = "")
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo("dotnet", $"{Quote(dll)} --AccessKey YOUR_SERVICE_ACCESS_KEY --AccessPassword YOUR_SERVICE_ACCESS_PASSWORD " +
                    $"--urls {urls} --Storage {Quote(storage)} --MaxUploadBytes {MaxUploadBytes} {more}")
                {
                    UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
                }
            };
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            lock (_processes)
                _processes.Add(process);
            return process;
        }

        private static int Run(string file, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static string Quote(string s) => "\"" + s + "\"";

        /// <summary>The service's whole state: users, and notebooks with their nodes and entries.</summary>
        public JObject State() => JObject.Parse(_http.GetStringAsync(Url + "/_stub/state").Result);

        /// <summary>An entry as the service keeps it (id, pageId, fileName, size, version, storedPath).</summary>
        public JToken Entry(string eid) => State()["notebooks"].SelectMany(n => n["entries"]).Single(e => (string)e["id"] == eid);

        /// <summary>Removes an entry as a user of the notebook would.</summary>
        public void DeleteEntry(string eid) => _http.DeleteAsync(Url + "/_stub/entries/" + eid).Result.EnsureSuccessStatusCode();

        public void Dispose()
        {
            lock (_processes)
            {
                foreach (var process in _processes.Where(p => !p.HasExited))
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                _processes.Clear();
            }
        }
    }
}
