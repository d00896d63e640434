/*
 * Contract returning a list of doubles for a WBV, by default using the database, with an error
 * text and progress events typed by ProgressEventType.
 */
using BrideDex.MinuteSplitter;
using System;
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
	public interface IMeteoSynMinutes
	{
        string Error { get; }

		List<double> GetMinutes(string wbv, Boolean useDatabase = true);

		event ProgressEventType OnUpdateProgress;
	}
}
