/*
 * Holds license data in private fields behind get and set methods. No setter checks its value, so
 * every field takes whatever the caller passes. String fields start as null and numbers as zero.
 * Nothing in the class builds or checks the signature, so changing other fields leaves it as it
 * was.
 */
namespace Models2 {
    internal class LicenseRecord {
        private string _licenseKey;
        /// <summary>
        /// Stored as a plain int, and no range of values is enforced here.
        /// </summary>
        private int _status;
        private string _productName;
        /// <summary>
        /// Kept as a raw long, and no date conversion happens in this class.
        /// </summary>
        private long _expiryTicks;
        private string _email;
        private string _companyName;
        private string _address;
        private string _city;
        private string _country;
        private string _postalCode;
        /// <summary>
        /// Also a raw long, with no ordering enforced against the expiry value.
        /// </summary>
        private long _issuedTicks;
        /// <summary>
        /// Negative or zero counts are accepted as given.
        /// </summary>
        private int _seats;
        /// <summary>
        /// Stored text only. Setting other fields does not update it.
        /// </summary>
        private string _signature;
        private int _version;

        public string GetLicenseKey() => _licenseKey;
        public void SetLicenseKey(string value) => _licenseKey = value;
        public int GetStatus() => _status;
        public void SetStatus(int value) => _status = value;
        public string GetProductName() => _productName;
        public void SetProductName(string value) => _productName = value;
        public long GetExpiryTicks() => _expiryTicks;
        public void SetExpiryTicks(long value) => _expiryTicks = value;
        public string GetEmail() => _email;
        public void SetEmail(string value) => _email = value;
        public string GetCompanyName() => _companyName;
        public void SetCompanyName(string value) => _companyName = value;
        public string GetAddress() => _address;
        public void SetAddress(string value) => _address = value;
        public string GetCity() => _city;
        public void SetCity(string value) => _city = value;
        public string GetCountry() => _country;
        public void SetCountry(string value) => _country = value;
        public string GetPostalCode() => _postalCode;
        public void SetPostalCode(string value) => _postalCode = value;
        public long GetIssuedTicks() => _issuedTicks;
        public void SetIssuedTicks(long value) => _issuedTicks = value;
        public int GetSeats() => _seats;
        public void SetSeats(int value) => _seats = value;
        public string GetSignature() => _signature;
        public void SetSignature(string value) => _signature = value;
        public int GetVersion() => _version;
        public void SetVersion(int value) => _version = value;

    }
}
