/*
 * Builds a year of synthetic one-minute values from hourly input, or from one-minute input
 * averaged to hours, by fitting random minute chains to each hour's value. Callers set the
 * location, input data and optionally a config, and can call CheckForSync before enumerating Run.
 * Run picks a sun-position calculator from the config and computes hourly and minute clear-sky
 * values. It shifts the input into sync with them, then walks 365 days, classing each day and
 * drawing minute ratios from transition matrices. Each hour's minutes are scaled so their mean
 * matches the hourly input. ListOfHourValues is replaced by its shifted copy, and the static
 * RandomIndex is shared by every instance.
 */
using BrideDex.MinuteSplitter.data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrideDex.MinuteSplitter
{
    public class MinuteSplitter
    {
        /// <summary>
        /// Shift reported by SyncChecker, set by CheckForSync and again by Run.
        /// </summary>
        public int ShiftOfInputData;
        /// <summary>
        /// Hourly input; replaced by its shifted copy, and set to null by Run when sync fails.
        /// </summary>
        public List<double> ListOfHourValues;
        /// <summary>
        /// Clear-sky minute values for the year, indexed (day * HoursInDay + hour) * MinutesInHour
        /// + minute.
        /// </summary>
        public List<double> ClearSkyMinuteValues;
        public List<double> GammaMinuteValues;
        public List<double> InputMinuteValues;
        public List<SunPosition> SunPositionMinutes;

        /// <summary>
        /// Accumulates messages across calls and is never reset; appending to a null string just
        /// yields the message.
        /// </summary>
        public string Error;
        /// <summary>
        /// Holds the index (0 to 364) of the last finished day in Run.
        /// </summary>
        public double Progress { get; set; }

        public delegate void StatusUpdateHandler(object sender, ProgressEventArgs e);
        public event StatusUpdateHandler OnUpdateProgress;


        private LocationInfo _locationInfo;
        /// <summary>
        /// AllValuesSetAndGood returns error text, with an empty string meaning valid; on failure
        /// the earlier location is kept.
        /// </summary>
        public bool SetLocationInfo(LocationInfo li)
        {
            // The text is appended even when empty, which leaves Error unchanged.
            string locationError = li.AllValuesSetAndGood();
            Error += locationError;
            if (!locationError.Equals(""))
            {
                Console.WriteLine(Error);
                return false;
            }
            _locationInfo = li;
            return true;
        }
        /// <summary>
        /// Accepts exactly HoursInYear or MinutesInYear values; minute data is kept in
        /// InputMinuteValues and reduced to hourly means.
        /// </summary>
        public bool SetInputData(List<double> inputValues)
        {
            if (inputValues.Count != SunPositionConstant.HoursInYear && inputValues.Count != SunPositionConstant.MinutesInYear)
            {
                Error += "MinuteSplitter: Number of hourly averaged or one-minute input data must be " + SunPositionConstant.HoursInYear + " or " + SunPositionConstant.MinutesInYear + ", but is " + inputValues.Count + "\n";
                Console.WriteLine(Error);
                return false;
            }
            else
            {
                if (inputValues.Count == SunPositionConstant.MinutesInYear)
                {
                    InputMinuteValues = inputValues;
                    List<double> hourlyAverages = AverageMinuteDataToHourData(inputValues);
                    ListOfHourValues = hourlyAverages;
                    return true;
                }
                else
                {
                    ListOfHourValues = inputValues;
                    return true;
                }
            }
        }

        /// <summary>
        /// Defaults are used when SetConfigInfo is never called.
        /// </summary>
        private ConfigInfo _configInfo = new ConfigInfo();

        public void SetConfigInfo(ConfigInfo config)
        {
            _configInfo = config;
        }


        private Random Random = new Random();

        /// <summary>
        /// Averages consecutive MinutesInHour blocks; with 60 minutes per hour, hour 2 averages
        /// entries 120 to 179.
        /// </summary>
        public List<double> AverageMinuteDataToHourData(List<double> inputMinuteValues)
        {
            if (inputMinuteValues.Count != SunPositionConstant.MinutesInYear)
            {
                Error += "MinuteSplitter: Number of one-minute input data must be " + SunPositionConstant.MinutesInYear + ", but is " + inputMinuteValues.Count + "\n";
                Console.WriteLine(Error);
                return null;
            }
            else
            {
                List<double> hourlyAverages = new List<double>();
                for (int i = 0; i < SunPositionConstant.HoursInYear; i++)
                {
                    List<double> toAverage = new List<double>();
                    for (int j = 0; j < SunPositionConstant.MinutesInHour; j++)
                    {
                        toAverage.Add(inputMinuteValues[i * SunPositionConstant.MinutesInHour + j]);
                    }
                    hourlyAverages.Add(toAverage.Average());
                }
                return hourlyAverages;
            }
        }

        /// <summary>
        /// Does nothing without subscribers.
        /// </summary>
        private void UpdateProgress(double progress)
        {
            if (OnUpdateProgress == null) return;

            ProgressEventArgs progArgs = new ProgressEventArgs(progress);
            OnUpdateProgress(this, progArgs);
        }

        /// <summary>
        /// Repeats Run's clear-sky and sync step so a caller can test sync first; on failure
        /// ListOfHourValues stays unchanged. Run then syncs the already-shifted list again.
        /// </summary>
        public bool CheckForSync()
        {
            SunPositionCalculator dk;
            if (!_configInfo.UseNrelSpa)
            {
                dk = new Din5034(_locationInfo);
            }
            else
            {
                dk = new NrelSpa(_locationInfo);
            }

            List<SunPosition> hourlySunPosition = dk.CalculateHourlyValues();
            ClearSky cs = new ClearSky();
            List<double> clearSkyHourly = cs.CalculateHourlyClearSky(hourlySunPosition);

            SyncChecker checker = new SyncChecker();
            var checking = checker.CheckForAsyncAndTryToShift(ListOfHourValues, clearSkyHourly);
            if (checking.Item1 == null)
            {
                Error += "MinuteSplitter: Input data and Clear Sky data are not in sync.\n";
                return false;
            }
            ListOfHourValues = checking.Item1;
            ShiftOfInputData = checking.Item2;
            return true;
        }
        /// <summary>
        /// Position in PredefinedRandomChain, shared by all instances because it is static; Run
        /// resets it to 0.
        /// </summary>
        private static int RandomIndex = 0;

        /// <summary>
        /// Each member's integer value selects its transition matrix from the TPM list, so the
        /// member order must match that list.
        /// </summary>
        public enum WeatherClass
        {
            Overcast, Cloudless, BrokenClouds
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is computed until enumeration. It yields
        /// HoursInDay * MinutesInHour values per day, or only the hourly clear-sky values when sync
        /// fails.
        /// </summary>
        public IEnumerable<double> Run()
        {
            RandomIndex = 0;
            SunPositionCalculator dk;
            if (!_configInfo.UseNrelSpa)
            {
                dk = new Din5034(_locationInfo);
            }
            else
            {
                dk = new NrelSpa(_locationInfo);
            }

            List<SunPosition> hourlySunPosition = dk.CalculateHourlyValues();
            ClearSky cs = new ClearSky();
            List<double> clearSkyHourly = cs.CalculateHourlyClearSky(hourlySunPosition);

            SyncChecker checker = new SyncChecker();
            var checking = checker.CheckForAsyncAndTryToShift(ListOfHourValues, clearSkyHourly);
            ListOfHourValues = checking.Item1;
            ShiftOfInputData = checking.Item2;

            // The caller gets hourly clear-sky values instead of minutes, and the error is added
            // only after they are consumed.
            if (ListOfHourValues == null)
            {
                for (int i = 0; i < clearSkyHourly.Count; i++)
                {
                    yield return clearSkyHourly[i];
                }
                Error += "MinuteSplitter: Input data and Clear Sky data are not in sync.\n";
                Console.WriteLine(Error);
                yield break;
            }
            #region calculation of clear sky
            SunPositionMinutes = dk.CalculateMinuteValues();
            // Starts at 0, so with all-negative input the cap of 1.4 times this maximum is 0.
            double maxHourValue = 0;
            foreach (var v in ListOfHourValues)
            {
                if (v > maxHourValue) maxHourValue = v;
            }
            ClearSkyMinuteValues = cs.CalculateMinuteClearSky(SunPositionMinutes);
            #endregion

            // Column count is taken from the first matrix and used for every weather class.
            List<double[,]> tpm = new TPM().GetTPM();
            int tpmLength = tpm[0].GetLength(1);
            bool mitVariante1GlättungBeiClearSky = true;
            bool mitVariante2HourlyWeatherClass = true;
            bool mitVariante3HarmonizedClearSky = true;
            bool usePredefinedRandomChain = _configInfo.UsePredefinedRandomNumbers;

            for (int day = 0; day < 365; day++)
            {
                List<double> valuesSWD3600 = new List<double>();
                List<double> valuesClearSky3600 = new List<double>();
                for (int hour = day * SunPositionConstant.HoursInDay; hour < (day + 1) * SunPositionConstant.HoursInDay; hour++)
                {
                    valuesSWD3600.Add(ListOfHourValues[hour]);
                    valuesClearSky3600.Add(clearSkyHourly[hour]);
                }

                // Daily statistics are the per-hour ratio of input to clear sky, the mean of its
                // positive entries and the mean ratio of consecutive positive entries.
                List<double> kt3600 = GetKt3600(valuesSWD3600, valuesClearSky3600);
                double ktQuer = GetKtQuer(kt3600);
                double ktVarAlt = GetKtVarAlt(kt3600);
                WeatherClass weatherClassAlt = DetectWeatherClass(ktQuer, ktVarAlt, true);

                // Minute ratios for each hour; every trial overwrites that hour's row.
                double[,] synthKti = new double[SunPositionConstant.HoursInDay, SunPositionConstant.MinutesInHour];

                List<double> synthMinutes = new List<double>();

                // Seeded from the first hour's ratio, then carried from the end of each hour.
                double ktiStart = kt3600[0];

                // Für jede Stunde
                for (int hour = 0; hour < kt3600.Count; hour++)
                {
                    List<double> synthWd60 = new List<double>();
                    double ktiI = 0;
                    // Hours at or below 1.5 become zero; ktiI stays 0, so the later scaling keeps
                    // them zero.
                    if (valuesSWD3600[hour] <= 1.5)
                    {
                        for (int i = 0; i < SunPositionConstant.MinutesInHour; i++)
                        {
                            synthKti[hour, i] = 0;
                            synthWd60.Add(0);
                        }
                    }
                    else
                    {
                        int anzIterat = 0;
                        double swd = valuesSWD3600[hour];
                        // Hours of 5 or less get at most 10 trials.
                        int maxIterat = swd > 5 ? _configInfo.MaxIterationsPerHour : 10;
                        double kbestI = Double.PositiveInfinity;
                        List<double> wBestI = new List<double>();
                        bool firstRandomGenerated = true;
                        // Drawn once per hour, true with probability 0.75, and it consumes one
                        // random number.
                        bool syntheticEnergy = MultipleRandom(1, usePredefinedRandomChain) < 0.75;
                        // The first accepted trial is always produced; after that, trials go on
                        // until the scale factor is within 0.005 of 1 or the limit is reached.
                        // Rejected trials leave firstRandomGenerated true and do not count toward
                        // anzIterat.
                        while ((Math.Abs(ktiI - 1) > 0.005 && anzIterat < maxIterat) | firstRandomGenerated)
                        {
                            // An unusable start ratio outside (0, 2] is reset to 1.
                            if (ktiStart <= 0 || ktiStart > 2) { ktiStart = 1; }
                            double currentKti = 0, minKT = 1, maxKT = 0;
                            WeatherClass weatherClass = weatherClassAlt;
                            // A clear hour is treated as broken clouds when its ratio differs from
                            // the previous hour's by over 10%; for example 0.95 / 0.85 - 1 =
                            // 0.118.
                            if (mitVariante2HourlyWeatherClass && weatherClassAlt == WeatherClass.Cloudless && hour > 0
                                && Math.Abs(kt3600[hour] / kt3600[hour - 1] - 1) > 0.1)
                            {
                                weatherClass = WeatherClass.BrokenClouds;
                            }
                            for (int minute = 0; minute < SunPositionConstant.MinutesInHour; minute++)
                            {
                                // A zero ratio, at the first minute or when GetNextKti finds no
                                // column, restarts the chain at ktiStart.
                                if (Math.Abs(currentKti) < 0.000001)
                                {
                                    currentKti = ktiStart;
                                }
                                synthKti[hour, minute] = currentKti;
                                double newKti = GetNextKti(currentKti, tpm[(int)weatherClass], tpmLength, kt3600[hour], weatherClass, usePredefinedRandomChain);
                                if (mitVariante3HarmonizedClearSky)
                                {
                                    if (syntheticEnergy && weatherClass == WeatherClass.Cloudless)
                                    {
                                        // Pulls the chain toward the hourly ratio; with a ratio of
                                        // 0.9 and a draw of 1.2 this gives (4.5 + 1.2) / 6 = 0.95.
                                        currentKti = (5 * kt3600[hour] + newKti) / 6;
                                    }
                                    else
                                    {
                                        currentKti = newKti;
                                    }
                                }
                                else
                                {
                                    currentKti = newKti;
                                }
                                // The range tracks the raw draws, not the blended values.
                                if (newKti < minKT) minKT = newKti;
                                if (newKti > maxKT) maxKT = newKti;
                            }
                            // When every draw lies in (0.9, 1.1) on a clear hour, 15 in-place
                            // three-point averaging passes over minutes 1 to 58 smooth the row;
                            // the end minutes stay unchanged.
                            if (mitVariante1GlättungBeiClearSky && minKT > 0.9 && maxKT < 1.1 && weatherClass == WeatherClass.Cloudless)
                            {
                                for (int acceptedRuns = 0; acceptedRuns < 15; acceptedRuns++)
                                {
                                    for (int j = 1; j < 59; j++)
                                    {
                                        double serie1 = synthKti[hour, j - 1];
                                        double serie2 = synthKti[hour, j];
                                        double serie3 = synthKti[hour, j + 1];
                                        double avg = (serie1 + serie2 + serie3) / 3;
                                        synthKti[hour, j] = avg;
                                    }
                                }
                            }

                            synthWd60 = new List<double>();
                            double ktHour = 0;
                            bool pvLarger14Derated = false;
                            // When the next hour has input, zero clear-sky minutes count as 1 so
                            // that they carry a value; the hour < 23 guard keeps hour + 1 inside
                            // the day.
                            bool applyEnergySmoothing = hour < 23 && valuesSWD3600[hour + 1] > 0;
                            for (int i = 0; i < SunPositionConstant.MinutesInHour; i++)
                            {
                                double emin = ClearSkyMinuteValues[(day * SunPositionConstant.HoursInDay + hour) * SunPositionConstant.MinutesInHour + i];
                                if (applyEnergySmoothing && emin <= 0) emin = 1;
                                double pv = synthKti[hour, i] * emin;
                                // One minute above 1.4 times the largest hourly value rejects the
                                // trial, leaving synthWd60 partly filled.
                                if (pv > maxHourValue * 1.4)
                                {
                                    pvLarger14Derated = true;
                                    break;
                                }
                                synthWd60.Add(pv);
                                // ktHour is the trial's mean minute value, which is compared with
                                // the hourly input.
                                ktHour += pv / SunPositionConstant.MinutesInHour;
                            }
                            if (!pvLarger14Derated)
                            {
                                // A trial ending at zero is also rejected when the next hour has
                                // input.
                                if (synthWd60.Last() == 0 && hour < 23 && valuesSWD3600[hour + 1] != 0)
                                {
                                    pvLarger14Derated = true;
                                }
                            }

                            //Hardcoded eingefügt für erneutes Berechnen
                            if (valuesSWD3600[hour] > 0 && valuesSWD3600[hour] < 10 && ktHour == 0)
                            {
                                ktHour = 0;
                                List<double> synthValues = new List<double>();
                                for (int i = 0; i < SunPositionConstant.MinutesInHour; i++)
                                {
                                    synthValues.Add(synthKti[hour, i] * (59 - i) / SunPositionConstant.MinutesInHour);
                                }
                                double avg34 = synthValues.Average();
                                double eps = swd / avg34;
                                synthWd60 = new List<double>();
                                for (int i = 0; i < SunPositionConstant.MinutesInHour; i++)
                                {
                                    double val = eps * synthValues[i];
                                    synthWd60.Add(val);
                                    ktHour += val / SunPositionConstant.MinutesInHour;
                                }
                                ktHour = swd;
                            }

                            if (!pvLarger14Derated)
                            {
                                // Rejects the trial if scaling it to the hourly value would push
                                // any minute over the cap.
                                double eps = swd / ktHour;
                                foreach (var v in synthWd60)
                                {
                                    if (v * eps > maxHourValue * 1.4)
                                    {
                                        pvLarger14Derated = true;
                                        break;
                                    }
                                }
                            }

                            if (pvLarger14Derated)
                            {
                                // A rejection lowers the start ratio by 20% for the next trial.
                                ktiStart *= 0.8;
                            }
                            else
                            {
                                firstRandomGenerated = false;
                                //Random gefunden hier weiter...
                                if (ktHour <= 0) ktHour = 1;
                                // The factor that makes the trial's mean equal swd; for example
                                // 300 / 280 = 1.071.
                                ktiI = swd / ktHour;
                                // Keeps a copy of the trial whose factor is closest to 1.
                                if (Math.Abs(ktiI - 1) < Math.Abs(kbestI - 1))
                                {
                                    kbestI = ktiI;
                                    wBestI = new List<double>();
                                    foreach (var v in synthWd60)
                                    {
                                        wBestI.Add(v);
                                    }
                                }
                                anzIterat++;
                                // Stops one trial before maxIterat (after 9 of 10) and falls back
                                // to the best trial with its matching factor.
                                if (anzIterat + 1 >= maxIterat)
                                {
                                    synthWd60 = new List<double>();
                                    synthWd60.AddRange(wBestI);
                                    ktiI = kbestI;
                                    break;
                                }
                            }
                        }

                    }

                    for (int i = 0; i < synthWd60.Count; i++)
                    {
                        // Scaling gives the hour's minutes a mean equal to the hourly input
                        // whenever the trial mean was positive.
                        synthWd60[i] = synthWd60[i] * ktiI;
                    }
                    synthMinutes.AddRange(synthWd60);
                    for (int minute = 0; minute < SunPositionConstant.MinutesInHour; minute++)
                    {
                        yield return synthMinutes[hour * SunPositionConstant.MinutesInHour + minute];
                    }
                    // The next hour starts from the last minute's ratio to its clear-sky value,
                    // keeping the chain continuous; at zero clear sky the old start is kept.
                    ktiStart = ClearSkyMinuteValues[(day * SunPositionConstant.HoursInDay + hour) * SunPositionConstant.MinutesInHour + 59] > 0 ? synthMinutes[hour * SunPositionConstant.MinutesInHour + 59] / ClearSkyMinuteValues[(day * SunPositionConstant.HoursInDay + hour) * SunPositionConstant.MinutesInHour + 59] : ktiStart;
                }
                Progress = day;
                UpdateProgress(Progress);
            }
        }

        /// <summary>
        /// The row is round(kti * 100), so 0.734 gives row 73. The first column whose entry exceeds
        /// the random draw is returned as col / 100, so column 81 gives 0.81. If no entry exceeds
        /// the draw, 0 is returned.
        /// </summary>
        private double GetNextKti(double kti, double[,] tpm, int tpmLength, double ktHour, WeatherClass weather, bool usePredefinedRandomNumbers)
        {
            double value = GenerateMarkov(ktHour, weather, usePredefinedRandomNumbers);
            int rowOfKti = (int)Math.Round(kti * 100);
            for (int col = 0; col < tpmLength; col++)
            {
                if (value < tpm[rowOfKti, col])
                {
                    return col / 100.0;
                }
            }
            return 0;
        }
        /// <summary>
        /// Clear hours with a ratio above 0.9 average three draws, which pushes values toward 0.5.
        /// The first draw is still consumed, so such a minute uses four numbers.
        /// </summary>
        private double GenerateMarkov(double ktHour, WeatherClass weather, bool usePredefinedRandomNumbers)
        {
            double value = MultipleRandom(1, usePredefinedRandomNumbers);
            if (weather == WeatherClass.Cloudless && ktHour > 0.9)
            {
                value = MultipleRandom(3, usePredefinedRandomNumbers);
            }
            return value;
        }
        /// <summary>
        /// Mean of count draws.
        /// </summary>
        private double MultipleRandom(int count, bool usePredefinedRandomNumbers)
        {
            double v = 0;
            for (int i = 0; i < count; i++)
            {
                v += GetNextRandomNumber(usePredefinedRandomNumbers);
            }
            return v / (count * 1.0);
        }
        /// <summary>
        /// The predefined chain wraps after HoursInYear entries; Random.NextDouble returns values
        /// in [0, 1).
        /// </summary>
        private double GetNextRandomNumber(bool usePredefinedRandomNumbers)
        {
            if (usePredefinedRandomNumbers)
            {
                double value = PredefinedRandomChain.Values[RandomIndex];
                RandomIndex++;
                if (RandomIndex == SunPositionConstant.HoursInYear) RandomIndex = 0;
                return value;
            }
            else
            {
                return Random.NextDouble();
            }
        }

        /// <summary>
        /// Ratio of input to clear sky capped at 2; for example 450 / 500 = 0.9, while 900 / 300
        /// gives 2. Zero is used when either value is non-positive or the clear sky is NaN.
        /// </summary>
        public static List<double> GetKt3600(List<double> valuesSwd3600, List<double> valuesClearSky3600)
        {
            List<double> kt3600 = new List<double>();
            for (int i = 0; i < SunPositionConstant.HoursInDay; i++)
            {
                double cs = valuesClearSky3600[i];
                if (valuesSwd3600[i] <= 0 || cs <= 0 || double.IsNaN(cs))
                {
                    kt3600.Add(0);
                }
                else
                {
                    double kt = valuesSwd3600[i] / cs;
                    if (kt > 2) kt = 2;
                    kt3600.Add(kt);
                }
            }
            return kt3600;
        }
        /// <summary>
        /// Mean of the positive ratios; a day with none gives 0 / 0 = NaN, which DetectWeatherClass
        /// turns into BrokenClouds.
        /// </summary>
        public static double GetKtQuer(List<double> kt3600)
        {
            double sum = 0;
            double count = 0;
            foreach (var v in kt3600)
            {
                if (v > 0)
                {
                    sum += v;
                    count++;
                }
            }
            return sum / count;
        }
        /// <summary>
        /// Mean ratio of consecutive positive hours; for example 0.8 then 0.88 gives 1.1. With no
        /// such pair the result is NaN, which fails the Cloudless test.
        /// </summary>
        public static double GetKtVarAlt(List<double> kt3600)
        {
            double sum = 0;
            double count = 0;
            for (int i = 1; i < SunPositionConstant.HoursInDay; i++)
            {
                if (kt3600[i] > 0 && kt3600[i - 1] > 0)
                {
                    sum += kt3600[i] / kt3600[i - 1];
                    count++;
                }
            }
            return sum / count;
        }
        /// <summary>
        /// Mean absolute change between consecutive positive hours, meant as the ktvar for the
        /// non-alt thresholds.
        /// </summary>
        public static double GetKtVarNeu(List<double> kt3600)
        {
            double sum = 0;
            double count = 0;

            for (int i = 1; i < SunPositionConstant.HoursInDay; i++)
            {
                if (kt3600[i] > 0 && kt3600[i - 1] > 0)
                {
                    sum += Math.Abs(kt3600[i] - kt3600[i - 1]);
                    count++;
                }
            }
            return sum / count;
        }
        /// <summary>
        /// With alt, a mean of 0.85 and a variation of 1.02 gives Cloudless. Without alt, a mean of
        /// 0.95 and a variation of 0.03 gives Cloudless, because -0.72 + 0.76 = 0.04 &gt; 0.03.
        /// </summary>
        public static WeatherClass DetectWeatherClass(double ktquer, double ktvar, bool alt)
        {
            if (alt)
            {
                if (ktquer < 0.5) return WeatherClass.Overcast;
                if (ktquer > 0.8 && ktvar <= 1.045) return WeatherClass.Cloudless;
                return WeatherClass.BrokenClouds;
            }
            else
            {
                if ((0.6 - ktquer) > ktvar) return WeatherClass.Overcast;
                if ((-0.72 + 0.8 * ktquer) > ktvar) return WeatherClass.Cloudless;
                return WeatherClass.BrokenClouds;
            }
        }
        /// <summary>
        /// Blocks until a key is pressed.
        /// </summary>
        private void WriteErrorMessage(string message)
        {
            Console.WriteLine(message + "\nPress any key to exit.");
            Console.ReadKey();
        }
    }
}
