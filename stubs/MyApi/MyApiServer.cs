/*
 * Stand-in for MyApi, the server that the heartbeat reports to: an HttpListener on this machine that
 * keeps devices and their services in a JSON state file, re-read on each request. It answers
 * POST /Service/HeartBeat with the stored record of the service and the devices, and 401 to a
 * request without the login when it is started with one. Settings: myapi.json beside the program,
 * or the path given as first argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obrolia.Tools.Heartbeat.Model;

namespace MyApi
{
    public class MyApiServer : IDisposable
    {
        /// <summary>
        /// The fields a heartbeat may change; the server owns IsActivated and IsWaitingForConfiguration,
        /// and a password is never stored.
        /// </summary>
        private static readonly string[] SentFields = { "InternalPort", "ExternalPort", "DnsName", "Version", "Status", "Project", "Intern", "Hash" };
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _stateFile;
        private readonly string _authorization;

        public MyApiServer(string url, string stateFile, string login, string password)
        {
            _stateFile = stateFile;
            if (!string.IsNullOrEmpty(login))
                _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{login}:{password}"));
            _listener.Prefixes.Add(url.TrimEnd('/') + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            var settings = JObject.Parse(File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "myapi.json")));
            using var server = new MyApiServer((string)settings["Url"], (string)settings["StateFile"], (string)settings["Login"], (string)settings["Password"]);
            Console.WriteLine($"MyApi stand-in on {settings["Url"]}, state in {Path.GetFullPath((string)settings["StateFile"])}");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                using var response = context.Response;
                if (_authorization != null && context.Request.Headers["Authorization"] != _authorization)
                    response.StatusCode = 401;
                else if (context.Request.Url.AbsolutePath.TrimEnd('/') != "/Service/HeartBeat")
                    response.StatusCode = 404;
                else
                {
                    var sent = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                    response.ContentType = "application/json";
                    response.OutputStream.Write(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(HeartBeat(sent))));
                }
            }
        }

        private MyResponse HeartBeat(JObject sent)
        {
            var devices = File.Exists(_stateFile)
                ? JsonConvert.DeserializeObject<List<ObroliaDevice>>(File.ReadAllText(_stateFile))
                : new List<ObroliaDevice>();
            var name = (string)sent["Name"];
            var service = devices.SelectMany(d => d.Services ?? new List<HeartBeatService>()).FirstOrDefault(s => s.Name == name);
            if (service == null)
            {
                if (devices.Count == 0)
                    devices.Add(new ObroliaDevice { Id = 1 });
                service = new HeartBeatService { Name = name, IsActivated = true, IsWaitingForConfiguration = true };
                (devices[0].Services ??= new List<HeartBeatService>()).Add(service);
            }
            // ObroliaService sends its port as Port.
            if (sent["Port"] != null)
                sent["InternalPort"] = sent["Port"];
            var update = new JObject(SentFields.Where(f => sent[f] != null).Select(f => new JProperty(f, sent[f])));
            JsonConvert.PopulateObject(update.ToString(), service);
            File.WriteAllText(_stateFile, JsonConvert.SerializeObject(devices, Formatting.Indented));
            return new MyResponse { You = service, DeviceUpdates = devices };
        }

        public void Dispose() => _listener.Close();
    }
}
