/*
 * Sends one heartbeat to the remote API and keeps the reply. HeartBeat resolves a new IAPI from
 * the service provider and initializes it with the URL and the login settings of the service. It
 * then posts the service under "HeartBeat" and, on a non-null reply, stores You and OtherDevices
 * for callers to read. The outgoing service and the reply are both logged as JSON through settings
 * that drop any property named Password.
 */
using Obrolia.Tools.Api;
using Obrolia.Tools.Heartbeat.Model;
using Obrolia.Tools.Log.Attributes;
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using Serilog;

namespace Obrolia.Tools.Heartbeat.Core
{
    using Log = global::Serilog.Log;

    [LogAttribute]
    public class ApiLink : IApiLink
    {
        /// <summary>
        /// Matches by JSON property name on every type it serializes, so a Password nested inside
        /// the reply's HeartBeatService objects is dropped as well.
        /// </summary>
        private class NoPasswordContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyName == nameof(HeartBeatService.Password))
                    property.ShouldSerialize = _ => false;
                return property;
            }
        }

        private static readonly JsonSerializerSettings LogSettings = new JsonSerializerSettings { ContractResolver = new NoPasswordContractResolver() };

        public IAPI Api { get; set; }
        public HeartBeatService You { get; set; }
        public IList<ObroliaDevice> OtherDevices { get; set; }
        public IServiceProvider ServiceProvider { get; }
        public ApiLink(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }
        public void HeartBeat(string apiURL, HeartBeatService service)
        {
            Log.Logger.Debug(Directory.GetCurrentDirectory());
            Log.Logger.Debug(JsonConvert.SerializeObject(service, LogSettings));
            Api = ServiceProvider.GetRequiredService<IAPI>();
            Api.Init(Api, apiURL, service.UseLogin, service.Login, service.Password);
            

            var response = Api.Update<HeartBeatService, MyResponse>(service, "HeartBeat");
            // On a null reply, You and OtherDevices keep whatever they held before, which is null
            // if no call has succeeded yet.
            if (response != null)
            {
                Log.Logger.Debug("Result from MyApi Received");
                Log.Logger.Debug(JsonConvert.SerializeObject(response, LogSettings));
                You = response.You;
                OtherDevices = response.DeviceUpdates;
            }
            else
            {
                Log.Logger.Debug("Failed to retrieve from Myapi.");
            }

        }
    }
}
