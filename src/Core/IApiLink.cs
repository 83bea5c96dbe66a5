/*
 * Contract for the heartbeat client: HeartBeat sends the service, and You and OtherDevices then
 * expose the last reply received.
 */
using Obrolia.Tools.Api;
using Obrolia.Tools.Heartbeat.Model;
using System.Collections.Generic;

namespace Obrolia.Tools.Heartbeat.Core
{
    public interface IApiLink
    {
        IAPI Api { get; set; }
        HeartBeatService You { get; }
        IList<ObroliaDevice> OtherDevices { get; }
        void HeartBeat(string apiURL, HeartBeatService service);
    }
}
