using Obrolia.Tools.Heartbeat.Model;
using System.Collections.Generic;

namespace Obrolia.Tools.Heartbeat.Core
{
    public interface IApiLink
    {
        global::Obrolia.Tools.Api.IAPI Api { get; set; }
        HeartBeatService You { get; }
        IList<ObroliaDevice> OtherDevices { get; }
        void HeartBeat(string apiURL, HeartBeatService service);
    }
}
