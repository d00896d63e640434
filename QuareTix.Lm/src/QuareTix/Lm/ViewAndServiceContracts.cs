using System;
using System.Linq;
using System.Windows.Forms;
using QuareTix.Lm.UserDataView;

namespace QuareTix.Lm
{
    /// <summary>
    /// This is the UserData the GUI knows from user
    /// </summary>
    internal interface IUserDataView : IView
    {
        /// <summary>
        /// Gets or sets the Data of the Form
        /// </summary>
        UserData Data { get; set; }

        void SetRegistration(UserData reg);

        event EventHandler Register;
        event EventHandler Cancel;
        event EventHandler Changed;

        void ShowValidationResult(ValidUserData validUserData);

        UserData SetUserData(UserData registration);

        void SetReadOnly(bool readOnly);
    }

    /// <summary>
    /// This is the Interface for the EventAgregator, that is exposed to other developer components 
    /// </summary>
    internal interface IEventAggregator
    {
         
        void Publish<T>(T message) where T : IApplicationEvent;
        
        void Subscribe<T>(Action<T> action) where T : IApplicationEvent;

        void Unsubscribe<T>(Action<T> action) where T : IApplicationEvent;

        void Dispose();
    }

    /// <summary>
    /// editor pane
    /// </summary>
    internal interface IView
    {
        void Show();
    }

    /// <summary>
    /// required for a class that obtains the signature of the used computer
    /// </summary>
    internal interface IHardware
    {
        /// <summary>
        /// returns the disk id of the harddisk with the drive letter C:\
        /// </summary>
        /// <returns>a string containing 8 upper case hexadecimal numbers</returns>
        string HarddiskId();
        /// <summary>
        /// returns the processor id
        /// </summary>
        /// <returns>a string containing 16 upper case hexadecimal numbers</returns>
        string CpuId();
        /// <summary>
        /// returns the guid machine id
        /// </summary>
        /// <returns>a string containing 36 characters</returns>
        string MachineGuid();
        /// <summary>
        /// returns the motherboard id
        /// </summary>
        /// <returns>a string containing 16 upper case hexadecimal numbers</returns>
        string MotherBoardId();
    }

    /// <summary>
    /// Communication part
    /// </summary>
    internal interface IRegistrationProcess
    {
        /// <summary>
        /// registers the license with the license server
        /// </summary>
        /// <param name="registration">This registration is sent to the server</param>
        void Register(UserData registration);

        /// <summary>
        /// deregisters the license with the license server
        /// </summary>
        /// <param name="registration">This registration is sent to the server</param>
        void UnRegister(UserData registration);

        /// <summary>
        /// updates license expiration date with the license server
        /// </summary>
        /// <param name="userData">This registration is sent to the server</param>
        void UpdateLicense(UserData userData);

        /// <summary>
        /// cancels the pending calls to the license server
        /// </summary>
        void CancelPendingCalls();

        void UpdateLicenseAndWait(UserData userData);
    }
}
