/*
 * Reply to a heartbeat. You carries the service record that ApiLink exposes, and DeviceUpdates
 * lists the other devices.
 */
using Obrolia.Tools.Api.Models;
using Obrolia.Tools.Heartbeat.Core;
using System;
using System.Collections.Generic;

namespace Obrolia.Tools.Heartbeat.Model
{
    public class MyResponse : IEntityAdd, IEntityGet
    {
        public List<ObroliaDevice> DeviceUpdates { get; set; }
        public Enum Type=>EntityType.MyResponse;
        public int Id { get; set; }
        public HeartBeatService You { get; set; }
    }
}
