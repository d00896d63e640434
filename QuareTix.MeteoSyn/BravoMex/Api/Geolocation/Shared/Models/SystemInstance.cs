/*
 * Identifies one system instance; each construction assigns a fresh random Guid, replaceable
 * through the setter.
 */
using System;

namespace BravoMex.Api.Geolocation.Shared.Models
{
    public class SystemInstance
        : IIdentified
    {
        public Guid Id { get; set; }
        public string SoftwareName { get; set; }
        public string SoftwareVersion { get; set; }

        public SystemInstance()
        {
            Id = Guid.NewGuid();
        }
    }
}
