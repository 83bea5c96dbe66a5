/*
 * Describes a device's DNS entry and addresses. Name and Ean are required varchar(255) columns,
 * and Reserved and Confirmed are required flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Obrolia.Tools.Heartbeat.Model
{

    public class Dns
    {
        public string InternalIP { get; set; }
        public string IP { get; set; }
        public string IPv6 { get; set; }
        [Column(TypeName = "varchar(255)")]
        [Required]
        public string Name { get; set; }
        [Column(TypeName = "varchar(255)")]
        [Required]
        public string Ean { get; set; }
        [Required]
        public bool Reserved { get; set; }
        [Required]
        public bool Confirmed { get; set; }
        public int Port { get; set; }
    }
}
