/*
 * Event data reporting whether a registration succeeded, along with an error text and the response
 * received.
 */
using System;

namespace QuareTix.Lm
{
    class RegistrationResponseArgs : EventArgs
    {
        public bool Success { get; set; }
        public string Error { get; set; }
        public RegistrationResponse Registration { get; set; }
    }
}
