/*
 * Contract for stored models: a read-only Id, plus creation and update timestamps.
 */
using System;

namespace Obrolia.Tools.Heartbeat.Interfaces
{
    public interface IBaseModel
    {
        int Id { get; }
        DateTime CreatedAt { get; set; }
        DateTime UpdatedAt { get; set; }
    }

}
