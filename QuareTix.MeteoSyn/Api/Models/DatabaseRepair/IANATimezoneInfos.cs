/*
 * Works out a station's standard-time UTC offset from three inputs: a GeoTimeZone lookup result, a
 * semicolon-separated zone table parsed by GetAllTimeZones, and a country list loaded from the
 * database in the constructor. GetTimeZoneInformation narrows the GeoTimeZone answer and its
 * alternatives to zones the table lists for the station's country. CalculateTimeZoneGmtDeviation
 * then turns each candidate's offset text into hours, stored on the shared TimeZone object. When
 * the candidates disagree, a web lookup settles it, throttled by RegisterAPICall through the
 * APICalls tick list. Callers must pass the list from GetAllTimeZones, and the country filter
 * applies only if Countries loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Diagnostics;
using QuareTix;
using System.IO;
using GeoTimeZone;
using System.Threading;

namespace QuareTix.MeteoSyn.Api.Models.DatabaseRepair
{
    /// <summary>
    /// Class holding the current IANA time zone information.
    /// This is used to correct the records timestamp inside the Meteosyn database.
    /// 
    /// The following process is used to identify the correct IANA-timezone database entry.
    /// 
    /// First the class gets the IANA zone by the longitude and latitude with the 
    /// package GeoTimeZone. This represents a countryzone if the Meteosyn database entry
    /// has a fitting ID from wmo3 (global records).
    /// 
    ///  Countryzone: (i.E. Romania)
    ///   TZDatabaseName;UTC offset;DST;CountryCodes;AreasCovered
    ///   EET;+02:00;+03:00;RO;Romania
    ///   
    /// If the IANA name contains the name of the location, it is used as the timezone.
    /// 
    /// elseif all Rows having the correct ID in country codes are used to find all possible time zones.
    ///  
    /// If they have the same offset (i.E. Portugal), this value is used.
    /// 
    /// elsif the GeoTimeZone Zone is found inside the Rows, the calculation stops and it is used as the zone.
    /// 
    /// elsif there are different possible zones calculated with their offset, the first zone name is used with the IANA names and the API is called.
    /// 
    /// If the calculation is not finished by the api then set the offset value to the first timezone in the filtration process
    /// 
    /// If the calculation does not fit inside the country zone or are the same, the API is used to get information, if the api is avaiable.
    /// 
    /// </summary>
    public class IANATimezoneInfos
    {
        #region API restriction
        /// <summary>
        /// Contains the now called api calls 
        /// </summary>
        public List<long> APICalls;

        /// <summary>
        /// The current IANA database version
        /// </summary>
        public string CurrentVersion = "2022g";

        /// <summary>
        /// If the API should be used for calibration, if the internet connection is available
        /// </summary>
        public bool UseAPI = true;
        /// <summary>
        /// The max number of API calls in a specified intervall
        /// </summary>
        public int MaxCalls = 300;
        /// <summary>
        /// The interval to wait for all APIs
        /// </summary>
        public int MaxCallsIntervallInMs = 60000;
        /// <summary>
        /// The max time to wait for all APIs to wait
        /// </summary>
        public int MaxWaitingTime = 10000;

        /// <summary>
        /// Throttles web lookups. It first drops recorded call times older than the interval, then
        /// waits while too many remain, and finally records the current call. It runs right before
        /// each lookup, so the stored time marks when a lookup was let through. APICalls must
        /// already hold a list before the first call, because the filtering runs directly on it.
        /// </summary>
        private void RegisterAPICall()
        {
            // The cutoff is the local time one interval ago. With the default 60000 ms, only
            // entries from the last 60 seconds survive the filter below.
            DateTime datetime = DateTime.Now;
            // The interval is subtracted as milliseconds, so MaxCallsIntervallInMs directly sets
            // how far back recorded calls still count against MaxCalls.
            datetime = datetime.AddMilliseconds(-this.MaxCallsIntervallInMs);

            // The stored entries are also DateTime.Now ticks. Both sides of the comparison
            // therefore share the same local clock and the same 100 ns unit, so no conversion is
            // needed.
            long tickstampInIntervall = datetime.Ticks;

            // The stopwatch only bounds the waiting loop below. It is started just when there are
            // recent calls to count, so a call with an empty history never measures anything.
            Stopwatch stopWatch = new Stopwatch();

            // The list is replaced by a filtered copy rather than edited in place. Entries older
            // than the cutoff are discarded for good, which keeps the list from growing across
            // many stations in one repair run.
            this.APICalls = this.APICalls.Where(c => c >= tickstampInIntervall).ToList();
            // With no recent calls there is nothing to wait for, so execution goes straight to
            // recording this call.
            if (this.APICalls != null && this.APICalls.Count > 0)
            {
                // The timer starts before the first test, so MaxWaitingTime counts the whole wait,
                // including the first sleep.
                stopWatch.Start();

                // With MaxCalls at 300, a count of 301 recent calls enters the loop but 300 does
                // not, because the test below is strictly greater than.
                int CallsInIntervall = this.APICalls.Count;

                // The loop ends on whichever comes first: the count falling to MaxCalls or below,
                // or MaxWaitingTime passing (10000 ms by default). With 500 ms sleeps that is
                // about 20 rounds at most. After a timeout the call goes ahead anyway, so this
                // method never refuses a lookup.
                while (CallsInIntervall > this.MaxCalls && stopWatch.ElapsedMilliseconds < this.MaxWaitingTime)
                {
                    // This sleep blocks the calling thread. The caller of GetTimeZoneInformation
                    // stalls for as long as this loop runs, up to MaxWaitingTime.
                    System.Threading.Thread.Sleep(500);

                    // The cutoff is moved to one interval before the current time, the list is
                    // filtered again against it, and the count is then read again for the loop test.
                    tickstampInIntervall = DateTime.Now.AddMilliseconds(-this.MaxCallsIntervallInMs).Ticks;
                    this.APICalls = this.APICalls.Where(c => c >= tickstampInIntervall).ToList();
                    if (this.APICalls == null)
                    {
                        break;
                    }
                    CallsInIntervall = this.APICalls.Count;
                }
                stopWatch.Stop();

            }
            // The call is recorded after any wait, with a fresh DateTime.Now, so the stored time
            // reflects when the lookup actually went out. Every call to this method adds exactly
            // one entry, whether or not it waited or timed out.
            this.APICalls.Add(DateTime.Now.Ticks);

        }


        /// <summary>
        /// Estimates a whole-hour offset from longitude alone, treating each 15° band centred on a
        /// multiple of 15° as one hour. Example: 20° east gives 20 − 7.5 = 12.5; 12.5 / 15 ≈ 0.83;
        /// the non-zero remainder adds 1 to make 1.83; the floor returns 1. For 80° west: 72.5 / 15
        /// ≈ 4.83, plus 1 is 5.83, floored to 5, negated to −5. The result is returned beside the
        /// table-based offset for comparison.
        /// </summary>
        private int CalculateOffsetHoursFromLongitude(double longitude)
        {
            // The sign comes from the raw longitude so the band arithmetic can work on the
            // absolute value. West of Greenwich gives negative hours, and exactly 0 counts as
            // east, which does not matter there because the result is 0.
            int sign = (longitude < 0) ? -1 : 1; // Vorzeichen

            // From here on the value is a distance in degrees from the prime meridian, between 0
            // and 180 for valid coordinates.
            double absolutelongitude = Math.Abs(longitude);

            // The central band spans ±7.5°, with both edges included. So 7.5° and −7.5° both give
            // 0, and only values beyond that reach the band count.
            if (absolutelongitude <= 7.5)
            {
                return 0;
            }
            // Shifting by 7.5° makes each following band start at zero. The number of bands is
            // then the number of full or partial 15° steps past the central band.
            absolutelongitude -= 7.5;
            // The number of whole 15° steps past the central band, still as a fraction. For 37.5°
            // this is 30 / 15 = 2.0, and for 40° it is 32.5 / 15 ≈ 2.17.
            double fnumberOfHours = absolutelongitude / 15;
            // A partial band rounds up: any remainder adds a whole hour before flooring. At an
            // exact band edge the remainder is zero, so 22.5° gives 15 / 15 = 1 and stays 1.
            if (absolutelongitude % 15 > 0)
            {
                // Adding 1 to the fraction, rather than taking a ceiling, lets the floor below do
                // the rounding. For 22.6°: 15.1 / 15 ≈ 1.0067, plus 1 is 2.0067, which floors to
                // 2.
                fnumberOfHours += 1;
            }

            // Flooring after the round-up yields the integer band index, and the sign puts it east
            // or west. At 180° the value is 172.5 / 15 = 11.5, plus 1 is 12.5, floored to 12, so
            // the result stays within ±12.
            return (sign * (int)Math.Floor(fnumberOfHours));
        }



        #endregion


        #region GetTimeZone

        /// <summary>
        /// Gets time zone information based on geographic location and timezone data.
        /// </summary>
        /// <param name="TZFromGeoTimeZone">The timezone result from a geo-timezone API or library.</param>
        /// <param name="Zones">A list of available timezones.</param>
        /// <param name="loc">The location for which timezone information is needed.</param>
        /// <param name="useApiIfNecessary">(Optional) Indicates whether to use an API if necessary. Default is true.</param>
        /// <returns>A tuple containing the TimeZone information, success status, offset from the longitude, and API call status.</returns>
        public (TimeZone, bool, double, bool) GetTimeZoneInformation(TimeZoneResult TZFromGeoTimeZone, List<TimeZone> Zones, Location loc, bool useApiIfNecessary = true)
        {
            // Starts true so that the single-candidate and all-agree paths report success unless a
            // later step clears it. Every fallback that runs while the candidates disagree sets it
            // false explicitly.
            bool success = true;

            // Tells the caller whether a web lookup was attempted, so results backed by the lookup
            // can be told apart from table-only ones. It is set before the call, so it stays true
            // even when the lookup throws.
            bool callAPI = false;

            // Ermitteln des TZ-Unterschied nach Longitude als letzter Ausweg
            double OffsetFromLongitude = CalculateOffsetHoursFromLongitude(loc.Lon);


            // Holds the current candidate. It is reassigned many times below, and whatever it
            // points to at the end is returned. Because TimeZone is a class, this is a reference
            // to an object in the caller's Zones list, not a copy, so offsets written through it
            // persist in that list.
            TimeZone timezone = null;

            // Collects the names of zones that GeoTimeZone proposed and that the table lists for
            // the station's country. Its size decides between the single-answer path and the
            // disagreement path below.
            List<string> zonesInCountry = new List<string>();
            // Stays null when the station's country is not in the list or the list never loaded.
            // Both cases take the same path as having no country data.
            Country countryData = null;
            // Countries is null when both database attempts in the constructor failed. The country
            // filter is then skipped entirely and only the geographic answer is used.
            if (Countries != null)
            {
                // Matches the station's country field against each country's wmo3 value and takes
                // the first hit. That entry's wmo2 code is what gets compared with the table's
                // two-letter country column below.
                countryData = Countries.FirstOrDefault(x => x.wmo3.Equals(loc.Country));
            }

            // Daten entnehmen
            if (countryData != null)
            {
                // Looks up the main GeoTimeZone answer by exact, case-sensitive name. A name the
                // embedded table does not contain yields null, and then neither it nor the
                // alternatives can pass the country test.
                timezone = Zones.Where(z => z.TZDatabaseName == TZFromGeoTimeZone.Result).FirstOrDefault();
                // Only a primary answer found in the table lets the country check and the
                // alternatives loop below run.
                if (timezone != null)
                {
                    // CountryCodes is one string such as "PA, CA, KY", with the codes separated by
                    // a comma and a thin space. This substring test therefore accepts a zone
                    // shared by several countries. Since every code in the table has two letters,
                    // a two-letter search can only match a whole code.
                    if (timezone.CountryCodes.Contains(countryData.wmo2))
                    {
                        // The primary zone goes in first, and that order matters later: the
                        // disagreement path and every fallback use the first name in this list as
                        // the default answer.
                        zonesInCountry.Add(timezone.TZDatabaseName);
                    }
                    // in alternativen Lösungen die Länderliste suchen
                    foreach (string alternativeResult in TZFromGeoTimeZone.AlternativeResults)
                    {
                        // Alternatives are checked only when the primary name was found in the
                        // table, because this loop sits inside that test. They are examined in the
                        // order GeoTimeZone returned them.
                        timezone = Zones.Where(z => z.TZDatabaseName == alternativeResult).FirstOrDefault();
                        // An alternative counts only if the table knows it and lists the station's
                        // two-letter code. Alternatives from neighbouring countries near a border
                        // are dropped here.
                        if (timezone != null && timezone.CountryCodes.Contains(countryData.wmo2))
                        {
                            // Each accepted alternative is appended after the primary. A second
                            // name in the list is what sends the station down the disagreement
                            // path.
                            zonesInCountry.Add(timezone.TZDatabaseName);
                        }
                    }
                }
                // If neither the primary nor any alternative belongs to the country, the list
                // would be empty. The GeoTimeZone primary is then kept as the only candidate, so
                // the geographic answer wins over the country data.
                if(zonesInCountry.Count == 0)
                {
                    // This name may be missing from the table. In that case the single-candidate
                    // path below falls back to the first table row for the country.
                    zonesInCountry.Add(TZFromGeoTimeZone.Result);
                }
            }
            else
            {
                // Without country data there is nothing to filter by, so the geographic answer
                // alone is used, even if the table does not know it.
                zonesInCountry.Add(TZFromGeoTimeZone.Result);
            }

            // A single candidate means there is nothing to resolve. No web lookup happens on this
            // path, and callAPI stays false.
            if (zonesInCountry.Count == 1)
            {
                // einzige Lösung gefunden
                timezone = Zones.Where(z => z.TZDatabaseName == zonesInCountry.FirstOrDefault()).FirstOrDefault();
                // The single name is found in the table, so its own offset is used.
                if (timezone != null)
                {
                    // The success flag here comes from the offset parser, which reports false only
                    // for a zone named exactly "UTC". Any other found zone returns success true.
                    success = CalculateTimeZoneGmtDeviation(timezone, loc);
                }
                else
                {
                    // When the single name is not in the table, the country's codes give the only
                    // way to pick a zone. If the country is unknown too, timezone stays null and
                    // the tuple returns null with success still true.
                    if (countryData != null)
                    {
                        // Takes the first row in table order that lists the country's code. Rows
                        // are sorted by zone name, so for PT this is Atlantic/Azores with −1,
                        // ahead of Atlantic/Madeira and Europe/Lisbon.
                        timezone = Zones.Where(z => z.CountryCodes.Contains(countryData.wmo2)).FirstOrDefault();
                        // The offset parsed from that first country row becomes the station's
                        // offset, and its parser result sets success.
                        if (timezone != null)
                        {
                            success = CalculateTimeZoneGmtDeviation(timezone, loc);
                        }
                    }
                }                
            }
            else
            {
                // Die Ergebnisse sind gleich verteilt die Länderzone?

                List<double> timeZones = new List<double>();

                // Disagreement path. The first candidate, normally GeoTimeZone's primary, is
                // parsed first and becomes the reference offset that every other candidate is
                // compared with.
                timezone = Zones.Where(z => z.TZDatabaseName == zonesInCountry.FirstOrDefault()).FirstOrDefault();
                // Only the offset written into the object is used here. The parser's return value
                // is ignored on this path.
                CalculateTimeZoneGmtDeviation(timezone, loc);
                // A station whose name appears inside the zone name is taken as decisive. For
                // example, a station called Lisbon matches Europe/Lisbon and returns at once, with
                // no comparison and no web lookup. The test is a case-sensitive substring match.
                if (timezone.TZDatabaseName.Contains(loc.Name))
                {
                    // success is still true at this point, so the early return reports a confirmed
                    // zone.
                    return (timezone, success, OffsetFromLongitude, callAPI);
                }

                // Seeds the list of offsets with the reference value. Its first element is the one
                // the loop below compares against, and the web-lookup branch later checks this
                // list for the service's answer.
                timeZones.Add(timezone.TZoneAsUsedInLocation);

                // The loop visits the first candidate again. That candidate matches the reference
                // offset, so it adds nothing but costs one more parse.
                foreach (string zone in zonesInCountry)
                {
                    // The lookup is by exact name, as before. A name that is missing from the
                    // table is skipped without affecting success.
                    timezone = Zones.Where(z => z.TZDatabaseName == zone).FirstOrDefault();
                    if (timezone != null)
                    {

                        // Each candidate's offset is written into its own shared TimeZone object
                        // before the comparison reads it.
                        CalculateTimeZoneGmtDeviation(timezone, loc);
                        // zonenames are correct without api
                        if (timezone.TZDatabaseName.Contains(loc.Name))
                        {
                            // The same name shortcut as above, applied to every candidate. It
                            // returns success true even if an earlier candidate in the loop had
                            // already cleared success.
                            return (timezone, true, OffsetFromLongitude, callAPI);
                        }
                        // Offsets are compared only with the first recorded one. Example: if the
                        // candidates were Europe/Madrid and Atlantic/Canary, Madrid gives the
                        // reference 1 and Canary gives 0, so 0 is added and success becomes false.
                        // Europe/Madrid with Africa/Ceuta both give 1, so success would stay true.
                        if (timeZones.FirstOrDefault() != timezone.TZoneAsUsedInLocation)
                        {
                            // Every candidate whose offset differs from the reference is recorded
                            // here, so the web-lookup branch can tell whether the service's answer
                            // is one of the candidates.
                            timeZones.Add(timezone.TZoneAsUsedInLocation);
                            // Clearing success is what routes this station to the web lookup, or
                            // to the unconfirmed fallback when lookups are off.
                            success = false;
                        }
                    }
                }
                // All candidates share one offset, so whichever name is returned, the hours are
                // the same.
                if (success)
                {
                    // The first candidate is chosen again, keeping GeoTimeZone's primary as the
                    // reported name whenever it is in the candidate list.
                    timezone = Zones.Where(z => z.TZDatabaseName == zonesInCountry.FirstOrDefault()).FirstOrDefault();
                    // The offset is parsed again, giving the same hours the first parse of this
                    // candidate produced.
                    CalculateTimeZoneGmtDeviation(timezone, loc);
                }
                else
                {
                    // The lookup runs only when both the per-call argument and the instance switch
                    // UseAPI allow it. If either is false, the table-only fallback below runs with
                    // success false.
                    if (useApiIfNecessary && UseAPI)
                    {
                        // Frage die Zeitzone des Ortes mit der API ab

                        try
                        {
                            // The service object is created fresh for every lookup. An exception
                            // from its construction is caught below like any other lookup failure.
                            GeoWebServices2 geoWebServices = new GeoWebServices2();

                            // The service receives only the coordinates. The candidate names, the
                            // station name and the country play no part in the query.
                            GeoPoint location = new GeoPoint();
                            location.Lat = loc.Lat;
                            location.Lon = loc.Lon;

                            // The flag is set before throttling and before the call, so an
                            // exception from either still leaves the tuple reporting an attempted
                            // lookup.
                            callAPI = true;
                            // May block for up to MaxWaitingTime while the call history is full.
                            // The wait happens before the request, so the recorded time covers
                            // this lookup.
                            this.RegisterAPICall();


                            // The returned value is used as a plain hour offset in the same units
                            // as TZoneAsUsedInLocation, so it can be compared directly with the
                            // parsed candidates.
                            double foundTimezone = geoWebServices.GetTimeZone(location, false);
                            // Accepts only values strictly between −13 and 15. The table's offsets
                            // run from −12 (Etc/GMT+12) to +14 (Pacific/Kiritimati), so every
                            // table value passes, while −13, 15 and anything beyond are treated as
                            // an invalid answer.
                            if(foundTimezone > -13 && foundTimezone  < 15)
                            {
                                // An answer that matches none of the candidate offsets does not
                                // override the table. The first candidate is kept and success
                                // stays false, so the caller can see the result is unconfirmed.
                                if (!timeZones.Contains(foundTimezone))
                                {
                                    // Example: with Madrid at 1 and Canary at 0 as candidates, a
                                    // service answer of 2 keeps Europe/Madrid at 1, with success
                                    // false.
                                    timezone = Zones.Where(z => z.TZDatabaseName == zonesInCountry.FirstOrDefault()).FirstOrDefault();
                                    // The offset is recomputed for the kept candidate. The
                                    // object's value may have been left from the comparison loop,
                                    // but it is the same number.
                                    CalculateTimeZoneGmtDeviation(timezone, loc);
                                }
                                else
                                {
                                    // Den Namen aus der Liste holen
                                    foreach (string zone in zonesInCountry)
                                    {
                                        // Walks the candidates in list order, looking for the
                                        // first one whose parsed offset equals the service's
                                        // answer.
                                        timezone = Zones.Where(z => z.TZDatabaseName == zone).FirstOrDefault();
                                        // Names missing from the table are skipped here as in the
                                        // comparison loop, so timezone may end up as the last
                                        // found candidate.
                                        if (timezone != null)
                                        {
                                            // Each candidate is parsed again here, so the
                                            // comparison uses the same override rules for Ireland,
                                            // India and the Etc names as before.
                                            CalculateTimeZoneGmtDeviation(timezone, loc);
                                            // This is an exact double comparison. Both sides are
                                            // produced by the same arithmetic for the same text,
                                            // so for example 5.5 matches 5.5.
                                            if (timezone.TZoneAsUsedInLocation == foundTimezone)
                                            {
                                                // Example: Madrid (1) and Canary (0) as candidates
                                                // with a service answer of 0 skips Europe/Madrid and
                                                // stops at Atlantic/Canary, now confirmed with
                                                // success true.
                                                success = true;
                                                // Stopping at the first match leaves timezone
                                                // pointing at the matching candidate, which is then
                                                // returned.
                                                break;
                                            }                                            
                                        }
                                    }
                                    // Runs when the walk found no candidate with the service's
                                    // offset. The last candidate visited gets that offset written
                                    // into it.
                                    if (!success)
                                    {
                                        // Problem nicht die richtige Zone gefunden
                                        // Kein Name in der Liste ist korrekt
                                        timezone.TZoneAsUsedInLocation = foundTimezone;

                                        // The name becomes "?" on the same object held in the
                                        // caller's Zones list. Later lookups by name in that list
                                        // will no longer find this zone.
                                        timezone.TZDatabaseName = "?";
                                    }
                                }                               
                            }
                            else
                            {
                                // Api liefert falschen Wert
                                timezone = Zones.Where(z => z.TZDatabaseName == zonesInCountry.FirstOrDefault()).FirstOrDefault();
                                // A value outside the accepted range is ignored. The first
                                // candidate is used, just as when lookups are disabled.
                                CalculateTimeZoneGmtDeviation(timezone, loc);
                                // success false marks the result as unconfirmed, even though a
                                // lookup was attempted and callAPI is true.
                                success = false;
                            }

                        }
                        catch (Exception)
                        {
                            // Falls die API fehlerhaft ist, shceibe -99 oder TZ 
                            timezone = Zones.Where(z => z.TZDatabaseName == zonesInCountry.FirstOrDefault()).FirstOrDefault();
                            // Any exception from throttling, from building the service object or
                            // from the lookup itself lands here. The first candidate is used, so a
                            // failing service never stops the repair.
                            CalculateTimeZoneGmtDeviation(timezone, loc);
                            // The result matches the out-of-range case: the first candidate's
                            // offset, success false, and callAPI true if the flag was set before
                            // the failure.
                            success = false;
                        }

                    }
                    else
                    {
                        // Falls die API abgeschaltet ist
                        timezone = Zones.Where(z => z.TZDatabaseName == zonesInCountry.FirstOrDefault()).FirstOrDefault();
                        // With lookups disabled, the first candidate is still returned, normally
                        // GeoTimeZone's primary answer.
                        CalculateTimeZoneGmtDeviation(timezone, loc);
                        // success false tells the caller that the candidates disagreed and nothing
                        // confirmed the choice.
                        success = false;
                    }
                }
            }
            // The double in the tuple is the longitude estimate computed at the start. It does not
            // depend on the chosen zone, so callers can compare it with TZoneAsUsedInLocation.
            return (timezone, success, OffsetFromLongitude, callAPI);
        }
        #endregion

        /// <summary>
        /// Calculates the GMT deviation for a given timezone and location.
        /// </summary>
        /// <param name="tz">The timezone for which to calculate the GMT deviation.</param>
        /// <param name="loc">The location used for the calculation.</param>
        /// <returns>True if the calculation is successful, false otherwise.</returns>
        private bool CalculateTimeZoneGmtDeviation(TimeZone tz, Location loc)
        {
            // The method reports false only for the zone named exactly "UTC". All other inputs
            // return true, even when the offset text yields no digits and the stored value is left
            // unchanged.
            bool success = true;

            // Either the table row's country column or the station's three-letter country triggers
            // this override. So any zone checked for a station whose country is IRL gets 0,
            // whatever its row says.
            if (tz.CountryCodes == "IE" || loc.Country == "IRL")
            {
                // The table lists Europe/Dublin with +01:00 as standard time and +00:00 as the
                // daylight column, which would parse as 1. Pinning the value to 0 gives the winter
                // offset instead.
                tz.TZoneAsUsedInLocation = 0;
                // Returns before the UTC check and before the parsing, so success is true for
                // these rows.
                return success;
            }
            // India is matched the same two ways: the row's country code is exactly "IN", or the
            // station's country is IND.
            if (tz.CountryCodes == "IN" || loc.Country == "IND")
            {
                // 5.5 is the value the parser would also produce for Asia/Kolkata's +05:30. The
                // override also applies to any other zone checked for an Indian station.
                tz.TZoneAsUsedInLocation = 5.5;
                // This early return skips the parsing, so the row's offset text is never read for
                // these stations.
                return success;
            }

            // Matches only the exact name "UTC". Etc/UTC, Etc/Zulu and the other aliases are
            // parsed normally and report success.
            if(tz.TZDatabaseName == "UTC")
            {
                // The zone is still parsed to 0 below. Only the flag changes, so the caller
                // receives a usable value marked unconfirmed.
                success = false;
            }

            // Stunden 
            // durch String splitten und den Teil mit + oder - nehmen und dann erst den ! und Zahlenteil
            // Mit 00: Format 060000 MESZ wieder nur 06
            string sStunden = new string(tz.UTCOffsetStandardTime.Split(':').FirstOrDefault().Where(m => Char.IsNumber(m)).Select(m => m).ToArray());
            // Es wird nur gerechnet wenn der string, was gefunden wird
            if (!string.IsNullOrEmpty(sStunden))
            {
                // Hours come from the text before the first colon, with all non-digits removed:
                // "+05:30" gives "05" and 5, and "-03:30" gives "03" and 3. The sign is applied
                // next. If no digits are found, the field keeps whatever value it held, which is
                // −99 on a fresh object.
                tz.TZoneAsUsedInLocation = Convert.ToInt32(sStunden.Replace('+', '0').Replace('-', '0'));

                // Any minus sign anywhere in the offset text makes the hours negative, so "-03:30"
                // becomes −3 before the minutes are added.
                if (tz.UTCOffsetStandardTime.Contains('-') || tz.UTCOffsetStandardTime.Contains('-'))
                {
                    // Negating the absolute hour value gives the west-of-Greenwich sign. A zero
                    // hour part, as in "-00:30", stays 0 here and the minutes step below supplies
                    // the sign.
                    tz.TZoneAsUsedInLocation = -tz.TZoneAsUsedInLocation; // mathematisch immer den Negativen Wert nehmen                
                }
            }

            // OsetMinuten immer die hinteren 2
            // durch String splitten und den Teil mit + oder - nehmen und dann erst den ! und Zahlenteil
            // Mit 00: Format 060000 MESZ wieder nur 06
            string sMinutenoffset = new string(tz.UTCOffsetStandardTime.Split(':').LastOrDefault().Where(m => Char.IsNumber(m)).Select(m => m).ToArray());
            // Es wird nur gerechnet wenn der string, was gefunden wird oder aus 00 besteht
            if (!string.IsNullOrEmpty(sMinutenoffset) && sMinutenoffset != "00")
            {
                // Minutes come from the text after the last colon. Both empty text and "00" are
                // skipped, so whole-hour zones keep their integer value.
                double dMinutenOffset = Convert.ToDouble(sMinutenoffset.Replace('+', '0').Replace('-', '0'));
                // The minutes are converted to a fraction of an hour in two steps. For 30: 30 ×
                // 100 / 60 = 50.
                dMinutenOffset = dMinutenOffset * 100 / 60;
                // Continuing the example, 50 / 100 = 0.5, and 45 minutes gives 75 and then 0.75.
                // The net result is always minutes / 60.
                dMinutenOffset = dMinutenOffset / 100;

                // The same minus-sign test as for the hours decides whether the fraction is added
                // or subtracted, so both parts carry the same sign.
                if (tz.UTCOffsetStandardTime.Contains('-') || tz.UTCOffsetStandardTime.Contains('-'))
                {
                    // For negative offsets the fraction is subtracted: "-03:30" gives −3 − 0.5 =
                    // −3.5, and "-09:30" gives −9.5.
                    tz.TZoneAsUsedInLocation -= dMinutenOffset; // in beide richtungen rechnen für -30 min                
                }
                else
                {
                    // For positive offsets the fraction is added: "+05:45" gives 5.75, "+08:45"
                    // gives 8.75, and "+12:45" gives 12.75.
                    tz.TZoneAsUsedInLocation += dMinutenOffset; // in beide richtungen rechnen für +30 min
                }
            }

            // Es gibt Probleme bei der umkehrung/spiegelung nach TZDatabaseName
            if (tz.TZDatabaseName.Contains("Etc/GMT-"))
            {
                // Etc/GMT-n names are forced positive. The table already lists them with a
                // positive offset, for example Etc/GMT-5 with +05:00, so the parsed 5 stays 5.
                tz.TZoneAsUsedInLocation = Math.Abs(tz.TZoneAsUsedInLocation);
            }
            // The "Etc/GMT+" prefix also matches Etc/GMT+0, whose parsed 0 passes through the
            // check below unchanged.
            if (tz.TZDatabaseName.Contains("Etc/GMT+"))
            {
                // Only a positive value is flipped. A value that is already negative or zero keeps
                // its sign.
                if (tz.TZoneAsUsedInLocation > 0)
                {
                    // Keeps the west-of-Greenwich sign that the table shows: Etc/GMT+5 with -05:00
                    // is parsed to −5 and stays −5.
                    tz.TZoneAsUsedInLocation = -tz.TZoneAsUsedInLocation;
                }
            }

            // On the single-candidate path this value is passed on as the result's success flag.
            // The disagreement path ignores it and uses only the offset written into the object.
            return success;
        }


        /// <summary>
        /// The list of countries, needed for timezone calculation and identification
        /// </summary>
        public List<Country> Countries;

        /// <summary>
        /// The IANA time zone table: three header lines, then one zone per line
        /// </summary>
        public string Timezonestring =
            "Country code(s);TZ database name;Area(s) covered;Type;UTC offset;;Time zone;;Source;Notes;\n" +
            ";;;;±hh:mm;;abbreviation;;file;;\n" +
            ";;;;STD;DST;STD;DST;;;\n" +
            "CI,\u2009BF,\u2009GH,\u2009GM,\u2009GN,\u2009IS,\u2009ML,\u2009MR,\u2009SH,\u2009SL,\u2009SN,\u2009TG;Africa/Abidjan;;Canonical;+00:00;+00:00;GMT;;africa;;\n" +
            "GH;Africa/Accra;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "ET;Africa/Addis_Ababa;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "DZ;Africa/Algiers;;Canonical;+01:00;+01:00;CET;;africa;;\n" +
            "ER;Africa/Asmara;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "ER;Africa/Asmera;;Link;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "ML;Africa/Bamako;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "CF;Africa/Bangui;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "GM;Africa/Banjul;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "GW;Africa/Bissau;;Canonical;+00:00;+00:00;GMT;;africa;;\n" +
            "MW;Africa/Blantyre;;Link†;+02:00;+02:00;CAT;;backward;Link to Africa/Maputo;\n" +
            "CG;Africa/Brazzaville;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "BI;Africa/Bujumbura;;Link†;+02:00;+02:00;CAT;;backward;Link to Africa/Maputo;\n" +
            "EG;Africa/Cairo;;Canonical;+02:00;+02:00;EET;;africa;;\n" +
            "MA;Africa/Casablanca;;Canonical;+01:00;+00:00;1;0;africa;;\n" +
            "ES;Africa/Ceuta;Ceuta, Melilla;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "GN;Africa/Conakry;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "SN;Africa/Dakar;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "TZ;Africa/Dar_es_Salaam;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "DJ;Africa/Djibouti;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "CM;Africa/Douala;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "EH;Africa/El_Aaiun;;Canonical;+01:00;+00:00;1;0;africa;;\n" +
            "SL;Africa/Freetown;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "BW;Africa/Gaborone;;Link†;+02:00;+02:00;CAT;;backward;Link to Africa/Maputo;\n" +
            "ZW;Africa/Harare;;Link†;+02:00;+02:00;CAT;;backward;Link to Africa/Maputo;\n" +
            "ZA,\u2009LS,\u2009SZ;Africa/Johannesburg;;Canonical;+02:00;+02:00;SAST;;africa;;\n" +
            "SS;Africa/Juba;;Canonical;+02:00;+02:00;CAT;;africa;;\n" +
            "UG;Africa/Kampala;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "SD;Africa/Khartoum;;Canonical;+02:00;+02:00;CAT;;africa;;\n" +
            "RW;Africa/Kigali;;Link†;+02:00;+02:00;CAT;;backward;Link to Africa/Maputo;\n" +
            "CD;Africa/Kinshasa;Dem. Rep. of Congo (west);Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "NG,\u2009AO,\u2009BJ,\u2009CD,\u2009CF,\u2009CG,\u2009CM,\u2009GA,\u2009GQ,\u2009NE;Africa/Lagos;West Africa Time;Canonical;+01:00;+01:00;WAT;;africa;;\n" +
            "GA;Africa/Libreville;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "TG;Africa/Lome;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "AO;Africa/Luanda;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "CD;Africa/Lubumbashi;Dem. Rep. of Congo (east);Link†;+02:00;+02:00;CAT;;backward;Link to Africa/Maputo;\n" +
            "ZM;Africa/Lusaka;;Link†;+02:00;+02:00;CAT;;backward;Link to Africa/Maputo;\n" +
            "GQ;Africa/Malabo;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "MZ,\u2009BI,\u2009BW,\u2009CD,\u2009MW,\u2009RW,\u2009ZM,\u2009ZW;Africa/Maputo;Central Africa Time;Canonical;+02:00;+02:00;CAT;;africa;;\n" +
            "LS;Africa/Maseru;;Link†;+02:00;+02:00;SAST;;backward;Link to Africa/Johannesburg;\n" +
            "SZ;Africa/Mbabane;;Link†;+02:00;+02:00;SAST;;backward;Link to Africa/Johannesburg;\n" +
            "SO;Africa/Mogadishu;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "LR;Africa/Monrovia;;Canonical;+00:00;+00:00;GMT;;africa;;\n" +
            "KE,\u2009DJ,\u2009ER,\u2009ET,\u2009KM,\u2009MG,\u2009SO,\u2009TZ,\u2009UG,\u2009YT;Africa/Nairobi;;Canonical;+03:00;+03:00;EAT;;africa;;\n" +
            "TD;Africa/Ndjamena;;Canonical;+01:00;+01:00;WAT;;africa;;\n" +
            "NE;Africa/Niamey;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "MR;Africa/Nouakchott;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "BF;Africa/Ouagadougou;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "BJ;Africa/Porto-Novo;;Link†;+01:00;+01:00;WAT;;backward;Link to Africa/Lagos;\n" +
            "ST;Africa/Sao_Tome;;Canonical;+00:00;+00:00;GMT;;africa;;\n" +
            "ML;Africa/Timbuktu;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "LY;Africa/Tripoli;;Canonical;+02:00;+02:00;EET;;africa;;\n" +
            "TN;Africa/Tunis;;Canonical;+01:00;+01:00;CET;;africa;;\n" +
            "NA;Africa/Windhoek;;Canonical;+02:00;+02:00;CAT;;africa;;\n" +
            "US;America/Adak;Aleutian Islands;Canonical;-10:00;-09:00;HST;HDT;northamerica;;\n" +
            "US;America/Anchorage;Alaska (most areas);Canonical;-09:00;-08:00;AKST;AKDT;northamerica;;\n" +
            "AI;America/Anguilla;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "AG;America/Antigua;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "BR;America/Araguaina;Tocantins;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Buenos_Aires;Buenos Aires (BA, CF);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Catamarca;Catamarca (CT) Chubut (CH);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/ComodRivadavia;;Link†;-03:00;-03:00;-3;;backward;Link to America/Argentina/Catamarca;\n" +
            "AR;America/Argentina/Cordoba;Argentina (most areas: CB, CC, CN, ER, FM, MN, SE, SF);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Jujuy;Jujuy (JY);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/La_Rioja;La Rioja (LR);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Mendoza;Mendoza (MZ);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Rio_Gallegos;Santa Cruz (SC);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Salta;Salta (SA, LP, NQ, RN);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/San_Juan;San Juan (SJ);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/San_Luis;San Luis (SL);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Tucuman;Tucumán (TM);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AR;America/Argentina/Ushuaia;Tierra del Fuego (TF);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AW;America/Aruba;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "PY;America/Asuncion;;Canonical;-04:00;-03:00;-4;-3;southamerica;;\n" +
            "CA;America/Atikokan;EST - ON (Atikokan) NU (Coral H);Link†;-05:00;-05:00;EST;;backward;Link to America/Panama;\n" +
            "US;America/Atka;;Link;-10:00;-09:00;HST;HDT;backward;Link to America/Adak;\n" +
            "BR;America/Bahia;Bahia;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "MX;America/Bahia_Banderas;Bahía de Banderas;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "BB;America/Barbados;;Canonical;-04:00;-04:00;AST;;northamerica;;\n" +
            "BR;America/Belem;Pará (east) Amapá;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "BZ;America/Belize;;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "CA;America/Blanc-Sablon;AST - QC (Lower North Shore);Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "BR;America/Boa_Vista;Roraima;Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "CO;America/Bogota;;Canonical;-05:00;-05:00;-5;;southamerica;;\n" +
            "US;America/Boise;Mountain - ID (south) OR (east);Canonical;-07:00;-06:00;MST;MDT;northamerica;;\n" +
            "AR;America/Buenos_Aires;;Link;-03:00;-03:00;-3;;backward;Link to America/Argentina/Buenos_Aires;\n" +
            "CA;America/Cambridge_Bay;Mountain - NU (west);Canonical;-07:00;-06:00;MST;MDT;northamerica;;\n" +
            "BR;America/Campo_Grande;Mato Grosso do Sul;Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "MX;America/Cancun;Quintana Roo;Canonical;-05:00;-05:00;EST;;northamerica;;\n" +
            "VE;America/Caracas;;Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "AR;America/Catamarca;;Link;-03:00;-03:00;-3;;backward;Link to America/Argentina/Catamarca;\n" +
            "GF;America/Cayenne;;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "KY;America/Cayman;;Link†;-05:00;-05:00;EST;;backward;Link to America/Panama;\n" +
            "US;America/Chicago;Central (most areas);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "MX;America/Chihuahua;Chihuahua (most areas);Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "MX;America/Ciudad_Juarez;Chihuahua (US border - west);Canonical;-07:00;-06:00;MST;MDT;northamerica;;\n" +
            "CA;America/Coral_Harbour;;Link†;-05:00;-05:00;EST;;backward;Link to America/Panama;\n" +
            "AR;America/Cordoba;;Link;-03:00;-03:00;-3;;backward;Link to America/Argentina/Cordoba;\n" +
            "CR;America/Costa_Rica;;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "CA;America/Creston;MST - BC (Creston);Link†;-07:00;-07:00;MST;;backward;Link to America/Phoenix;\n" +
            "BR;America/Cuiaba;Mato Grosso;Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "CW;America/Curacao;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "GL;America/Danmarkshavn;National Park (east coast);Canonical;+00:00;+00:00;GMT;;europe;;\n" +
            "CA;America/Dawson;MST - Yukon (west);Canonical;-07:00;-07:00;MST;;northamerica;;\n" +
            "CA;America/Dawson_Creek;MST - BC (Dawson Cr, Ft St John);Canonical;-07:00;-07:00;MST;;northamerica;;\n" +
            "US;America/Denver;Mountain (most areas);Canonical;-07:00;-06:00;MST;MDT;northamerica;;\n" +
            "US;America/Detroit;Eastern - MI (most areas);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "DM;America/Dominica;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "CA;America/Edmonton;Mountain - AB, BC (E), SK (W);Canonical;-07:00;-06:00;MST;MDT;northamerica;;\n" +
            "BR;America/Eirunepe;Amazonas (west);Canonical;-05:00;-05:00;-5;;southamerica;;\n" +
            "SV;America/El_Salvador;;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "MX;America/Ensenada;;Link†;-08:00;-07:00;PST;PDT;backward;Link to America/Tijuana;\n" +
            "CA;America/Fort_Nelson;MST - BC (Ft Nelson);Canonical;-07:00;-07:00;MST;;northamerica;;\n" +
            "US;America/Fort_Wayne;;Link;-05:00;-04:00;EST;EDT;backward;Link to America/Indiana/Indianapolis;\n" +
            "BR;America/Fortaleza;Brazil (northeast: MA, PI, CE, RN, PB);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "CA;America/Glace_Bay;Atlantic - NS (Cape Breton);Canonical;-04:00;-03:00;AST;ADT;northamerica;;\n" +
            "GL;America/Godthab;;Link;-03:00;-03:00;-3;;backward;Link to America/Nuuk;\n" +
            "CA;America/Goose_Bay;Atlantic - Labrador (most areas);Canonical;-04:00;-03:00;AST;ADT;northamerica;;\n" +
            "TC;America/Grand_Turk;;Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "GD;America/Grenada;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "GP;America/Guadeloupe;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "GT;America/Guatemala;;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "EC;America/Guayaquil;Ecuador (mainland);Canonical;-05:00;-05:00;-5;;southamerica;;\n" +
            "GY;America/Guyana;;Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "CA;America/Halifax;Atlantic - NS (most areas) PE;Canonical;-04:00;-03:00;AST;ADT;northamerica;;\n" +
            "CU;America/Havana;;Canonical;-05:00;-04:00;CST;CDT;northamerica;;\n" +
            "MX;America/Hermosillo;Sonora;Canonical;-07:00;-07:00;MST;;northamerica;;\n" +
            "US;America/Indiana/Indianapolis;Eastern - IN (most areas);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Indiana/Knox;Central - IN (Starke);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "US;America/Indiana/Marengo;Eastern - IN (Crawford);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Indiana/Petersburg;Eastern - IN (Pike);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Indiana/Tell_City;Central - IN (Perry);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "US;America/Indiana/Vevay;Eastern - IN (Switzerland);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Indiana/Vincennes;Eastern - IN (Da, Du, K, Mn);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Indiana/Winamac;Eastern - IN (Pulaski);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Indianapolis;;Link;-05:00;-04:00;EST;EDT;backward;Link to America/Indiana/Indianapolis;\n" +
            "CA;America/Inuvik;Mountain - NT (west);Canonical;-07:00;-06:00;MST;MDT;northamerica;;\n" +
            "CA;America/Iqaluit;Eastern - NU (most areas);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "JM;America/Jamaica;;Canonical;-05:00;-05:00;EST;;northamerica;;\n" +
            "AR;America/Jujuy;;Link;-03:00;-03:00;-3;;backward;Link to America/Argentina/Jujuy;\n" +
            "US;America/Juneau;Alaska - Juneau area;Canonical;-09:00;-08:00;AKST;AKDT;northamerica;;\n" +
            "US;America/Kentucky/Louisville;Eastern - KY (Louisville area);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Kentucky/Monticello;Eastern - KY (Wayne);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "US;America/Knox_IN;;Link;-06:00;-05:00;CST;CDT;backward;Link to America/Indiana/Knox;\n" +
            "BQ;America/Kralendijk;;Link;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "BO;America/La_Paz;;Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "PE;America/Lima;;Canonical;-05:00;-05:00;-5;;southamerica;;\n" +
            "US;America/Los_Angeles;Pacific;Canonical;-08:00;-07:00;PST;PDT;northamerica;;\n" +
            "US;America/Louisville;;Link;-05:00;-04:00;EST;EDT;backward;Link to America/Kentucky/Louisville;\n" +
            "SX;America/Lower_Princes;;Link;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "BR;America/Maceio;Alagoas, Sergipe;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "NI;America/Managua;;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "BR;America/Manaus;Amazonas (east);Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "MF;America/Marigot;;Link;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "MQ;America/Martinique;;Canonical;-04:00;-04:00;AST;;northamerica;;\n" +
            "MX;America/Matamoros;Coahuila, Nuevo León, Tamaulipas (US border);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "MX;America/Mazatlan;Baja California Sur, Nayarit (most areas), Sinaloa;Canonical;-07:00;-07:00;MST;;northamerica;;\n" +
            "AR;America/Mendoza;;Link;-03:00;-03:00;-3;;backward;Link to America/Argentina/Mendoza;\n" +
            "US;America/Menominee;Central - MI (Wisconsin border);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "MX;America/Merida;Campeche, Yucatán;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "US;America/Metlakatla;Alaska - Annette Island;Canonical;-09:00;-08:00;AKST;AKDT;northamerica;;\n" +
            "MX;America/Mexico_City;Central Mexico;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "PM;America/Miquelon;;Canonical;-03:00;-02:00;-3;-2;northamerica;;\n" +
            "CA;America/Moncton;Atlantic - New Brunswick;Canonical;-04:00;-03:00;AST;ADT;northamerica;;\n" +
            "MX;America/Monterrey;Durango, Coahuila, Nuevo León, Tamaulipas (most areas);Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "UY;America/Montevideo;;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "CA;America/Montreal;;Link†;-05:00;-04:00;EST;EDT;backward;Link to America/Toronto;\n" +
            "MS;America/Montserrat;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "BS;America/Nassau;;Link†;-05:00;-04:00;EST;EDT;backward;Link to America/Toronto;\n" +
            "US;America/New_York;Eastern (most areas);Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "CA;America/Nipigon;;Link†;-05:00;-04:00;EST;EDT;backward;Link to America/Toronto;\n" +
            "US;America/Nome;Alaska (west);Canonical;-09:00;-08:00;AKST;AKDT;northamerica;;\n" +
            "BR;America/Noronha;Atlantic islands;Canonical;-02:00;-02:00;-2;;southamerica;;\n" +
            "US;America/North_Dakota/Beulah;Central - ND (Mercer);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "US;America/North_Dakota/Center;Central - ND (Oliver);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "US;America/North_Dakota/New_Salem;Central - ND (Morton rural);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "GL;America/Nuuk;Greenland (most areas);Canonical;-03:00;-03:00;-3;;europe;;\n" +
            "MX;America/Ojinaga;Chihuahua (US border - east);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "PA,\u2009CA,\u2009KY;America/Panama;EST - Panama, Cayman, ON (Atikokan), NU (Coral H);Canonical;-05:00;-05:00;EST;;northamerica;;\n" +
            "CA;America/Pangnirtung;;Link†;-05:00;-04:00;EST;EDT;backward;Link to America/Iqaluit;\n" +
            "SR;America/Paramaribo;;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "US,\u2009CA;America/Phoenix;MST - Arizona (except Navajo), Creston BC;Canonical;-07:00;-07:00;MST;;northamerica;;\n" +
            "HT;America/Port-au-Prince;;Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "TT;America/Port_of_Spain;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "BR;America/Porto_Acre;;Link;-05:00;-05:00;-5;;backward;Link to America/Rio_Branco;\n" +
            "BR;America/Porto_Velho;Rondônia;Canonical;-04:00;-04:00;-4;;southamerica;;\n" +
            "PR,\u2009AG,\u2009CA,\u2009AI,\u2009AW,\u2009BL,\u2009BQ,\u2009CW,\u2009DM,\u2009GD,\u2009GP,\u2009KN,\u2009LC,\u2009MF,\u2009MS,\u2009SX,\u2009TT,\u2009VC,\u2009VG,\u2009VI;America/Puerto_Rico;AST;Canonical;-04:00;-04:00;AST;;northamerica;;\n" +
            "CL;America/Punta_Arenas;Region of Magallanes;Canonical;-03:00;-03:00;-3;;southamerica;Magallanes Region;\n" +
            "CA;America/Rainy_River;;Link†;-06:00;-05:00;CST;CDT;backward;Link to America/Winnipeg;\n" +
            "CA;America/Rankin_Inlet;Central - NU (central);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "BR;America/Recife;Pernambuco;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "CA;America/Regina;CST - SK (most areas);Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "CA;America/Resolute;Central - NU (Resolute);Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "BR;America/Rio_Branco;Acre;Canonical;-05:00;-05:00;-5;;southamerica;;\n" +
            "AR;America/Rosario;;Link†;-03:00;-03:00;-3;;backward;Link to America/Argentina/Cordoba;\n" +
            "MX;America/Santa_Isabel;;Link;-08:00;-07:00;PST;PDT;backward;Link to America/Tijuana;\n" +
            "BR;America/Santarem;Pará (west);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "CL;America/Santiago;Chile (most areas);Canonical;-04:00;-03:00;-4;-3;southamerica;;\n" +
            "DO;America/Santo_Domingo;;Canonical;-04:00;-04:00;AST;;northamerica;;\n" +
            "BR;America/Sao_Paulo;Brazil (southeast: GO, DF, MG, ES, RJ, SP, PR, SC, RS);Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "GL;America/Scoresbysund;Scoresbysund/Ittoqqortoormiit;Canonical;-01:00;+00:00;-1;0;europe;;\n" +
            "US;America/Shiprock;;Link;-07:00;-06:00;MST;MDT;backward;Link to America/Denver;\n" +
            "US;America/Sitka;Alaska - Sitka area;Canonical;-09:00;-08:00;AKST;AKDT;northamerica;;\n" +
            "BL;America/St_Barthelemy;;Link;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "CA;America/St_Johns;Newfoundland, Labrador (southeast);Canonical;-03:30;-02:30;NST;NDT;northamerica;;\n" +
            "KN;America/St_Kitts;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "LC;America/St_Lucia;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "VI;America/St_Thomas;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "VC;America/St_Vincent;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "CA;America/Swift_Current;CST - SK (midwest);Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "HN;America/Tegucigalpa;;Canonical;-06:00;-06:00;CST;;northamerica;;\n" +
            "GL;America/Thule;Thule/Pituffik;Canonical;-04:00;-03:00;AST;ADT;europe;;\n" +
            "CA;America/Thunder_Bay;;Link†;-05:00;-04:00;EST;EDT;backward;Link to America/Toronto;\n" +
            "MX;America/Tijuana;Baja California;Canonical;-08:00;-07:00;PST;PDT;northamerica;;\n" +
            "CA,\u2009BS;America/Toronto;Eastern - ON, QC (most areas), Bahamas;Canonical;-05:00;-04:00;EST;EDT;northamerica;;\n" +
            "VG;America/Tortola;;Link†;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "CA;America/Vancouver;Pacific - BC (most areas);Canonical;-08:00;-07:00;PST;PDT;northamerica;;\n" +
            "VI;America/Virgin;;Link;-04:00;-04:00;AST;;backward;Link to America/Puerto_Rico;\n" +
            "CA;America/Whitehorse;MST - Yukon (east);Canonical;-07:00;-07:00;MST;;northamerica;;\n" +
            "CA;America/Winnipeg;Central - ON (west), Manitoba;Canonical;-06:00;-05:00;CST;CDT;northamerica;;\n" +
            "US;America/Yakutat;Alaska - Yakutat;Canonical;-09:00;-08:00;AKST;AKDT;northamerica;;\n" +
            "CA;America/Yellowknife;Mountain - NT (central);Canonical;-07:00;-06:00;MST;MDT;northamerica;;\n" +
            "AQ;Antarctica/Casey;Casey;Canonical;+11:00;+11:00;11;;antarctica;;\n" +
            "AQ;Antarctica/Davis;Davis;Canonical;+07:00;+07:00;7;;antarctica;;\n" +
            "AQ;Antarctica/DumontDUrville;Dumont-d'Urville;Link†;+10:00;+10:00;10;;backward;Link to Pacific/Port_Moresby;\n" +
            "AU;Antarctica/Macquarie;Macquarie Island;Canonical;+10:00;+11:00;AEST;AEDT;australasia;;\n" +
            "AQ;Antarctica/Mawson;Mawson;Canonical;+05:00;+05:00;5;;antarctica;;\n" +
            "AQ;Antarctica/McMurdo;New Zealand time - McMurdo, South Pole;Link†;+12:00;+13:00;NZST;NZDT;backward;Link to Pacific/Auckland;\n" +
            "AQ;Antarctica/Palmer;Palmer;Canonical;-03:00;-03:00;-3;;southamerica;Chilean Antarctica Region;\n" +
            "AQ;Antarctica/Rothera;Rothera;Canonical;-03:00;-03:00;-3;;antarctica;;\n" +
            "AQ;Antarctica/South_Pole;;Link;+12:00;+13:00;NZST;NZDT;backward;Link to Pacific/Auckland;\n" +
            "AQ;Antarctica/Syowa;Syowa;Link†;+03:00;+03:00;3;;backward;Link to Asia/Riyadh;\n" +
            "AQ;Antarctica/Troll;Troll;Canonical;+00:00;+02:00;0;2;antarctica;Previously used +01:00 for a brief period between standard and daylight time.[2];\n" +
            "AQ;Antarctica/Vostok;Vostok;Link†;+06:00;+06:00;6;;backward;Link to Asia/Urumqi;\n" +
            "SJ;Arctic/Longyearbyen;;Link;+01:00;+02:00;CET;CEST;backward;Link to Europe/Berlin;\n" +
            "YE;Asia/Aden;;Link†;+03:00;+03:00;3;;backward;Link to Asia/Riyadh;\n" +
            "KZ;Asia/Almaty;Kazakhstan (most areas);Canonical;+06:00;+06:00;6;;asia;;\n" +
            "JO;Asia/Amman;;Canonical;+03:00;+03:00;3;;asia;;\n" +
            "RU;Asia/Anadyr;MSK+09 - Bering Sea;Canonical;+12:00;+12:00;12;;europe;;\n" +
            "KZ;Asia/Aqtau;Mangghystaū/Mankistau;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "KZ;Asia/Aqtobe;Aqtöbe/Aktobe;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "TM;Asia/Ashgabat;;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "TM;Asia/Ashkhabad;;Link;+05:00;+05:00;5;;backward;Link to Asia/Ashgabat;\n" +
            "KZ;Asia/Atyrau;Atyraū/Atirau/Gur'yev;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "IQ;Asia/Baghdad;;Canonical;+03:00;+03:00;3;;asia;;\n" +
            "BH;Asia/Bahrain;;Link†;+03:00;+03:00;3;;backward;Link to Asia/Qatar;\n" +
            "AZ;Asia/Baku;;Canonical;+04:00;+04:00;4;;asia;;\n" +
            "TH,\u2009CX,\u2009KH,\u2009LA,\u2009VN;Asia/Bangkok;Indochina (most areas);Canonical;+07:00;+07:00;7;;asia;;\n" +
            "RU;Asia/Barnaul;MSK+04 - Altai;Canonical;+07:00;+07:00;7;;europe;;\n" +
            "LB;Asia/Beirut;;Canonical;+02:00;+03:00;EET;EEST;asia;;\n" +
            "KG;Asia/Bishkek;;Canonical;+06:00;+06:00;6;;asia;;\n" +
            "BN;Asia/Brunei;;Link†;+08:00;+08:00;8;;backward;Link to Asia/Kuching;\n" +
            "IN;Asia/Calcutta;;Link;+05:30;+05:30;IST;;backward;Link to Asia/Kolkata;\n" +
            "RU;Asia/Chita;MSK+06 - Zabaykalsky;Canonical;+09:00;+09:00;9;;europe;;\n" +
            "MN;Asia/Choibalsan;Dornod, Sükhbaatar;Canonical;+08:00;+08:00;8;;asia;;\n" +
            "CN;Asia/Chongqing;;Link†;+08:00;+08:00;CST;;backward;Link to Asia/Shanghai;\n" +
            "CN;Asia/Chungking;;Link;+08:00;+08:00;CST;;backward;Link to Asia/Shanghai;\n" +
            "LK;Asia/Colombo;;Canonical;+05:30;+05:30;530;;asia;;\n" +
            "BD;Asia/Dacca;;Link;+06:00;+06:00;6;;backward;Link to Asia/Dhaka;\n" +
            "SY;Asia/Damascus;;Canonical;+03:00;+03:00;3;;asia;;\n" +
            "BD;Asia/Dhaka;;Canonical;+06:00;+06:00;6;;asia;;\n" +
            "TL;Asia/Dili;;Canonical;+09:00;+09:00;9;;asia;;\n" +
            "AE,\u2009OM,\u2009RE,\u2009SC,\u2009TF;Asia/Dubai;UAE, Oman, Réunion, Seychelles, Crozet, Scattered Is;Canonical;+04:00;+04:00;4;;asia;;\n" +
            "TJ;Asia/Dushanbe;;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "CY;Asia/Famagusta;Northern Cyprus;Canonical;+02:00;+03:00;EET;EEST;asia;;\n" +
            "PS;Asia/Gaza;Gaza Strip;Canonical;+02:00;+03:00;EET;EEST;asia;;\n" +
            "CN;Asia/Harbin;;Link†;+08:00;+08:00;CST;;backward;Link to Asia/Shanghai;\n" +
            "PS;Asia/Hebron;West Bank;Canonical;+02:00;+03:00;EET;EEST;asia;;\n" +
            "VN;Asia/Ho_Chi_Minh;Vietnam (south);Canonical;+07:00;+07:00;7;;asia;;\n" +
            "HK;Asia/Hong_Kong;;Canonical;+08:00;+08:00;HKT;;asia;;\n" +
            "MN;Asia/Hovd;Bayan-Ölgii, Govi-Altai, Hovd, Uvs, Zavkhan;Canonical;+07:00;+07:00;7;;asia;;\n" +
            "RU;Asia/Irkutsk;MSK+05 - Irkutsk, Buryatia;Canonical;+08:00;+08:00;8;;europe;;\n" +
            "TR;Asia/Istanbul;;Link;+03:00;+03:00;3;;backward;Link to Europe/Istanbul;\n" +
            "ID;Asia/Jakarta;Java, Sumatra;Canonical;+07:00;+07:00;WIB;;asia;;\n" +
            "ID;Asia/Jayapura;New Guinea (West Papua / Irian Jaya), Malukus/Moluccas;Canonical;+09:00;+09:00;WIT;;asia;;\n" +
            "IL;Asia/Jerusalem;;Canonical;+02:00;+03:00;IST;IDT;asia;;\n" +
            "AF;Asia/Kabul;;Canonical;+04:30;+04:30;430;;asia;;\n" +
            "RU;Asia/Kamchatka;MSK+09 - Kamchatka;Canonical;+12:00;+12:00;12;;europe;;\n" +
            "PK;Asia/Karachi;;Canonical;+05:00;+05:00;PKT;;asia;;\n" +
            "CN;Asia/Kashgar;;Link†;+06:00;+06:00;6;;backward;Link to Asia/Urumqi[note 1];\n" +
            "NP;Asia/Kathmandu;;Canonical;+05:45;+05:45;545;;asia;;\n" +
            "NP;Asia/Katmandu;;Link;+05:45;+05:45;545;;backward;Link to Asia/Kathmandu;\n" +
            "RU;Asia/Khandyga;MSK+06 - Tomponsky, Ust-Maysky;Canonical;+09:00;+09:00;9;;europe;;\n" +
            "IN;Asia/Kolkata;;Canonical;+05:30;+05:30;IST;;asia;Note: Different zones in history, see Time in India.;\n" +
            "RU;Asia/Krasnoyarsk;MSK+04 - Krasnoyarsk area;Canonical;+07:00;+07:00;7;;europe;;\n" +
            "MY;Asia/Kuala_Lumpur;Malaysia (peninsula);Link†;+08:00;+08:00;8;;backward;Link to Asia/Singapore;\n" +
            "MY,\u2009BN;Asia/Kuching;Sabah, Sarawak, Brunei;Canonical;+08:00;+08:00;8;;asia;;\n" +
            "KW;Asia/Kuwait;;Link†;+03:00;+03:00;3;;backward;Link to Asia/Riyadh;\n" +
            "MO;Asia/Macao;;Link;+08:00;+08:00;CST;;backward;Link to Asia/Macau;\n" +
            "MO;Asia/Macau;;Canonical;+08:00;+08:00;CST;;asia;;\n" +
            "RU;Asia/Magadan;MSK+08 - Magadan;Canonical;+11:00;+11:00;11;;europe;;\n" +
            "ID;Asia/Makassar;Borneo (east, south), Sulawesi/Celebes, Bali, Nusa Tengarra, Timor (west);Canonical;+08:00;+08:00;WITA;;asia;;\n" +
            "PH;Asia/Manila;;Canonical;+08:00;+08:00;PST;;asia;;\n" +
            "OM;Asia/Muscat;;Link†;+04:00;+04:00;4;;backward;Link to Asia/Dubai;\n" +
            "CY;Asia/Nicosia;Cyprus (most areas);Canonical;+02:00;+03:00;EET;EEST;asia;;\n" +
            "RU;Asia/Novokuznetsk;MSK+04 - Kemerovo;Canonical;+07:00;+07:00;7;;europe;;\n" +
            "RU;Asia/Novosibirsk;MSK+04 - Novosibirsk;Canonical;+07:00;+07:00;7;;europe;;\n" +
            "RU;Asia/Omsk;MSK+03 - Omsk;Canonical;+06:00;+06:00;6;;europe;;\n" +
            "KZ;Asia/Oral;West Kazakhstan;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "KH;Asia/Phnom_Penh;;Link†;+07:00;+07:00;7;;backward;Link to Asia/Bangkok;\n" +
            "ID;Asia/Pontianak;Borneo (west, central);Canonical;+07:00;+07:00;WIB;;asia;;\n" +
            "KP;Asia/Pyongyang;;Canonical;+09:00;+09:00;KST;;asia;;\n" +
            "QA,\u2009BH;Asia/Qatar;;Canonical;+03:00;+03:00;3;;asia;;\n" +
            "KZ;Asia/Qostanay;Qostanay/Kostanay/Kustanay;Canonical;+06:00;+06:00;6;;asia;;\n" +
            "KZ;Asia/Qyzylorda;Qyzylorda/Kyzylorda/Kzyl-Orda;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "MM;Asia/Rangoon;;Link;+06:30;+06:30;630;;backward;Link to Asia/Yangon;\n" +
            "SA,\u2009AQ,\u2009KW,\u2009YE;Asia/Riyadh;Arabia, Syowa;Canonical;+03:00;+03:00;3;;asia;;\n" +
            "VN;Asia/Saigon;;Link;+07:00;+07:00;7;;backward;Link to Asia/Ho_Chi_Minh;\n" +
            "RU;Asia/Sakhalin;MSK+08 - Sakhalin Island;Canonical;+11:00;+11:00;11;;europe;;\n" +
            "UZ;Asia/Samarkand;Uzbekistan (west);Canonical;+05:00;+05:00;5;;asia;;\n" +
            "KR;Asia/Seoul;;Canonical;+09:00;+09:00;KST;;asia;;\n" +
            "CN;Asia/Shanghai;Beijing Time;Canonical;+08:00;+08:00;CST;;asia;;\n" +
            "SG,\u2009MY;Asia/Singapore;Singapore, peninsular Malaysia;Canonical;+08:00;+08:00;8;;asia;;\n" +
            "RU;Asia/Srednekolymsk;MSK+08 - Sakha (E) North Kuril Is;Canonical;+11:00;+11:00;11;;europe;;\n" +
            "TW;Asia/Taipei;;Canonical;+08:00;+08:00;CST;;asia;;\n" +
            "UZ;Asia/Tashkent;Uzbekistan (east);Canonical;+05:00;+05:00;5;;asia;;\n" +
            "GE;Asia/Tbilisi;;Canonical;+04:00;+04:00;4;;asia;;\n" +
            "IR;Asia/Tehran;;Canonical;+03:30;+03:30;330;;asia;;\n" +
            "IL;Asia/Tel_Aviv;;Link†;+02:00;+03:00;IST;IDT;backward;Link to Asia/Jerusalem;\n" +
            "BT;Asia/Thimbu;;Link;+06:00;+06:00;6;;backward;Link to Asia/Thimphu;\n" +
            "BT;Asia/Thimphu;;Canonical;+06:00;+06:00;6;;asia;;\n" +
            "JP;Asia/Tokyo;;Canonical;+09:00;+09:00;JST;;asia;;\n" +
            "RU;Asia/Tomsk;MSK+04 - Tomsk;Canonical;+07:00;+07:00;7;;europe;;\n" +
            "ID;Asia/Ujung_Pandang;;Link;+08:00;+08:00;WITA;;backward;Link to Asia/Makassar;\n" +
            "MN;Asia/Ulaanbaatar;Mongolia (most areas);Canonical;+08:00;+08:00;8;;asia;;\n" +
            "MN;Asia/Ulan_Bator;;Link;+08:00;+08:00;8;;backward;Link to Asia/Ulaanbaatar;\n" +
            "CN,\u2009AQ;Asia/Urumqi;Xinjiang Time, Vostok;Canonical;+06:00;+06:00;6;;asia;The Asia/Urumqi entry in the tz database reflected the use of Xinjiang Time by part of the local population. Consider using Asia/Shanghai for Beijing Time if that is preferred.;\n" +
            "RU;Asia/Ust-Nera;MSK+07 - Oymyakonsky;Canonical;+10:00;+10:00;10;;europe;;\n" +
            "LA;Asia/Vientiane;;Link†;+07:00;+07:00;7;;backward;Link to Asia/Bangkok;\n" +
            "RU;Asia/Vladivostok;MSK+07 - Amur River;Canonical;+10:00;+10:00;10;;europe;;\n" +
            "RU;Asia/Yakutsk;MSK+06 - Lena River;Canonical;+09:00;+09:00;9;;europe;;\n" +
            "MM,\u2009CC;Asia/Yangon;;Canonical;+06:30;+06:30;630;;asia;;\n" +
            "RU;Asia/Yekaterinburg;MSK+02 - Urals;Canonical;+05:00;+05:00;5;;europe;;\n" +
            "AM;Asia/Yerevan;;Canonical;+04:00;+04:00;4;;asia;;\n" +
            "PT;Atlantic/Azores;Azores;Canonical;-01:00;+00:00;-1;0;europe;;\n" +
            "BM;Atlantic/Bermuda;;Canonical;-04:00;-03:00;AST;ADT;northamerica;;\n" +
            "ES;Atlantic/Canary;Canary Islands;Canonical;+00:00;+01:00;WET;WEST;europe;;\n" +
            "CV;Atlantic/Cape_Verde;;Canonical;-01:00;-01:00;-1;;africa;;\n" +
            "FO;Atlantic/Faeroe;;Link;+00:00;+01:00;WET;WEST;backward;Link to Atlantic/Faroe;\n" +
            "FO;Atlantic/Faroe;;Canonical;+00:00;+01:00;WET;WEST;europe;;\n" +
            "SJ;Atlantic/Jan_Mayen;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Berlin;\n" +
            "PT;Atlantic/Madeira;Madeira Islands;Canonical;+00:00;+01:00;WET;WEST;europe;;\n" +
            "IS;Atlantic/Reykjavik;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "GS;Atlantic/South_Georgia;;Canonical;-02:00;-02:00;-2;;southamerica;;\n" +
            "SH;Atlantic/St_Helena;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "FK;Atlantic/Stanley;;Canonical;-03:00;-03:00;-3;;southamerica;;\n" +
            "AU;Australia/ACT;;Link;+10:00;+11:00;AEST;AEDT;backward;Link to Australia/Sydney;\n" +
            "AU;Australia/Adelaide;South Australia;Canonical;+09:30;+10:30;ACST;ACDT;australasia;;\n" +
            "AU;Australia/Brisbane;Queensland (most areas);Canonical;+10:00;+10:00;AEST;;australasia;;\n" +
            "AU;Australia/Broken_Hill;New South Wales (Yancowinna);Canonical;+09:30;+10:30;ACST;ACDT;australasia;;\n" +
            "AU;Australia/Canberra;;Link;+10:00;+11:00;AEST;AEDT;backward;Link to Australia/Sydney;\n" +
            "AU;Australia/Currie;;Link†;+10:00;+11:00;AEST;AEDT;backward;Link to Australia/Hobart;\n" +
            "AU;Australia/Darwin;Northern Territory;Canonical;+09:30;+09:30;ACST;;australasia;;\n" +
            "AU;Australia/Eucla;Western Australia (Eucla);Canonical;+08:45;+08:45;845;;australasia;;\n" +
            "AU;Australia/Hobart;Tasmania;Canonical;+10:00;+11:00;AEST;AEDT;australasia;;\n" +
            "AU;Australia/LHI;;Link;+10:30;+11:00;1030;11;backward;Link to Australia/Lord_Howe;\n" +
            "AU;Australia/Lindeman;Queensland (Whitsunday Islands);Canonical;+10:00;+10:00;AEST;;australasia;;\n" +
            "AU;Australia/Lord_Howe;Lord Howe Island;Canonical;+10:30;+11:00;1030;11;australasia;This is the only time zone in the world that uses 30-minute DST transitions.;\n" +
            "AU;Australia/Melbourne;Victoria;Canonical;+10:00;+11:00;AEST;AEDT;australasia;;\n" +
            "AU;Australia/North;;Link;+09:30;+09:30;ACST;;backward;Link to Australia/Darwin;\n" +
            "AU;Australia/NSW;;Link;+10:00;+11:00;AEST;AEDT;backward;Link to Australia/Sydney;\n" +
            "AU;Australia/Perth;Western Australia (most areas);Canonical;+08:00;+08:00;AWST;;australasia;;\n" +
            "AU;Australia/Queensland;;Link;+10:00;+10:00;AEST;;backward;Link to Australia/Brisbane;\n" +
            "AU;Australia/South;;Link;+09:30;+10:30;ACST;ACDT;backward;Link to Australia/Adelaide;\n" +
            "AU;Australia/Sydney;New South Wales (most areas);Canonical;+10:00;+11:00;AEST;AEDT;australasia;;\n" +
            "AU;Australia/Tasmania;;Link;+10:00;+11:00;AEST;AEDT;backward;Link to Australia/Hobart;\n" +
            "AU;Australia/Victoria;;Link;+10:00;+11:00;AEST;AEDT;backward;Link to Australia/Melbourne;\n" +
            "AU;Australia/West;;Link;+08:00;+08:00;AWST;;backward;Link to Australia/Perth;\n" +
            "AU;Australia/Yancowinna;;Link;+09:30;+10:30;ACST;ACDT;backward;Link to Australia/Broken_Hill;\n" +
            "BR;Brazil/Acre;;Link;-05:00;-05:00;-5;;backward;Link to America/Rio_Branco;\n" +
            "BR;Brazil/DeNoronha;;Link;-02:00;-02:00;-2;;backward;Link to America/Noronha;\n" +
            "BR;Brazil/East;;Link;-03:00;-03:00;-3;;backward;Link to America/Sao_Paulo;\n" +
            "BR;Brazil/West;;Link;-04:00;-04:00;-4;;backward;Link to America/Manaus;\n" +
            "CA;Canada/Atlantic;;Link;-04:00;-03:00;AST;ADT;backward;Link to America/Halifax;\n" +
            "CA;Canada/Central;;Link;-06:00;-05:00;CST;CDT;backward;Link to America/Winnipeg;\n" +
            "CA;Canada/Eastern;;Link;-05:00;-04:00;EST;EDT;backward;Link to America/Toronto;\n" +
            "CA;Canada/Mountain;;Link;-07:00;-06:00;MST;MDT;backward;Link to America/Edmonton;\n" +
            "CA;Canada/Newfoundland;;Link;-03:30;-02:30;NST;NDT;backward;Link to America/St_Johns;\n" +
            "CA;Canada/Pacific;;Link;-08:00;-07:00;PST;PDT;backward;Link to America/Vancouver;\n" +
            "CA;Canada/Saskatchewan;;Link;-06:00;-06:00;CST;;backward;Link to America/Regina;\n" +
            "CA;Canada/Yukon;;Link;-07:00;-07:00;MST;;backward;Link to America/Whitehorse;\n" +
            ";CET;;Canonical;+01:00;+02:00;CET;CEST;europe;Choose a zone that observes CET, such as Europe/Paris.;\n" +
            "CL;Chile/Continental;;Link;-04:00;-03:00;-4;-3;backward;Link to America/Santiago;\n" +
            "CL;Chile/EasterIsland;;Link;-06:00;-05:00;-6;-5;backward;Link to Pacific/Easter;\n" +
            ";CST6CDT;;Canonical;-06:00;-05:00;CST;CDT;northamerica;Choose a zone that observes CST with United States daylight saving time rules, such as America/Chicago.;\n" +
            "CU;Cuba;;Link;-05:00;-04:00;CST;CDT;backward;Link to America/Havana;\n" +
            ";EET;;Canonical;+02:00;+03:00;EET;EEST;europe;Choose a zone that observes EET, such as Europe/Sofia.;\n" +
            "EG;Egypt;;Link;+02:00;+02:00;EET;;backward;Link to Africa/Cairo;\n" +
            "IE;Eire;;Link;+01:00;+00:00;IST;GMT;backward;Link to Europe/Dublin;\n" +
            ";EST;;Canonical;-05:00;-05:00;EST;;northamerica;Choose a zone that currently observes EST without daylight saving time, such as America/Cancun.;\n" +
            ";EST5EDT;;Canonical;-05:00;-04:00;EST;EDT;northamerica;Choose a zone that observes EST with United States daylight saving time rules, such as America/New_York.;\n" +
            ";Etc/GMT;;Canonical;+00:00;+00:00;GMT;;etcetera;;\n" +
            ";Etc/GMT+0;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            ";Etc/GMT+1;;Canonical;-01:00;-01:00;-1;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+10;;Canonical;-10:00;-10:00;-10;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+11;;Canonical;-11:00;-11:00;-11;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+12;;Canonical;-12:00;-12:00;-12;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+2;;Canonical;-02:00;-02:00;-2;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+3;;Canonical;-03:00;-03:00;-3;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+4;;Canonical;-04:00;-04:00;-4;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+5;;Canonical;-05:00;-05:00;-5;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+6;;Canonical;-06:00;-06:00;-6;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+7;;Canonical;-07:00;-07:00;-7;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+8;;Canonical;-08:00;-08:00;-8;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT+9;;Canonical;-09:00;-09:00;-9;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-0;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            ";Etc/GMT-1;;Canonical;+01:00;+01:00;1;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-10;;Canonical;+10:00;+10:00;10;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-11;;Canonical;+11:00;+11:00;11;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-12;;Canonical;+12:00;+12:00;12;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-13;;Canonical;+13:00;+13:00;13;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-14;;Canonical;+14:00;+14:00;14;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-2;;Canonical;+02:00;+02:00;2;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-3;;Canonical;+03:00;+03:00;3;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-4;;Canonical;+04:00;+04:00;4;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-5;;Canonical;+05:00;+05:00;5;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-6;;Canonical;+06:00;+06:00;6;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-7;;Canonical;+07:00;+07:00;7;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-8;;Canonical;+08:00;+08:00;8;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT-9;;Canonical;+09:00;+09:00;9;;etcetera;Sign is intentionally inverted. See the Etc area description.;\n" +
            ";Etc/GMT0;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            ";Etc/Greenwich;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            ";Etc/UCT;;Link;+00:00;+00:00;UTC;;backward;Link to Etc/UTC;\n" +
            ";Etc/Universal;;Link;+00:00;+00:00;UTC;;backward;Link to Etc/UTC;\n" +
            ";Etc/UTC;;Canonical;+00:00;+00:00;UTC;;etcetera;;\n" +
            ";Etc/Zulu;;Link;+00:00;+00:00;UTC;;backward;Link to Etc/UTC;\n" +
            "NL;Europe/Amsterdam;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Brussels;\n" +
            "AD;Europe/Andorra;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "RU;Europe/Astrakhan;MSK+01 - Astrakhan;Canonical;+04:00;+04:00;4;;europe;;\n" +
            "GR;Europe/Athens;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "GB;Europe/Belfast;;Link†;+00:00;+01:00;GMT;BST;backward;Link to Europe/London;\n" +
            "RS,\u2009BA,\u2009HR,\u2009ME,\u2009MK,\u2009SI;Europe/Belgrade;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "DE,\u2009DK,\u2009NO,\u2009SE,\u2009SJ;Europe/Berlin;Germany (most areas), Scandinavia;Canonical;+01:00;+02:00;CET;CEST;europe;In 1945, the Trizone did not follow Berlin's switch to DST, see Time in Germany;\n" +
            "SK;Europe/Bratislava;;Link;+01:00;+02:00;CET;CEST;backward;Link to Europe/Prague;\n" +
            "BE,\u2009LU,\u2009NL;Europe/Brussels;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "RO;Europe/Bucharest;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "HU;Europe/Budapest;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "DE;Europe/Busingen;Busingen;Link;+01:00;+02:00;CET;CEST;backward;Link to Europe/Zurich;\n" +
            "MD;Europe/Chisinau;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "DK;Europe/Copenhagen;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Berlin;\n" +
            "IE;Europe/Dublin;;Canonical;+01:00;+00:00;IST;GMT;europe;As per legislation, Irish Standard Time is UTC+01. Winter time is encoded in the DB as negative 1 hour of daylight saving.;\n" +
            "GI;Europe/Gibraltar;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "GG;Europe/Guernsey;;Link†;+00:00;+01:00;GMT;BST;backward;Link to Europe/London;\n" +
            "FI,\u2009AX;Europe/Helsinki;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "IM;Europe/Isle_of_Man;;Link†;+00:00;+01:00;GMT;BST;backward;Link to Europe/London;\n" +
            "TR;Europe/Istanbul;;Canonical;+03:00;+03:00;3;;europe;;\n" +
            "JE;Europe/Jersey;;Link†;+00:00;+01:00;GMT;BST;backward;Link to Europe/London;\n" +
            "RU;Europe/Kaliningrad;MSK-01 - Kaliningrad;Canonical;+02:00;+02:00;EET;;europe;;\n" +
            "UA;Europe/Kiev;;Link;+02:00;+03:00;EET;EEST;backward;Link to Europe/Kyiv;\n" +
            "RU;Europe/Kirov;MSK+00 - Kirov;Canonical;+03:00;+03:00;3;;europe;;\n" +
            "UA;Europe/Kyiv;Ukraine (most areas);Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "PT;Europe/Lisbon;Portugal (mainland);Canonical;+00:00;+01:00;WET;WEST;europe;;\n" +
            "SI;Europe/Ljubljana;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Belgrade;\n" +
            "GB,\u2009GG,\u2009IM,\u2009JE;Europe/London;;Canonical;+00:00;+01:00;GMT;BST;europe;;\n" +
            "LU;Europe/Luxembourg;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Brussels;\n" +
            "ES;Europe/Madrid;Spain (mainland);Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "MT;Europe/Malta;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "AX;Europe/Mariehamn;;Link;+02:00;+03:00;EET;EEST;backward;Link to Europe/Helsinki;\n" +
            "BY;Europe/Minsk;;Canonical;+03:00;+03:00;3;;europe;;\n" +
            "MC;Europe/Monaco;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Paris;\n" +
            "RU;Europe/Moscow;MSK+00 - Moscow area;Canonical;+03:00;+03:00;MSK;;europe;;\n" +
            "CY;Europe/Nicosia;;Link;+02:00;+03:00;EET;EEST;backward;Link to Asia/Nicosia;\n" +
            "NO;Europe/Oslo;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Berlin;\n" +
            "FR,\u2009MC;Europe/Paris;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "ME;Europe/Podgorica;;Link;+01:00;+02:00;CET;CEST;backward;Link to Europe/Belgrade;\n" +
            "CZ,\u2009SK;Europe/Prague;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "LV;Europe/Riga;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "IT,\u2009SM,\u2009VA;Europe/Rome;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "RU;Europe/Samara;MSK+01 - Samara, Udmurtia;Canonical;+04:00;+04:00;4;;europe;;\n" +
            "SM;Europe/San_Marino;;Link;+01:00;+02:00;CET;CEST;backward;Link to Europe/Rome;\n" +
            "BA;Europe/Sarajevo;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Belgrade;\n" +
            "RU;Europe/Saratov;MSK+01 - Saratov;Canonical;+04:00;+04:00;4;;europe;;\n" +
            "RU,\u2009UA;Europe/Simferopol;Crimea;Canonical;+03:00;+03:00;MSK;;europe;Disputed - Reflects data in the TZDB.[note 2];\n" +
            "MK;Europe/Skopje;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Belgrade;\n" +
            "BG;Europe/Sofia;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "SE;Europe/Stockholm;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Berlin;\n" +
            "EE;Europe/Tallinn;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "AL;Europe/Tirane;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "MD;Europe/Tiraspol;;Link†;+02:00;+03:00;EET;EEST;backward;Link to Europe/Chisinau;\n" +
            "RU;Europe/Ulyanovsk;MSK+01 - Ulyanovsk;Canonical;+04:00;+04:00;4;;europe;;\n" +
            "UA;Europe/Uzhgorod;;Link†;+02:00;+03:00;EET;EEST;backward;Link to Europe/Kyiv;\n" +
            "LI;Europe/Vaduz;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Zurich;\n" +
            "VA;Europe/Vatican;;Link;+01:00;+02:00;CET;CEST;backward;Link to Europe/Rome;\n" +
            "AT;Europe/Vienna;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "LT;Europe/Vilnius;;Canonical;+02:00;+03:00;EET;EEST;europe;;\n" +
            "RU;Europe/Volgograd;MSK+00 - Volgograd;Canonical;+03:00;+03:00;3;;europe;;\n" +
            "PL;Europe/Warsaw;;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            "HR;Europe/Zagreb;;Link†;+01:00;+02:00;CET;CEST;backward;Link to Europe/Belgrade;\n" +
            "UA;Europe/Zaporozhye;;Link†;+02:00;+03:00;EET;EEST;backward;Link to Europe/Kyiv;\n" +
            "CH,\u2009DE,\u2009LI;Europe/Zurich;Swiss time;Canonical;+01:00;+02:00;CET;CEST;europe;;\n" +
            ";Factory;;Canonical;+00:00;+00:00;0;;factory;;\n" +
            "GB;GB;;Link;+00:00;+01:00;GMT;BST;backward;Link to Europe/London;\n" +
            "GB;GB-Eire;;Link;+00:00;+01:00;GMT;BST;backward;Link to Europe/London;\n" +
            ";GMT;;Link;+00:00;+00:00;GMT;;etcetera;Link to Etc/GMT;\n" +
            ";GMT+0;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            ";GMT-0;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            ";GMT0;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            ";Greenwich;;Link;+00:00;+00:00;GMT;;backward;Link to Etc/GMT;\n" +
            "HK;Hongkong;;Link;+08:00;+08:00;HKT;;backward;Link to Asia/Hong_Kong;\n" +
            ";HST;;Canonical;-10:00;-10:00;HST;;northamerica;Choose a zone that currently observes HST without daylight saving time, such as Pacific/Honolulu.;\n" +
            "IS;Iceland;;Link;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;\n" +
            "MG;Indian/Antananarivo;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "IO;Indian/Chagos;;Canonical;+06:00;+06:00;6;;asia;;\n" +
            "CX;Indian/Christmas;;Link†;+07:00;+07:00;7;;backward;Link to Asia/Bangkok;\n" +
            "CC;Indian/Cocos;;Link†;+06:30;+06:30;630;;backward;Link to Asia/Yangon;\n" +
            "KM;Indian/Comoro;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "TF;Indian/Kerguelen;;Link†;+05:00;+05:00;5;;backward;Link to Indian/Maldives;\n" +
            "SC;Indian/Mahe;;Link†;+04:00;+04:00;4;;backward;Link to Asia/Dubai;\n" +
            "MV,\u2009TF;Indian/Maldives;Maldives, Kerguelen, St Paul I, Amsterdam I;Canonical;+05:00;+05:00;5;;asia;;\n" +
            "MU;Indian/Mauritius;;Canonical;+04:00;+04:00;4;;africa;;\n" +
            "YT;Indian/Mayotte;;Link†;+03:00;+03:00;EAT;;backward;Link to Africa/Nairobi;\n" +
            "RE;Indian/Reunion;;Link†;+04:00;+04:00;4;;backward;Link to Asia/Dubai;\n" +
            "IR;Iran;;Link;+03:30;+03:30;330;;backward;Link to Asia/Tehran;\n" +
            "IL;Israel;;Link;+02:00;+03:00;IST;IDT;backward;Link to Asia/Jerusalem;\n" +
            "JM;Jamaica;;Link;-05:00;-05:00;EST;;backward;Link to America/Jamaica;\n" +
            "JP;Japan;;Link;+09:00;+09:00;JST;;backward;Link to Asia/Tokyo;\n" +
            "MH;Kwajalein;;Link;+12:00;+12:00;12;;backward;Link to Pacific/Kwajalein;\n" +
            "LY;Libya;;Link;+02:00;+02:00;EET;;backward;Link to Africa/Tripoli;\n" +
            ";MET;;Canonical;+01:00;+02:00;MET;MEST;europe;Choose a zone that observes MET (sames as CET), such as Europe/Paris.;\n" +
            "MX;Mexico/BajaNorte;;Link;-08:00;-07:00;PST;PDT;backward;Link to America/Tijuana;\n" +
            "MX;Mexico/BajaSur;;Link;-07:00;-07:00;MST;;backward;Link to America/Mazatlan;\n" +
            "MX;Mexico/General;;Link;-06:00;-06:00;CST;;backward;Link to America/Mexico_City;\n" +
            ";MST;;Canonical;-07:00;-07:00;MST;;northamerica;Choose a zone that currently observes MST without daylight saving time, such as America/Phoenix.;\n" +
            ";MST7MDT;;Canonical;-07:00;-06:00;MST;MDT;northamerica;Choose a zone that observes MST with United States daylight saving time rules, such as America/Denver.;\n" +
            "US;Navajo;;Link;-07:00;-06:00;MST;MDT;backward;Link to America/Denver;\n" +
            "NZ;NZ;;Link;+12:00;+13:00;NZST;NZDT;backward;Link to Pacific/Auckland;\n" +
            "NZ;NZ-CHAT;;Link;+12:45;+13:45;1245;1345;backward;Link to Pacific/Chatham;\n" +
            "WS;Pacific/Apia;;Canonical;+13:00;+13:00;13;;australasia;;\n" +
            "NZ,\u2009AQ;Pacific/Auckland;New Zealand time;Canonical;+12:00;+13:00;NZST;NZDT;australasia;;\n" +
            "PG;Pacific/Bougainville;Bougainville;Canonical;+11:00;+11:00;11;;australasia;;\n" +
            "NZ;Pacific/Chatham;Chatham Islands;Canonical;+12:45;+13:45;1245;1345;australasia;;\n" +
            "FM;Pacific/Chuuk;Chuuk/Truk, Yap;Link†;+10:00;+10:00;10;;backward;Link to Pacific/Port_Moresby;\n" +
            "CL;Pacific/Easter;Easter Island;Canonical;-06:00;-05:00;-6;-5;southamerica;;\n" +
            "VU;Pacific/Efate;;Canonical;+11:00;+11:00;11;;australasia;;\n" +
            "KI;Pacific/Enderbury;;Link†;+13:00;+13:00;13;;backward;Link to Pacific/Kanton;\n" +
            "TK;Pacific/Fakaofo;;Canonical;+13:00;+13:00;13;;australasia;;\n" +
            "FJ;Pacific/Fiji;;Canonical;+12:00;+12:00;12;;australasia;;\n" +
            "TV;Pacific/Funafuti;;Link†;+12:00;+12:00;12;;backward;Link to Pacific/Tarawa;\n" +
            "EC;Pacific/Galapagos;Galápagos Islands;Canonical;-06:00;-06:00;-6;;southamerica;;\n" +
            "PF;Pacific/Gambier;Gambier Islands;Canonical;-09:00;-09:00;-9;;australasia;;\n" +
            "SB,\u2009FM;Pacific/Guadalcanal;Solomons, Pohnpei;Canonical;+11:00;+11:00;11;;australasia;;\n" +
            "GU,\u2009MP;Pacific/Guam;;Canonical;+10:00;+10:00;ChST;;australasia;;\n" +
            "US,\u2009UM;Pacific/Honolulu;Hawaii;Canonical;-10:00;-10:00;HST;;northamerica;;\n" +
            "UM;Pacific/Johnston;;Link†;-10:00;-10:00;HST;;backward;Link to Pacific/Honolulu;\n" +
            "KI;Pacific/Kanton;Phoenix Islands;Canonical;+13:00;+13:00;13;;australasia;;\n" +
            "KI;Pacific/Kiritimati;Line Islands;Canonical;+14:00;+14:00;14;;australasia;;\n" +
            "FM;Pacific/Kosrae;Kosrae;Canonical;+11:00;+11:00;11;;australasia;;\n" +
            "MH;Pacific/Kwajalein;Kwajalein;Canonical;+12:00;+12:00;12;;australasia;;\n" +
            "MH;Pacific/Majuro;Marshall Islands (most areas);Link†;+12:00;+12:00;12;;backward;Link to Pacific/Tarawa;\n" +
            "PF;Pacific/Marquesas;Marquesas Islands;Canonical;-09:30;-09:30;-930;;australasia;;\n" +
            "UM;Pacific/Midway;Midway Islands;Link†;-11:00;-11:00;SST;;backward;Link to Pacific/Pago_Pago;\n" +
            "NR;Pacific/Nauru;;Canonical;+12:00;+12:00;12;;australasia;;\n" +
            "NU;Pacific/Niue;;Canonical;-11:00;-11:00;-11;;australasia;;\n" +
            "NF;Pacific/Norfolk;;Canonical;+11:00;+12:00;11;12;australasia;;\n" +
            "NC;Pacific/Noumea;;Canonical;+11:00;+11:00;11;;australasia;;\n" +
            "AS,\u2009UM;Pacific/Pago_Pago;Samoa, Midway;Canonical;-11:00;-11:00;SST;;australasia;;\n" +
            "PW;Pacific/Palau;;Canonical;+09:00;+09:00;9;;australasia;;\n" +
            "PN;Pacific/Pitcairn;;Canonical;-08:00;-08:00;-8;;australasia;;\n" +
            "FM;Pacific/Pohnpei;Pohnpei/Ponape;Link†;+11:00;+11:00;11;;backward;Link to Pacific/Guadalcanal;\n" +
            "FM;Pacific/Ponape;;Link;+11:00;+11:00;11;;backward;Link to Pacific/Guadalcanal;\n" +
            "PG,\u2009AQ,\u2009FM;Pacific/Port_Moresby;Papua New Guinea (most areas), Chuuk, Yap, Dumont d'Urville;Canonical;+10:00;+10:00;10;;australasia;;\n" +
            "CK;Pacific/Rarotonga;;Canonical;-10:00;-10:00;-10;;australasia;;\n" +
            "MP;Pacific/Saipan;;Link†;+10:00;+10:00;ChST;;backward;Link to Pacific/Guam;\n" +
            "AS;Pacific/Samoa;;Link;-11:00;-11:00;SST;;backward;Link to Pacific/Pago_Pago;\n" +
            "PF;Pacific/Tahiti;Society Islands;Canonical;-10:00;-10:00;-10;;australasia;;\n" +
            "KI,\u2009MH,\u2009TV,\u2009UM,\u2009WF;Pacific/Tarawa;Gilberts, Marshalls, Tuvalu, Wallis & Futuna, Wake;Canonical;+12:00;+12:00;12;;australasia;;\n" +
            "TO;Pacific/Tongatapu;;Canonical;+13:00;+13:00;13;;australasia;;\n" +
            "FM;Pacific/Truk;;Link;+10:00;+10:00;10;;backward;Link to Pacific/Port_Moresby;\n" +
            "UM;Pacific/Wake;Wake Island;Link†;+12:00;+12:00;12;;backward;Link to Pacific/Tarawa;\n" +
            "WF;Pacific/Wallis;;Link†;+12:00;+12:00;12;;backward;Link to Pacific/Tarawa;\n" +
            "FM;Pacific/Yap;;Link;+10:00;+10:00;10;;backward;Link to Pacific/Port_Moresby;\n" +
            "PL;Poland;;Link;+01:00;+02:00;CET;CEST;backward;Link to Europe/Warsaw;\n" +
            "PT;Portugal;;Link;+00:00;+01:00;WET;WEST;backward;Link to Europe/Lisbon;\n" +
            "CN;PRC;;Link;+08:00;+08:00;CST;;backward;Link to Asia/Shanghai;\n" +
            ";PST8PDT;;Canonical;-08:00;-07:00;PST;PDT;northamerica;Choose a zone that observes PST with United States daylight saving time rules, such as America/Los_Angeles.;\n" +
            "TW;ROC;;Link;+08:00;+08:00;CST;;backward;Link to Asia/Taipei;\n" +
            "KR;ROK;;Link;+09:00;+09:00;KST;;backward;Link to Asia/Seoul;\n" +
            "SG;Singapore;;Link;+08:00;+08:00;8;;backward;Link to Asia/Singapore;\n" +
            "TR;Turkey;;Link;+03:00;+03:00;3;;backward;Link to Europe/Istanbul;\n" +
            ";UCT;;Link;+00:00;+00:00;UTC;;backward;Link to Etc/UTC;\n" +
            ";Universal;;Link;+00:00;+00:00;UTC;;backward;Link to Etc/UTC;\n" +
            "US;US/Alaska;;Link;-09:00;-08:00;AKST;AKDT;backward;Link to America/Anchorage;\n" +
            "US;US/Aleutian;;Link;-10:00;-09:00;HST;HDT;backward;Link to America/Adak;\n" +
            "US;US/Arizona;;Link;-07:00;-07:00;MST;;backward;Link to America/Phoenix;\n" +
            "US;US/Central;;Link;-06:00;-05:00;CST;CDT;backward;Link to America/Chicago;\n" +
            "US;US/East-Indiana;;Link;-05:00;-04:00;EST;EDT;backward;Link to America/Indiana/Indianapolis;\n" +
            "US;US/Eastern;;Link;-05:00;-04:00;EST;EDT;backward;Link to America/New_York;\n" +
            "US;US/Hawaii;;Link;-10:00;-10:00;HST;;backward;Link to Pacific/Honolulu;\n" +
            "US;US/Indiana-Starke;;Link;-06:00;-05:00;CST;CDT;backward;Link to America/Indiana/Knox;\n" +
            "US;US/Michigan;;Link;-05:00;-04:00;EST;EDT;backward;Link to America/Detroit;\n" +
            "US;US/Mountain;;Link;-07:00;-06:00;MST;MDT;backward;Link to America/Denver;\n" +
            "US;US/Pacific;;Link;-08:00;-07:00;PST;PDT;backward;Link to America/Los_Angeles;\n" +
            "AS;US/Samoa;;Link;-11:00;-11:00;SST;;backward;Link to Pacific/Pago_Pago;\n" +
            ";UTC;;Link;+00:00;+00:00;UTC;;backward;Link to Etc/UTC;\n" +
            "RU;W-SU;;Link;+03:00;+03:00;MSK;;backward;Link to Europe/Moscow;\n" +
            ";WET;;Canonical;+00:00;+01:00;WET;WEST;europe;Choose a zone that observes WET, such as Europe/Lisbon.;\n" +
            ";Zulu;;Link;+00:00;+00:00;UTC;;backward;Link to Etc/UTC;";

        /// <summary>
        /// Loads the country list used to map a station's country to the table's two-letter codes.
        /// If both attempts fail, the exceptions are swallowed and Countries stays null, which
        /// GetTimeZoneInformation treats as having no country data.
        /// </summary>
        public IANATimezoneInfos()
        {
            // The first attempt builds a connection to a SQL Server Compact file described by a
            // configuration object. Any exception, such as a missing file or provider, falls
            // through to the second attempt.
            try
            {
                // The configuration object exists only to produce the database path read below. It
                // is not kept after the constructor.
                MeteoSynConfig conifg = new MeteoSynConfig();
                // Interpolation is set before Database is read for the connection string below.
                conifg.Interpolation = true;
                // DataDir is set before Database is read. It points under the machine-wide common
                // application data folder, so every user on the machine shares the same location.
                conifg.DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Gardazo DalreRel\MeteoSyn\");
                // The provider invariant name for SQL Server Compact 4.0. PetaPoco uses it to
                // create the matching connection type.
                string invariantName = "System.Data.SqlServerCe.4.0";

                // The connection string is built from the configured database path. The $ prefix
                // has no placeholders, so this is plain concatenation, and the file is opened for
                // reading and writing.
                PetaPoco.Database _db = new PetaPoco.Database($"Data Source=" + conifg.Database + ";File Mode = 'Read Write';", invariantName);
                // The query object is bound to this connection. Running it is the step that can
                // fail if the file or table is missing.
                var allCountriesOodResult = new AllCountriesQuery(_db);
                // Countries is assigned only if the query completes. Otherwise it stays unset and
                // the fallback below is tried.
                this.Countries = allCountriesOodResult.Execute();

            }
            catch (Exception e)
            {
                // The second attempt is independent of the first. Its own failure is swallowed, so
                // the constructor itself never throws.
                try
                {
                    // Uses a connection-string name instead of a file path. PetaPoco looks that
                    // name up in the application's configuration.
                    PetaPoco.Database _db = new PetaPoco.Database("MeteoSyn");
                    // The same query as in the first attempt, run against the fallback connection.
                    var allCountriesOodResult = new AllCountriesQuery(_db);
                    // On success this list replaces nothing, because the first attempt failed
                    // before assigning Countries.
                    this.Countries = allCountriesOodResult.Execute();

                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Gets all time zones as a list of TimeZone objects.
        /// </summary>
        /// <returns>A list of TimeZone objects representing all time zones.</returns>
        public List<TimeZone> GetAllTimeZones()
        {
            // Builds new TimeZone objects on every call. Offsets written into one returned list do
            // not show up in another, and each object starts at −99 until it is parsed.
            List<TimeZone> AllZones = new List<TimeZone>();

            // Rows are separated by "\n" only. The last row has no trailing newline, so no empty
            // final element is produced. Starting the loop at index 3 skips the three header rows.
            string[] all = Timezonestring.Split('\n');

            //Erste Kopfzeile -> interessiert nicht
            //Zweite und dritte Zeile interessieren auch nicht
            //Ab der vierten Zeile stehen valide Angaben

            for (int i = 3; i < all.Length; i++)
            {
                // Fields are split on ";". Each data row ends with ";", so a full row yields 11
                // fields with an empty last one. For example,
                // "GH;Africa/Accra;;Link†;+00:00;+00:00;GMT;;backward;Link to Africa/Abidjan;"
                // splits into 11, and only rows with at least 11 fields are used.
                string[] loc = all[i].Split(';');

                //<Country code(s)>;<TZ database name>;<Area(s) covered>;<Type>;<UTC offset>;;<Time zone>;;<Source>;<Notes>

                if (loc != null && loc.Length > 10)
                {
                    // A per-row try lets one bad row be skipped without losing the rest of the
                    // table.
                    try
                    {
                        // Every field is copied as raw text. No value is trimmed or validated
                        // here, so the parsing rules live in CalculateTimeZoneGmtDeviation.
                        TimeZone timezone = new TimeZone();
                        // The country codes stay as one string with the thin-space separators
                        // intact. GetTimeZoneInformation searches it as a substring instead of
                        // splitting it. Rows such as Etc/GMT have an empty first column.
                        timezone.CountryCodes = loc[0];
                        // The zone name is the key that GeoTimeZone results and candidate names
                        // are matched against, exactly and case-sensitively.
                        timezone.TZDatabaseName = loc[1];
                        // The area text is often empty. It is kept for display and not read by the
                        // lookup.
                        timezone.AreasCovered = loc[2];
                        // Type holds "Canonical", "Link" or "Link†" as written in the table.
                        // Nothing in the lookup filters on it, so linked and canonical zones are
                        // both candidates.
                        timezone.Type = loc[3];
                        // Standard-time offset as "±hh:mm" text. This is the only offset
                        // CalculateTimeZoneGmtDeviation reads, so daylight saving never affects
                        // the stored hours.
                        timezone.UTCOffsetStandardTime = loc[4];
                        // Daylight-time offset text. It is stored but not used by the offset
                        // calculation.
                        timezone.UTCOffsetDaylightTime = loc[5];
                        // Standard-time abbreviation exactly as the table gives it.
                        timezone.TimezoneStandardTime = loc[6];
                        // Daylight abbreviation. It is empty in the table for zones without
                        // daylight saving.
                        timezone.TimezoneDaylightTime = loc[7];
                        // For a row such as Africa/Algiers, which has no daylight abbreviation,
                        // the empty field is filled from the standard one.
                        if (string.IsNullOrEmpty(timezone.TimezoneDaylightTime))
                        {
                            // Zones without daylight saving then carry the same abbreviation in
                            // both fields.
                            timezone.TimezoneDaylightTime = timezone.TimezoneStandardTime;
                        }

                        // The table's source-file column. Columns at index 10 and beyond are
                        // ignored.
                        timezone.Source = loc[8];
                        // Free-text notes, often empty. They are stored but not read by the
                        // lookup.
                        timezone.Notes = loc[9];

                        // Rows are added in table order, which is alphabetical by zone name. The
                        // fallback in GetTimeZoneInformation to the first row of a country depends
                        // on this order.
                        AllZones.Add(timezone);

                    }
                    catch (Exception ex)
                    {
                        // bei Fehlern übergehen
                    }

                }
            }
            // Rows that failed or were too short are simply missing from the list, and the caller
            // gets no error signal.
            return AllZones;
        }


        // Timeshift Problem die Records in der Sqlcompact Datenbank 
        public class TimeZone
        {
            //  CountryCodes;TZDatabaseName;AreasCovered;UTC offset;Notes
            // AE,OM,RE,SC,TF	Asia/Dubai	UAE, Oman, Réunion, Seychelles, Scattered Is	+04:00;
            //                          +04:00

            public string CountryCodes;
            /// <summary>
            /// Exact zone name such as "Europe/Lisbon". It is overwritten with "?" when a web
            /// lookup's offset matches no candidate.
            /// </summary>
            public string TZDatabaseName;
            /// <summary>
            /// Free-text description of the region; may be empty.
            /// </summary>
            public string AreasCovered;
            /// <summary>
            /// The table's Type text. The "†" mark is kept as part of the value.
            /// </summary>
            public string Type; // Enum Canonical, Link
            /// <summary>
            /// Offset text such as "+05:30" or "-03:30". CalculateTimeZoneGmtDeviation parses it
            /// into hours.
            /// </summary>
            public string UTCOffsetStandardTime;
            /// <summary>
            /// Daylight-time offset text. The parser does not read it.
            /// </summary>
            public string UTCOffsetDaylightTime;
            /// <summary>
            /// Standard-time abbreviation as given in the table.
            /// </summary>
            public string TimezoneStandardTime;
            /// <summary>
            /// Daylight abbreviation, copied from the standard one when the table leaves it empty.
            /// </summary>
            public string TimezoneDaylightTime;
            /// <summary>
            /// The table's source-file column, kept as text.
            /// </summary>
            public string Source;
            /// <summary>
            /// The table's notes column, kept as text.
            /// </summary>
            public string Notes;


            /// <summary>
            /// Hours east of UTC as a double, such as 5.5 or −3.5. −99 marks a zone that has not
            /// been parsed yet. Each calculation writes the value back, and every holder of the
            /// object sees the change.
            /// </summary>
            public double TZoneAsUsedInLocation = -99;

        }

    }
}
