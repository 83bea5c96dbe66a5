/*
 * A device record with the BaseModel key and timestamps, the list of its services, and its
 * location and DNS details. Heartbeat replies deliver these in MyResponse.DeviceUpdates, and Type
 * reports Device.
 */
using Obrolia.Tools.Api.Models;
using Obrolia.Tools.Heartbeat.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Obrolia.Tools.Heartbeat.Model
{
    public class ObroliaDevice : BaseModel,IEntityAdd
    {
        public string Ean { get; set; }
        public string Hash { get; set; }
        public bool Alert { get; set; }
        public List<HeartBeatService> Services { get; set; }
        public GeoLocation GeoLocation { get; set; }
        public Dns Dns { get; set; }        
        public Enum Type=> EntityType.Device;
    }
}
