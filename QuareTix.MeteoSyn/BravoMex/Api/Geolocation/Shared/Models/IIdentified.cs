using System;

namespace BravoMex.Api.Geolocation.Shared.Models
{
    /// <summary>
    /// Marks a CRUD entity.
    /// </summary>
    public interface IIdentified
    {
        /// <summary>
        /// Setting the Id is allowed, so a caller can assign it before the entity is stored.
        /// </summary>
        Guid Id { get; set; }
    }
}
