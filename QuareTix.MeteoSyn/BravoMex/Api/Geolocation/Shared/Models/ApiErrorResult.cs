/*
 * Builds failed results whose Errors holds a "general" entry at construction, which makes Success
 * false; the constructors chain, so a status and message pair first sets the message as title and
 * sole "general" entry, then overrides the default status 500.
 */
using System;
using System.Collections.Generic;

namespace BravoMex.Api.Geolocation.Shared.Models
{
    public class ApiErrorResult
        : GenericApiResult
    {
        public SimplifiedException Exception { get; set; }

        public ApiErrorResult()
        {
            Status = 500;
            Errors = new Dictionary<string, string[]>()
            {
                { "general", new[] { "Error" } }
            };
        }

        public ApiErrorResult(int httpEquivStatus, string message) : this(message)
        {
            Status = httpEquivStatus;
        }

        public ApiErrorResult(string title) : this()
        {
            Title = title;
            if(Errors != null)
                Errors = new Dictionary<string, string[]>();
            Errors["general"] = new[] { title };
        }
    }
}
