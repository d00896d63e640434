/*
 * Forwards each call of the IAlsavexLogger interface to a log4net ILog at the same level (Debug,
 * Info, Warn, Error, Fatal), in plain, with-exception and format-string forms. One log4net logger
 * is fetched when the instance is built and kept for its lifetime. Where output goes and which
 * levels are on is left to log4net configuration.
 */
using log4net;
using System;
using QuareTix.Common.Logger;

namespace Logging.Log4Net
{
    class Log4NetLogger<T>: IAlsavexLogger where T : class
    {
        private readonly ILog _logger;

        public Log4NetLogger()
        {
            // The logger name is the simple type name of T without its namespace, so same-named
            // classes in different namespaces share one logger and its settings.
            _logger = LogManager.GetLogger(typeof(T).Name);
        }

        public void Debug(string message)
        {
            _logger.Debug(message);
        }

        public void Debug(string message, Exception exception)
        {
            _logger.Debug(message, exception);
        }

        public void DebugFormat(string message, params object[] args)
        {
            // Args go through log4net's format-string handling, so message uses composite
            // placeholders such as {0}.
            _logger.DebugFormat(message, args);
        }

        public void Info(string message)
        {
            _logger.Info(message);
        }

        public void Info(string message, Exception exception)
        {
            _logger.Info(message, exception);
        }

        public void InfoFormat(string message, params object[] args)
        {
            _logger.InfoFormat(message, args);
        }

        public void Warn(string message)
        {
            _logger.Warn(message);
        }

        public void Warn(string message, Exception exception)
        {
            _logger.Warn(message, exception);
        }

        public void WarnFormat(string message, params object[] args)
        {
            _logger.WarnFormat(message, args);
        }

        public void Error(string message)
        {
            _logger.Error(message);
        }

        public void Error(string message, Exception exception)
        {
            _logger.Error(message, exception);
        }

        public void ErrorFormat(string message, params object[] args)
        {
            _logger.ErrorFormat(message, args);
        }

        public void Fatal(string message)
        {
            _logger.Fatal(message);
        }

        public void Fatal(string message, Exception exception)
        {
            _logger.Fatal(message, exception);
        }

        public void FatalFormat(string message, params object[] args)
        {
            _logger.FatalFormat(message, args);
        }

        /// <summary>
        /// Reports only whether the Error level is enabled for this logger; the other levels are
        /// not checked.
        /// </summary>
        public bool IsConfigured()
        {
            return _logger.IsErrorEnabled;
        }
    }
}
