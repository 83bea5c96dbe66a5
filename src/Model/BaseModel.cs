/*
 * Base for stored entities. It supplies a database-generated identity key and timestamps marked
 * read-only for editors.
 */
using Obrolia.Tools.Heartbeat.Interfaces;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Obrolia.Tools.Heartbeat.Model
{

    public abstract class BaseModel : IBaseModel
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [ReadOnly(true)]
        public int Id { get; set; }

        [ReadOnly(true)]
        public DateTime CreatedAt { get; set; }

        [ReadOnly(true)]
        public DateTime UpdatedAt { get; set; }
        protected BaseModel()
        {
            // Only CreatedAt is stamped with the current UTC time. UpdatedAt stays at its default
            // until something assigns it.
            CreatedAt = DateTime.UtcNow;
        }
    }

}
