/*
 * Copies an exception's message, stack trace and, recursively, its inner-exception chain into
 * get-only properties; passing null throws at ex.Message.
 */
using System;

namespace BravoMex.Api.Geolocation.Shared.Models
{
    public class SimplifiedException
    {
        public SimplifiedException InnerException { get; }
        public string Message { get; }
        public string StackTrace { get; }

        public SimplifiedException(Exception ex)
        {
            Message = ex.Message;
            StackTrace = ex.StackTrace;
            if (ex.InnerException != null)
                InnerException = new SimplifiedException(ex.InnerException);
        }
    }
}
