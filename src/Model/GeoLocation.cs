/*
 * Holds a device's location as plain strings, including latitude and longitude, along with its
 * internal and internet IP addresses and an IP range.
 */
namespace Obrolia.Tools.Heartbeat.Model
{
    public class GeoLocation
    {
        public string IpRange { get; set; }
        public string InternalIp { get; set; }
        public string InternetIp { get; set; }

        public string Continent { get; set; } 
        public string Country { get; set; } 
        public string State { get; set; } 
        public string City { get; set; } 
        public string Latitude { get; set; } 
        public string Longitude { get; set; }
    }
}
