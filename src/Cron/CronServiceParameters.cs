/*
 * Holds the settings for the heartbeat job: the target ApiURL, plus the fields HeartBeatTask
 * copies into the HeartBeatService it sends, with AppName becoming the service Name.
 */
namespace Obrolia.Tools.Heartbeat.Cron
{
    public class CronServiceParameters
    {
        public string ApiURL { get; set; }
        public string AppName { get; set; }
        public string DnsName { get; set; }
        public int InternalPort { get; set; }
        public bool UseLogin { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public bool Intern { get; set; }
        public bool IsActivated { get; set; }
        public bool IsWaitingForConfiguration { get; set; }
        public string Version { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Unlike the other properties, this can only be set from within this assembly.
        /// </summary>
        public string Project { get; internal set; }
    }
}
