/*
 * Carries the outcome of a registration attempt to event handlers as a success flag, a message and
 * the response object. Until set, the flag reads false and both other values read null.
 */
using System;
using QuareTix.Lm;

namespace Events {
    internal class RegistrationEventArgs : EventArgs {
        private bool _ret;
        private string _message;
        private RegistrationResponse _response;

        public bool GetSucceeded() => _ret;

        public void SetSucceeded(bool value) => _ret = value;

        public string GetMessage() => _message;

        public void SetMessage(string value) => _message = value;

        public RegistrationResponse GetResponse() => _response;

        public void SetResponse(RegistrationResponse value) => _response = value;
    }
}
