/*
 * Lists entity kinds. The model classes return Service, MyResponse or Device as their Type.
 */
using Obrolia.Tools.Api.Models;

namespace Obrolia.Tools.Heartbeat.Core
{
    public enum EntityType
    {
        Item,
        Chunck,
        ChunckTarget,
        Repository,
        Device,
        User,
        Service,
        MyResponse
    }
}
