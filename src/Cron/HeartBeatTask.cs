/*
 * Runs the heartbeat as a scheduled task whose cron expression fires every minute. The full
 * constructor builds the HeartBeatService from CronServiceParameters. Each ExecuteAsync run
 * resolves an IApiLink, sends the service, copies the returned activation and configuration flags,
 * and increments Counter. Other code can block in WaitFirstCall until one heartbeat has completed,
 * and then in WaitForConfiguration until a reply clears the waiting flag. Both waits poll, calling
 * IClock.Delay(1000) between checks.
 */
using Obrolia.Tools.Cron.Scheduling;
using Obrolia.Tools.Heartbeat.Core;
using Obrolia.Tools.Heartbeat.Model;
using System;
using Obrolia.Tools.Log.Attributes;
using Obrolia.Tools.Utils.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using System.Threading;
using System.Threading.Tasks;

namespace Obrolia.Tools.Heartbeat.Cron
{
    using Log = global::Serilog.Log;

    [LogAttribute]
    public class HeartBeatTask : IScheduledTask, IHeartBeatTask
    {
        public HeartBeatTask(IServiceProvider serviceProvider, CronServiceParameters cronServiceParameters)
        {
            Service = new HeartBeatService()
            {
                Name = cronServiceParameters.AppName,
                DnsName = cronServiceParameters.DnsName,
                InternalPort = cronServiceParameters.InternalPort,
                UseLogin = cronServiceParameters.UseLogin,
                Login = cronServiceParameters.Login,
                Password = cronServiceParameters.Password,
                Intern = cronServiceParameters.Intern,
                Version = cronServiceParameters.Version,
                IsActivated = cronServiceParameters.IsActivated,
                IsWaitingForConfiguration = cronServiceParameters.IsWaitingForConfiguration,
                Status = cronServiceParameters.Status,
                Project = cronServiceParameters.Project
            };
            ServiceProvider = serviceProvider;
            ApiURL = cronServiceParameters.ApiURL;
        }
        /// <summary>
        /// Leaves Service and ApiURL unset, so they must be assigned through their setters before
        /// ExecuteAsync runs. Otherwise reading Service.Name throws, and the catch swallows the
        /// error.
        /// </summary>
        public HeartBeatTask(IServiceProvider serviceProvider)
        {          
            ServiceProvider = serviceProvider;
        }

        public HeartBeatService Service { get; set; }
        public string ServiceName => Service.Name;
        public string ApiURL { get; set; }
        public int Counter { get; set; }
        public bool IsActivated { get; set; }
        public bool IsWaitingForConfiguration { get; set; }
        public string Schedule => "* * * * *";

        public IServiceProvider ServiceProvider { get; }
        public void WaitFirstCall()
        {
            // Counter rises only after a run that reaches the increment without throwing, so this
            // loop returns after the first such run.
            while(Counter<=0)
            {
                Log.Debug("Waiting heartbeat to run");
                ServiceProvider.GetRequiredService<IClock>().Delay(1000);
            }
        }
        public void WaitForConfiguration()
        {
            // Both flags start false and change only when a run succeeds. Before then, or when the
            // server reports the service inactive, this returns at once.
            if (IsActivated)
                while (IsWaitingForConfiguration)
                {
                    Log.Debug("Waiting device to be configured");
                    ServiceProvider.GetRequiredService<IClock>().Delay(1000);
                }
            else
                Log.Debug("Service is deactivated");
        }
        /// <summary>
        /// Completes synchronously. Exceptions are logged and swallowed, so the returned task never
        /// faults, and a failed run leaves Counter and both flags unchanged.
        /// </summary>
        public Task ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                Log.Logger.Debug("\n  ___                 _                    __    __  __       \n / __| ___  _ _ __ __(_) __  ___   ___  ___\\ \\  |  \\/  | _  _ \n \\__ \\/ -_)| '_|\\ V /| |/ _|/ -_) |___||___|> > | |\\/| || || |\n |___/\\___||_|   \\_/ |_|\\__|\\___|          /_/  |_|  |_| \\_, |\n                                                         |__/ \n");
                Log.Debug($"Running HeartBeat for {Service.Name} (v{Service.Version}) for the {Counter} time to {ApiURL} (login : {Service.UseLogin})");


                var apiLink = ServiceProvider.GetRequiredService<IApiLink>();
                apiLink.HeartBeat(ApiURL, Service);

                // If HeartBeat got no reply, You may still be null here. The exception this raises
                // goes to the catch, so Counter does not advance.
                IsActivated=apiLink.You.IsActivated;
                IsWaitingForConfiguration=apiLink.You.IsWaitingForConfiguration;
                Counter += 1;
            }
            catch(Exception e)
            {

                Log.Error("HeartBeat failed");
                Log.Error(e.Message);
                Log.Error(e.StackTrace);
            }
            return Task.CompletedTask;
        }
    }
}
