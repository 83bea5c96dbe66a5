/*
 * Holds a service's port, DNS name, optional hash and login settings, and reports its entity type
 * as Service through the IEntityAdd Type property.
 */
#region

using System;
using Obrolia.Tools.Api.Models;
using Obrolia.Tools.Heartbeat.Core;

#endregion

namespace Obrolia.Tools.Heartbeat.Model;

public class ObroliaService : IEntityAdd {
    public int Port { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// DnsName is declared non-nullable but starts as null until a caller assigns it.
    /// </summary>
    public string DnsName { get; set; } = null!;
    public string? Hash { get; set; }
    public bool UseLogin { get; set; }
    public string? Login { get; set; }
    public string? Password { get; set; }
    public bool Intern { get; set; }
    public Enum Type => EntityType.Service;
} // class
