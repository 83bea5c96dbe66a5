// The start: does the part of the maker's cron host for HeartBeatTask, beating at once and then at
// each time its Schedule names, while the service waits for its first beat and its configuration.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using NCrontab;
using Newtonsoft.Json;
using Obrolia.Tools.Api;
using Obrolia.Tools.Heartbeat.Core;
using Obrolia.Tools.Heartbeat.Cron;
using Obrolia.Tools.Utils;
using Obrolia.Tools.Utils.Interfaces;
using Serilog;

var path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "heartbeat.json");
var parameters = JsonConvert.DeserializeObject<CronServiceParameters>(File.ReadAllText(path));
Log.Logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Console().CreateLogger();

var provider = new ServiceCollection()
    .AddSingleton<IApiLink, ApiLink>()
    .AddTransient<IAPI, API>()
    .AddSingleton<IClock, Clock>()
    .BuildServiceProvider();
var task = new HeartBeatTask(provider, parameters);
var schedule = CrontabSchedule.Parse(task.Schedule);

_ = Task.Run(async () =>
{
    while (true)
    {
        await task.ExecuteAsync(CancellationToken.None);
        var now = DateTime.Now;
        await Task.Delay(schedule.GetNextOccurrence(now) - now);
    }
});

task.WaitFirstCall();
task.WaitForConfiguration();
Log.Information("{Service} goes on with its work; Ctrl+C stops it", task.ServiceName);
Thread.Sleep(Timeout.Infinite);
