/*
 * Exposes the heartbeat task's state and its two blocking waits. ServiceName has a default body
 * that reads Service.Name.
 */
using Obrolia.Tools.Heartbeat.Model;

namespace Obrolia.Tools.Heartbeat.Cron
{
    public interface IHeartBeatTask
    {
        public HeartBeatService Service { get; set; }
        public string ServiceName => Service.Name;
        public string ApiURL { get; set; }
        public int Counter { get; set; }
        public bool IsActivated { get; set; }
        void WaitFirstCall();
        void WaitForConfiguration();
    }
}
