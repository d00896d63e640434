/*
 * A plain mutable record for one license's fields: key, seat and user counts, product, edition,
 * owner and contact details, signature, notes, activation text, version, and two tick counts for
 * issue and expiry. Every property reads and writes its backing field directly, with no
 * validation, conversion or change notification. Callers must check any range or consistency they
 * need themselves.
 */
namespace App.Licensing.Models
{
    using System;

    /// <summary>
    /// Holds the fields of a single license.</summary>
    internal class LicenseRecord
    {
        private string licenseKey;
        private int seats;
        private string product;
        /// <summary>
        /// Kept as a raw long; nothing here converts it to a date or compares it with IssuedTicks.
        /// </summary>
        private long expiryTicks;
        private string edition;
        private string owner;
        private string email;
        private string company;
        private string signature;
        private string notes;
        private long issuedTicks;
        /// <summary>
        /// Separate from seats; the record never checks one against the other.
        /// </summary>
        private int maxUsers;
        private string activation;
        private int version;

        /// <summary>
        /// Until they are set, the string properties return null and the numeric ones return zero.
        /// </summary>
        public string LicenseKey { get { return this.licenseKey; } set { this.licenseKey = value; } }
        public int Seats { get { return this.seats; } set { this.seats = value; } }
        public string Product { get { return this.product; } set { this.product = value; } }
        public long ExpiryTicks { get { return this.expiryTicks; } set { this.expiryTicks = value; } }
        public string Edition { get { return this.edition; } set { this.edition = value; } }
        public string Owner { get { return this.owner; } set { this.owner = value; } }
        public string Email { get { return this.email; } set { this.email = value; } }
        public string Company { get { return this.company; } set { this.company = value; } }
        public string Signature { get { return this.signature; } set { this.signature = value; } }
        public string Notes { get { return this.notes; } set { this.notes = value; } }
        public long IssuedTicks { get { return this.issuedTicks; } set { this.issuedTicks = value; } }
        public int MaxUsers { get { return this.maxUsers; } set { this.maxUsers = value; } }
        public string Activation { get { return this.activation; } set { this.activation = value; } }
        public int Version { get { return this.version; } set { this.version = value; } }
    }
}
