/*
 * Runs the heartbeat clients against an in-process MyApiServer on loopback and checks both what
 * they read back and what they log. The constructor picks a port and points the static Serilog
 * logger at this instance, whose Emit gathers rendered messages into _log. Dispose closes the
 * server and removes the state file. Parallel runs are turned off because Log.Logger is one static
 * value, so tests running together would log into each other's sinks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using MyApi;
using Obrolia.Tools.Api;
using Obrolia.Tools.Heartbeat;
using Obrolia.Tools.Heartbeat.Core;
using Obrolia.Tools.Heartbeat.Cron;
using Obrolia.Tools.Heartbeat.Model;
using Obrolia.Tools.Utils;
using Obrolia.Tools.Utils.Interfaces;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Heartbeat.Tests
{
    /// <summary>
    /// Each test runs against the MyApi stand-in on a free loopback port, with a login, and reads the log.
    /// </summary>
    public class HeartbeatTests : IDisposable, ILogEventSink
    {
        private readonly string _url;
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own missing state file,
        /// and its first beat makes the server create device 1 holding the service.
        /// </summary>
        private readonly string _state = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly List<string> _log = new List<string>();
        private MyApiServer _server;

        public HeartbeatTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so
            // MyApiServer can bind that port later.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            // Only the most recently constructed test receives log events, which is why tests must
            // not run in parallel.
            Log.Logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Sink(this).CreateLogger();
        }

        void ILogEventSink.Emit(LogEvent logEvent)
        {
            // Log events may come from threads other than the test's own, so writes to the list
            // are locked.
            lock (_log) _log.Add(logEvent.RenderMessage());
        }

        public void Dispose()
        {
            // Null when a test never starts the server, as in the closed-port test.
            _server?.Dispose();
            // File.Delete does not throw when the file was never written.
            File.Delete(_state);
        }

        /// <summary>
        /// With a login set, the server returns 401 unless the Basic header matches this login and
        /// password exactly.
        /// </summary>
        private void StartServer() => _server = new MyApiServer(_url, _state, "user", "s3cret");

        private static IServiceProvider Provider() => new ServiceCollection()
            .AddSingleton<IApiLink, Obrolia.Tools.Heartbeat.Core.ApiLink>()
            .AddTransient<IAPI, API>()
            .AddSingleton<IClock, Clock>()
            .BuildServiceProvider();

        /// <summary>
        /// Only the password varies, so passing a wrong one makes the server refuse the beat.
        /// </summary>
        private static HeartBeatService Service(string password) => new HeartBeatService
        {
            Name = "svc", InternalPort = 81, Version = "2.0", UseLogin = true, Login = "user", Password = password
        };

        [Fact]
        public void CoreApiLinkReadsBackItsServiceAndTheDevices()
        {
            StartServer();
            var link = Provider().GetRequiredService<IApiLink>();
            link.HeartBeat(_url, Service("s3cret"));

            Assert.Equal(81, link.You.InternalPort);
            // The client sent neither flag; both are true because the server creates a new service
            // with those defaults, so this checks that the reply is read back.
            Assert.True(link.You.IsActivated);
            Assert.True(link.You.IsWaitingForConfiguration);
            Assert.Equal("svc", Assert.Single(Assert.Single(link.OtherDevices).Services).Name);
            // No log line may contain the password.
            Assert.DoesNotContain(_log, line => line.Contains("s3cret"));
        }

        [Fact]
        public void WrongLoginKeepsTheLastAnswer()
        {
            StartServer();
            var link = Provider().GetRequiredService<IApiLink>();
            link.HeartBeat(_url, Service("s3cret"));
            var you = link.You;

            // This beat gets a 401, and the test expects the previous You object to be kept rather
            // than cleared.
            link.HeartBeat(_url, Service("wrong"));

            Assert.Same(you, link.You);
            Assert.Contains("Failed to retrieve from Myapi.", _log);
        }

        [Fact]
        public void NinjectApiLinkBeatsThroughLogInterceptor()
        {
            StartServer();
            Obrolia.My.Api.System.Ninject.Setup();
            Obrolia.Tools.Heartbeat.Core.Ninject.Setup();

            // ObroliaService sends Port, and the server copies it into InternalPort, so reading
            // back 82 checks that mapping.
            Obrolia.Tools.Heartbeat.ApiLink.Instance.HeartBeat(_url,
                new ObroliaService { Name = "svc", Port = 82, UseLogin = true, Login = "user", Password = "s3cret" });

            Assert.Equal(82, Obrolia.Tools.Heartbeat.ApiLink.You.InternalPort);
            Assert.Single(Obrolia.Tools.Heartbeat.ApiLink.OtherDevices);
            // LogInterceptor's messages begin with "Call", so these lines show that both HeartBeat
            // and Update passed through the interceptor.
            Assert.Contains(_log, line => line.StartsWith("Call") && line.Contains("HeartBeat"));
            Assert.Contains(_log, line => line.StartsWith("Call") && line.Contains("Update"));
            Assert.DoesNotContain(_log, line => line.Contains("s3cret"));
        }

        [Fact]
        public async Task HeartBeatTaskFollowsTheServersAnswer()
        {
            StartServer();
            var task = new HeartBeatTask(Provider(), new CronServiceParameters
            {
                ApiURL = _url, AppName = "svc", UseLogin = true, Login = "user", Password = "s3cret"
            });

            await task.ExecuteAsync(CancellationToken.None);
            Assert.Equal(1, task.Counter);
            Assert.True(task.IsActivated);
            Assert.True(task.IsWaitingForConfiguration);

            // The server re-reads its state file on every request and never takes this flag from a
            // beat, so editing the indented JSON changes the next answer.
            File.WriteAllText(_state, File.ReadAllText(_state).Replace("\"IsWaitingForConfiguration\": true", "\"IsWaitingForConfiguration\": false"));
            await task.ExecuteAsync(CancellationToken.None);
            Assert.Equal(2, task.Counter);
            Assert.False(task.IsWaitingForConfiguration);
        }

        [Fact]
        public async Task HeartBeatTaskCatchesABeatToAClosedPort()
        {
            // No server is started, so the port is closed; the beat must fail without throwing,
            // leave Counter at 0 and log the failure.
            var task = new HeartBeatTask(Provider(), new CronServiceParameters { ApiURL = _url, AppName = "svc" });
            await task.ExecuteAsync(CancellationToken.None);

            Assert.Equal(0, task.Counter);
            Assert.Contains("HeartBeat failed", _log);
        }
    }
}
