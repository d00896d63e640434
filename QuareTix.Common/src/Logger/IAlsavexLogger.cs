using System;

namespace QuareTix.Common.Logger
{
    /// <summary>
    /// Logging contract of the common library; Log4NetLogger implements it on log4net.
    /// </summary>
    public interface IAlsavexLogger
    {
        void Debug(string message);
        void Debug(string message, Exception exception);
        void DebugFormat(string message, params object[] args);
        void Info(string message);
        void Info(string message, Exception exception);
        void InfoFormat(string message, params object[] args);
        void Warn(string message);
        void Warn(string message, Exception exception);
        void WarnFormat(string message, params object[] args);
        void Error(string message);
        void Error(string message, Exception exception);
        void ErrorFormat(string message, params object[] args);
        void Fatal(string message);
        void Fatal(string message, Exception exception);
        void FatalFormat(string message, params object[] args);
        bool IsConfigured();
    }
}
