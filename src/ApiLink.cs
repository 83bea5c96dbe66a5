/*
 * Sends a service's heartbeat to a remote API and keeps the reply in static state. HeartBeat gets
 * an IAPI from the shared kernel, sets it up with the URL and the service's login details, and
 * sends the service under the "HeartBeat" name. When a reply comes back, it stores the reply's own
 * entry and its device updates in You and OtherDevices. ToLogJson hides password values before
 * objects are written to the debug log.
 */
using Obrolia.Tools.Api;
using Obrolia.Tools.Heartbeat.Model;
using Obrolia.Tools.Log;
using Obrolia.Tools.Log.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ninject;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Obrolia.Tools.Heartbeat
{
	[LogAttribute]
	public class ApiLink
	{
		private static ApiLink _instance;

		public IAPI Api { get; private set; }
		public static HeartBeatService You { get; private set; }
		public static IList<ObroliaDevice> OtherDevices { get; private set; }
		public static ApiLink Instance
		{
			get
			{
				if (_instance == null)
				{
					// Resolving through the kernel, not with new, lets the kernel's bindings, such
					// as an interceptor, apply to the instance.
					_instance = Kernel.Instance.Get<ApiLink>();
				}

				return _instance;
			}
		}
		public virtual void HeartBeat(string apiURL, ObroliaService service)
		{
			Serilog.Log.Logger.Debug(Directory.GetCurrentDirectory());
			Serilog.Log.Logger.Debug(ToLogJson(service));
			Api = Kernel.Instance.Get<IAPI>();
			Api.Init(Api, apiURL, service.UseLogin, service.Login, service.Password);

			var result = Api.Update<ObroliaService, MyResponse>(service, "HeartBeat");

			if (result != null)
			{
				Serilog.Log.Logger.Debug("Result from MyApi Received");
				Serilog.Log.Logger.Debug(ToLogJson(result));
				You = result.You;
				// When the result is null, You and OtherDevices keep the values from the previous
				// successful call.
				OtherDevices = result.DeviceUpdates;
			}
			else
			{
				Serilog.Log.Logger.Debug("Failed to retrieve from Myapi.");
			}
		}

		private static string ToLogJson(object value)
		{
			if (value == null)
			{
				// JObject.FromObject cannot take null, so null is written as JSON null instead.
				return JsonConvert.SerializeObject(value);
			}

			var json = JObject.FromObject(value);
			// Descendants also reaches nested objects, and the name match ignores case. ToList
			// takes a copy first so that the values can be changed while looping.
			foreach (var property in json.Descendants().OfType<JProperty>()
				.Where(p => string.Equals(p.Name, "Password", StringComparison.OrdinalIgnoreCase)).ToList())
			{
				property.Value = "***";
			}

			return json.ToString(Formatting.None);
		}
	}
}
