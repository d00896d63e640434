/*
 * Common envelope for API results. Success is derived rather than stored: it is true when Errors
 * is null or empty, so adding any entry marks the result failed. Derived types set Status, 200 for
 * data and 500 by default for errors; the remaining metadata stays null unless a caller sets it.
 */
using System;
using System.Collections.Generic;

namespace BravoMex.Api.Geolocation.Shared.Models
{
    public class GenericApiResult
    {
        public class TAccounting
        {
            public int? CostsInTokens { get; set; }
            public int? RemainingCreditInTokens { get; set; }
            public Dictionary<int, int> RequestLimits { get; set; }
            public Dictionary<int, int> TokenLimits { get; set; }
        }

        public SystemInstance Originator { get; set; }
        public SystemInstance DataSource { get; set; }

        public bool Success => Errors == null || Errors.Count == 0;
        public int? Status { get; set; }
        public string TimeStamp { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string TraceId { get; set; }
        public Dictionary<string, string[]> Errors { get; set; }
        public long? ExecutionTimeInMs { get; set; }
        public bool? CacheHit { get; set; }
        public TAccounting Accounting { get; set; }
    }
}
