/*
 * Describes one running service, both as sent in each heartbeat and as returned in replies.
 * HeartBeatTask fills it from CronServiceParameters but never sets ExternalPort or Hash, so those
 * keep their defaults in what it sends. Type reports EntityType.Service.
 */
using Obrolia.Tools.Api.Models;
using Obrolia.Tools.Heartbeat.Core;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Obrolia.Tools.Heartbeat.Model
{
    public class HeartBeatService : IEntityAdd
    {
        public int InternalPort { get; set; }
        public int ExternalPort { get; set; }
        public string Name { get; set; }
        public string DnsName { get; set; }
        public string Hash { get; set; }
        public bool UseLogin { get; set; }
        public string Login { get; set; }
        /// <summary>
        /// Omitted from ApiLink's logged JSON because of its name.
        /// </summary>
        public string Password { get; set; }
        public bool Intern { get; set; }
        public string Version { get; set; }
        public bool IsActivated { get; set; }
        public bool IsWaitingForConfiguration { get; set; }
        public string Status { get; set; }
        public string Project { get; set; }
        public Enum Type => EntityType.Service;

    }
}
