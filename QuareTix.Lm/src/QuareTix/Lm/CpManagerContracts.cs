using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO.Compression;
using System.Windows.Forms;
using QuareTix.Lm.Properties;

namespace QuareTix.Lm
{
    internal interface ISecretStore
    {
        string ReadSecret(string programm );
        void DeleteSecret(string programm );
        void WriteSecret(string programm , string content );
        bool FileExists(string programm);
    }

    internal interface ILicFile
    {
        string Read();
        bool Write(string content);
        bool Delete();
    }


    internal interface IValidatorResult
    {
        string FieldName { get; }
        bool IsValid { get; }
        string ValidationMessage { get; }
    }

    /// <summary>
    /// List of errormessages neccesarry to fix user data
    /// </summary>
    internal enum CpError
    {
        /// <summary>
        /// Returned, if no user data are passed to the command center
        /// </summary>
        NoEntry,
        /// <summary>
        /// Serial is alreadly registered
        /// </summary>
        AllreadyRegistered,
        /// <summary>
        /// Command center is not available. Retry later, maybe account is not locked.
        /// </summary>
        NoServer,
        /// <summary>
        /// One of the user data is not valid. Fix it and retry.
        /// </summary>
        WrongValues,
        /// <summary>
        /// One of the user data is missing. Fix it and retry.
        /// </summary>
        MissingValues, 
        /// <summary>
        /// Should not happen. Call hotline.
        /// </summary>
        CallHotline,
        /// <summary>
        /// pi mal daumen, we don ´t want to deliver this service, maybe test version is expired
        /// </summary>
        ToManyChanges
    }

    internal interface ICpManager
    {
        /// <summary>
        /// (maitanance scenario)
        /// checks if there are license data on harrdisk and checks if 
        /// maintenance has been payed. 
        /// On startup call this once. dont call it manually
        /// </summary>
        LicenseValues Validate();
        /// <summary>This version validates the license data silently, without showing any license dialog.</summary>
        LicenseValues ValidateSilent();
        /// <summary>Records the given user data to the server and returns if it was successfull. (noob scenario)</summary>
        LicenseValues Register(UserData registration);

        /// <summary>
        /// (switch scenario / debug )
        /// dergisters the license on command center and on local device 
        /// </summary>
        /// <returns>true if it worked</returns>
        bool UnRegister(bool all);
        /// <summary>
        /// online registration using a form
        /// </summary>
        LicenseValues ValidateWithGui();

        bool UnRegisterTimeVersion();

        LicenseValues ShowRegistrationForm();
        void Dispose();
    }

    internal enum ErrorStatus
    {
        NoValidSerial,
        CantConnectToServer,
        Other
    }
}
