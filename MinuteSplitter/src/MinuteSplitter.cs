using System;
using System.Collections.Generic;
using System.Linq;
using MinuteSplitter.data;

namespace MinuteSplitter
{
    public class MinuteSplitter
    {
        public delegate void StatusUpdateHandler(object sender, ProgressEventArgs e);
        public event StatusUpdateHandler OnUpdateProgress;
        public double Progress { get; set; }

        #region instance fields
        // Instance of this class for random functions working
        private Random Random = new Random();

        // The location of the site
        private LocationInfo _locationInfo;

        // Some configuration properties
        private ConfigInfo _configInfo = new ConfigInfo();

        // This is the counter of the current position in the predefined random chain, if used at config settings
        private static int RandomIndex = 0;

        #endregion

        #region properties for the public data generation

        /// <summary>
        /// If InputData are given, minute file should use this data
        /// </summary>
        public List<double> ListOfHourValues;
        /// <summary>
        /// Cleary sky data in W/m² for one minute values of the synthetic year
        /// </summary>
        public List<double> ClearSkyMinuteValues;
        /// <summary>
        /// Gamma minute values
        /// </summary>
        public List<double> GammaMinuteValues;

        /// <summary>
        /// Global data from the input file if given at minute properties
        /// </summary>
        public List<double> InputMinuteValues;
        /// <summary>
        /// Sun postion for minutes
        /// </summary>
        public List<SunPosition> SunPositionMinutes;

        public string Error;

        #endregion

        #region public methods

        /// <summary>
        /// The Location info is given from outside with this method and tested for validitiy
        /// </summary>
        /// <param name="li"></param>
        /// <returns></returns>
        public bool SetLocationInfo(LocationInfo li)
        {
            var locationError = li.AllValuesSetAndGood();
            Error += locationError;
            if (!string.IsNullOrEmpty(locationError))
            {
                Console.WriteLine(Error);
                return false;
            }

            _locationInfo = li;
            return true;
        }

        /// <summary>
        /// If you have input data, you can give it with this method. The number of the list must be 8760 or 525600.
        /// 525600 time dependant datasets are tested as minute data and averaged to hour values. For Input datasets of less that 1 hour resolution use 8760 values as mean values.
        /// </summary>
        /// <param name="inputValues"></param>
        /// <returns></returns>
        public bool SetInputData(List<double> inputValues)
        {
            if (inputValues.Count != 8760 && inputValues.Count != 525600)
            {
                Error += "MinuteSplitter: Number of hourly averaged or one-minute input data must be 8760 or 525600, but is " + inputValues.Count + "\n";
                Console.WriteLine(Error);
                return false;
            }
            //Works: Hour average from minutes
            if (inputValues.Count == 525600)
            {
                this.InputMinuteValues = inputValues;
                var hourAverages = AverageMinuteDataToHourData(inputValues);
                this.ListOfHourValues = hourAverages;
                return true;
            }
            this.ListOfHourValues = inputValues;
            return true;
        }

        /// <summary>
        /// With this method you can set ConfigInfo settings from outside. 
        /// </summary>
        /// <param name="config"></param>
        public void SetConfigInfo(ConfigInfo config)
        {
            _configInfo = config;
        }

        /// <summary>
        /// Averages the list from a number of input values to a 8760 hours list of an average hour value.
        /// Intgrating is a bad idea, because half of the first value and .. half of the last value could be "integrated".
        /// </summary>
        /// <param name="inputMinuteValues"></param>
        /// <returns></returns>
        public List<double> AverageMinuteDataToHourData(List<double> inputMinuteValues)
        {
            if (inputMinuteValues.Count != 525600)
            {
                Error += "MinuteSplitter: Number of one-minute input data must be 525600, but is " + inputMinuteValues.Count + "\n";
                Console.WriteLine(Error);
                return null;
            }
            var result = new List<double>();
            //One hour values
            for (var i = 0; i < 8760; i++)
            {
                var minutes = new List<double>();
                //60 Values for one hour
                for (var k = 0; k < 60; k++)
                {
                    minutes.Add(inputMinuteValues[i * 60 + k]);
                }
                result.Add(minutes.Average());
            }
            return result;
        }

        /// <summary>
        /// Events can be used to update the GUI if this method is used as an executable
        /// </summary>
        /// <param name="progress"></param>
        private void UpdateProgress(double progress)
        {
            if (OnUpdateProgress == null) // Prüfen ob Liste der Abonennten leer ist
                return;
            var eventArgs = new ProgressEventArgs(progress); // Event-Argument erzeugen
            OnUpdateProgress(this, eventArgs); // Alle Abonnenten benachrictigen
        }

        /// <summary>
        /// Calculates the sync difference and can shifth the data in case there is less than +-12h shift
        /// </summary>
        /// <returns></returns>
        public bool CheckForSync()
        {
            //2. Calculate time dependant Clear sky
            //Which algoritm should be used to calculate sun position?
            SunPositionCalculator sunPositionCalculator;
            if (!_configInfo.UseNrelSpa)
            {
                sunPositionCalculator = new Din5034(_locationInfo);
            }
            else
            {
                sunPositionCalculator = new NrelSpa(_locationInfo);
            }

            //First, sun position based on "real" time, even in northern america
            var hourSunPositions = sunPositionCalculator.CalculateHourlyValues();
            
            //Second, calculation of clear sky with sun positions
            var clearSky = new ClearSky();
            var clearSkyHourValues = clearSky.CalculateHourlyClearSky(hourSunPositions);

            //Third, checksync, and why not shift
            var checker = new SyncChecker();
            //Method works with lists, in case of shifting, no variables are reassigned. Only list content changed. So that the reference stays the same.
            var shiftedHourValues = checker.CheckForAsyncAndTryToShift(ListOfHourValues, clearSkyHourValues);
            if (shiftedHourValues == null)
            {
                Error += "MinuteSplitter: Input data and Clear Sky data are not in sync.\n";
                return false;
            }
            ListOfHourValues = shiftedHourValues;
            //If we are here, the sync seems to be good
            return true;
        }

        /// <summary>
        /// The main method that controls the manipulation from the k_t,Hour list to a k_t_Minute list.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<double> Run()
        {
            #region Initialization
            // The predefined random chain starts from the beginning for every run
            RandomIndex = 0;

            //2. Calculate time dependant Clear sky
            //Which algoritm should be used to calculate sun position NRELSPA or DIN required
            SunPositionCalculator sunPositionCalculator;
            if (!_configInfo.UseNrelSpa)
            {
                sunPositionCalculator = new Din5034(_locationInfo);
            }
            else
            {
                sunPositionCalculator = new NrelSpa(_locationInfo);
            }

            //First, sun position based on "real" time, even in northern america
            var hourSunPositions = sunPositionCalculator.CalculateHourlyValues();

            //Second, calculation of clear sky with sun positions
            var clearSky = new ClearSky();
            var clearSkyHourValues = clearSky.CalculateHourlyClearSky(hourSunPositions);

            //Third, checksync, and why not shift
            var checker = new SyncChecker();
            //Method works with lists, in case of shifting, no variables are reassigned. Only list content changed. So that the reference stays the same.
            ListOfHourValues = checker.CheckForAsyncAndTryToShift(ListOfHourValues, clearSkyHourValues);
            if (ListOfHourValues == null)
            {
                // Without sync the hourly clear sky values are returned
                for (var i = 0; i < clearSkyHourValues.Count; i++)
                {
                    yield return clearSkyHourValues[i];
                }
                Error += "MinuteSplitter: Input data and Clear Sky data are not in sync.\n";
                Console.WriteLine(Error);
                yield break;
            }

            //1. Create the list of minute sun positions
            SunPositionMinutes = sunPositionCalculator.CalculateMinuteValues();

            //Wir brauchen den höchst Wert zum Missbrauchsschutz
            var kthourMax = 0.0;
            foreach (var kthour in ListOfHourValues)
            {
                if (kthour > kthourMax)
                    kthourMax = kthour;
            }
            
            ClearSkyMinuteValues = clearSky.CalculateMinuteClearSky(SunPositionMinutes);


            // 5. Get TPM data, three classes for three weather conditions
            var tpm = new TPM().GetTPM();
            var tpmLength = tpm[0].GetLength(1);

            // Smooth cloudless hours that stay close to clear sky
            var lastHourClear = true;
            // Damp the minute chain of cloudless hours towards the hourly value
            var cloudlessBrokenClouds = true;
            // Cloudless hours with a large change against the previous hour are treated as broken clouds
            var cloudlessBleed = true;
            
            //After a lot of day loops, we will use the predefined random numbers, if desired
            var usePredefinedRandomNumbers = _configInfo.UsePredefinedRandomNumbers;

            for (var day = 0; day < 365; day++)
            {
                var daysHourList = new List<double>();
                var daysClearSkyHourList = new List<double>();

                // Get next day of 24 values
                for (var hour = day * 24; hour < (day + 1) * 24; hour++)
                {
                    daysHourList.Add(ListOfHourValues[hour]);
                    daysClearSkyHourList.Add(clearSkyHourValues[hour]);
                }

                var kt3600 = GetKt3600(daysHourList, daysClearSkyHourList);

                //Wir prüfen noch einmal kt,mean und kt_n_var
                var ktquer = GetKtQuer(kt3600);
                var ktvar = GetKtVarAlt(kt3600);
                
                //Wir testen noch einmal. Das k_t ist ausschlaggebend für den Wetterklassifizierung.
                var WetterType = DetectWeatherClass(ktquer, ktvar, true);

                // New array for every day, one line of 60 minute values for any of the 24 hours
                var closestK = new double[24, 60];
                var minuteValuesOfDay = new List<double>();
                var kttraining = kt3600[0];
                
                // Now all hours
                for (var hour = 0; hour < kt3600.Count; hour++)
                {
                    // 3. Init quetschen:
                    //Wir starten mit kt-hour wert in der entsprechenden spalte
                    var ktMinutePreCorrection = new List<double>(); //Initialisierung für Quetschen
                    var ktMinuteKorr = 0.0;

                    //Wenn wir unter 1.5 Wm² sind, wollen wir das Chaos reduzieren.
                    if (daysHourList[hour] <= 1.5)
                    {
                        for (var minute = 0; minute < 60; minute++)
                        {
                            //array 
                            closestK[hour, minute] = 0;
                            ktMinutePreCorrection.Add(0); //Initialisierung für Quetschen
                        }
                    }
                    else
                    {
                        var iterations = 0;
                        var kt_korr = daysHourList[hour];
                        // Das kann ab einer bestimmten Einstrahlung höher ausfallen
                        var maxIterationCount = kt_korr > 5 ? _configInfo.MaxIterationsPerHour : 10;
                        
                        double bestKtCorr = double.PositiveInfinity;
                        var bestKtMinutePreCorrection = new List<double>();

                        var firstTry = true;

                        // Chosen randomly once per hour: damping of the cloudless minute chain
                        var bDrawCloudyAtTwilight = MultipleRandom(1, usePredefinedRandomNumbers) < 0.75;
                    
                        while ((Math.Abs(ktMinuteKorr - 1) > 0.005 && iterations < maxIterationCount) | firstTry)
                        {
                            //we start with ktn as close to ktn+1 as possible, namely 1
                            if ((kttraining <= 0) | (kttraining > 2))
                                kttraining = 1;
                        
                            double preciseKt_back = 0, minimumMinute = 1, maximumMinute = 0;

                            // Cloudless hours with a change of more than 10% against the previous hour are treated as broken clouds
                            var WeatherTypePrime = WetterType;
                            if (cloudlessBleed && WetterType == WeatherClass.Cloudless && (hour > 0 && Math.Abs(kt3600[hour] / kt3600[hour - 1] - 1)>0.1) )
                                WeatherTypePrime = WeatherClass.BrokenClouds;
                        
                            for (var minuteCounter = 0; minuteCounter < 60; minuteCounter++)
                            {
                                //first iteration starts at previous hour transition
                                if (Math.Abs(preciseKt_back) < 0.000001)
                                    preciseKt_back = kttraining;

                                //array - we start at current hour's position and work forward from there
                                closestK[hour, minuteCounter] = preciseKt_back;

                                var preciseKt = GetNextKti(preciseKt_back, tpm[(int)WeatherTypePrime], tpmLength, kt3600[hour], WeatherTypePrime, usePredefinedRandomNumbers);
                                if (cloudlessBrokenClouds)
                                {
                                    if (bDrawCloudyAtTwilight && WeatherTypePrime == WeatherClass.Cloudless)
                                    {
                                        preciseKt_back = (5.0 * kt3600[hour] + preciseKt) / 6.0;
                                    }
                                    else
                                    { 
                                        preciseKt_back = preciseKt;
                                    }
                                }
                                else
                                {
                                    preciseKt_back = preciseKt;
                                }

                                minimumMinute = preciseKt<minimumMinute ? preciseKt : minimumMinute;
                                maximumMinute = preciseKt>maximumMinute ? preciseKt : maximumMinute;
                            } // END FOR (var minuteCounter = 0; minuteCounter < 60; minuteCounter++)

                            // We're in cloudless, but its deterministic value is between 0.9 and 1.1 its clear sky, flatten it
                            if (lastHourClear && minimumMinute > 0.9 && maximumMinute < 1.1 && WeatherTypePrime == WeatherClass.Cloudless)
                            {
                                for (var j = 0; j < 15; j++)
                                {
                                    for (var i = 1; i < 59; i++)
                                    {
                                        var first = closestK[hour, i - 1];
                                        var second = closestK[hour, i];
                                        var third = closestK[hour,i+1];
                                        var filter = ((first + second + third) / 3);
                                        closestK[hour, i] = filter;
                                    }
                                }
                                
                            }

                            ktMinutePreCorrection = new List<double>();
                            var valueTooHigh = false;

                            // The next hour is only looked at within the day
                            bool needsNextHourFixup = (hour < 23) && daysHourList[hour+1] >0;

                            var minKorrAvg = 0.0;
                            
                            for (var m = 0; m < 60; m++)
                            {
                                // Clear sky value of the minute
                                var ctrgtClrSy = ClearSkyMinuteValues[(day * 24 + hour) * 60 + m];
                                if (needsNextHourFixup && ctrgtClrSy<=0)
                                    ctrgtClrSy = 1;
                                
                                var val = closestK[hour, m] * ctrgtClrSy;
                                if (val > kthourMax * 1.4)
                                {
                                    // fraction value too high, multiply factor wrong way
                                    valueTooHigh = true;
                                    break;
                                }
                                ktMinutePreCorrection.Add(val);
                                minKorrAvg += val / 60.0;
                            }

                            if (valueTooHigh == false && ktMinutePreCorrection.Last() == 0 && hour < 23 && daysHourList[hour+1] != 0)
                                valueTooHigh = true;

                            if (daysHourList[hour] > 0 && daysHourList[hour]<10 && minKorrAvg == 0)
                            {
                                minuteValuesOfDay.LastOrDefault();
                                //Streue es auf 60 Minuten

                                minKorrAvg = 0;
                                var valuesBeforeNull = new List<double>();

                                for (var m = 0; m < 60; m++)
                                {
                                    valuesBeforeNull.Add(closestK[hour, m] * (59 - m) / 60.0);
                                }

                                var uncorredMinuteVal = valuesBeforeNull.Average();

                                var loesung = daysHourList[hour] / uncorredMinuteVal;

                                ktMinutePreCorrection = new List<double>();

                                for (var m = 0; m < 60; m++)
                                {
                                    var val = loesung * valuesBeforeNull[m];
                                    ktMinutePreCorrection.Add(val);
                                    minKorrAvg += val / 60.0;
                                }
                                minKorrAvg = daysHourList[hour];
                            }

                            // The corrected values must not exceed the limit either
                            if (valueTooHigh == false)
                            {
                                var korrFactor = daysHourList[hour] / minKorrAvg;
                                foreach (var value in ktMinutePreCorrection)
                                {
                                    if (value * korrFactor > kthourMax * 1.4)
                                    {
                                        // fraction value too high, multiply factor wrong way
                                        valueTooHigh = true;
                                        break;
                                    }
                                }
                            }

                            if (valueTooHigh)
                            {
                                // Start the next try with a lower kt
                                kttraining *= 0.8;
                            }
                            else
                            {
                                firstTry = false;
                                if (minKorrAvg <= 0)
                                    minKorrAvg = 1;

                                // Correction factor to reach the hour average
                                ktMinuteKorr = daysHourList[hour] / minKorrAvg;

                                if(Math.Abs(ktMinuteKorr - 1) < Math.Abs(bestKtCorr - 1))
                                {
                                    bestKtCorr = ktMinuteKorr;
                                    bestKtMinutePreCorrection = new List<double>();
                                    foreach (var value in ktMinutePreCorrection)
                                    {
                                        bestKtMinutePreCorrection.Add(value);
                                    }
                                }

                                iterations++;
                                if (iterations + 1 >= maxIterationCount)
                                {
                                    ktMinutePreCorrection = new List<double>();
                                    ktMinutePreCorrection.AddRange(bestKtMinutePreCorrection);
                                    ktMinuteKorr = bestKtCorr;
                                    break;
                                }
                            }
                        } // END WHILE (Math.Abs(ktMinuteKorr - 1) > 0.005 && iterations < maxIterationCount)
                    } // END ELSE BLOCK (IF DaysHourList[hour] <= 1.5)

                    // Apply the correction factor to the minute values of the hour
                    for (var j = 0; j < ktMinutePreCorrection.Count; j++)
                    {
                        ktMinutePreCorrection[j] *= ktMinuteKorr;
                    }
                    minuteValuesOfDay.AddRange(ktMinutePreCorrection);

                    // Return the minute values of the hour
                    for (var m = 0; m < 60; m++)
                    {
                        yield return minuteValuesOfDay[hour * 60 + m];
                    }

                    // The last minute of the hour is the start value of the next hour
                    kttraining = ClearSkyMinuteValues[(day * 24 + hour) * 60 + 59] > 0 ? minuteValuesOfDay[hour * 60 + 59] / ClearSkyMinuteValues[(day * 24 + hour) * 60 + 59] : kttraining; 
                } // END for (var hour = 0; hour < kt3600.Count; hour++)

                Progress = day;
                UpdateProgress(Progress);
            }
            #endregion
        }

        /// <summary>
        /// Clearness index kt per hour of a day
        /// </summary>
        /// <param name="valuesSwd3600"></param>
        /// <param name="valuesClearSky3600"></param>
        /// <returns></returns>
        public static List<double> GetKt3600(List<double> valuesSwd3600, List<double> valuesClearSky3600)
        {
            var kt3600 = new List<double>();
            for (var i = 0; i < 24; i++)
            {
                double ktNValue;
                var diffuseValue = valuesClearSky3600[i];

                // Hours without irradiance or without clear sky get a kt of 0
                if ((valuesSwd3600[i] <= 0) | (diffuseValue <= 0) | Double.IsNaN(diffuseValue))
                    ktNValue = 0;
                else
                {
                    ktNValue = valuesSwd3600[i] / diffuseValue;
                    // Excess values from faulty input data are limited to 2.0
                    if (ktNValue > 2.0)
                        ktNValue = 2.0;
                }

                kt3600.Add(ktNValue);

            }
            return kt3600;
        }

        /// <summary>
        /// Ktquer before weather test
        /// </summary>
        /// <param name="kt3600"></param>
        /// <returns></returns>
        public static double GetKtQuer(List<double> kt3600)
        {
            double ktqSum = 0;
            double counter = 0; //zählt die summanden (also die stunden, in denene nicht 0 ist)
            foreach (var kt in kt3600)
            {
                if (kt <= 0) continue;
                ktqSum += kt;
                counter++;
            }
            return ktqSum/counter;
        }

        /// <summary>
        /// Ktvar before weather test with old formula for starting definition of wheather classes
        /// </summary>
        /// <param name="kt3600"></param>
        /// <returns></returns>
        public static double GetKtVarAlt(List<double> kt3600)
        {
            double ktqSum = 0;
            double counter = 0; //zählt die summanden (also die stunden, in denene nicht 0 ist)
            //Alte Methode
            for (var i = 1; i < 24; i++)
            {
                if (kt3600[i] <= 0 || kt3600[i - 1] <= 0) continue;
                ktqSum += kt3600[i] / kt3600[i - 1];
                counter++;
            }
            return ktqSum/counter;
        }

        /// <summary>
        /// Ktvar before weather test with new formula for starting definition of wheather classes
        /// </summary>
        /// <param name="kt3600"></param>
        /// <returns></returns>
        public static double GetKtVarNeu(List<double> kt3600)
        {
            double ktqSum = 0;
            double counter = 0; //zählt die summanden (also die stunden, in denene nicht 0 ist)

            //Neue Methode
            for (var i = 1; i < 24; i++)
            {
                //Wir müssen einfach beide Werte größer als null haben
                if (kt3600[i] <= 0 || kt3600[i - 1] <= 0) continue;
                ktqSum += Math.Abs(kt3600[i] - kt3600[i - 1]);
                counter++;
            }

            return ktqSum/counter;
        }

        /// <summary>
        /// With this method it is possible to test the wheather classes of an kt^quer/kt^var combination
        /// </summary>
        /// <param name="ktquer"></param>
        /// <param name="ktvar"></param>
        /// <param name="alt"></param>
        /// <returns></returns>
        public static WeatherClass DetectWeatherClass(double ktquer, double ktvar, bool alt)
        {
            if (alt)
            {
                // Bedeckt
                if (ktquer < 0.5)
                    return WeatherClass.Overcast;

                // Cloudless
                if (ktquer > 0.8 && ktvar <= 1.045)
                    return WeatherClass.Cloudless;

                return WeatherClass.BrokenClouds;
            }

            // Bedeckt
            if ((0.6 - ktquer) > ktvar)
                return WeatherClass.Overcast;

            // Cloudless
            if ((-0.72 + 0.8 * ktquer) > ktvar)
                return WeatherClass.Cloudless;

            return WeatherClass.BrokenClouds;
        }

        /// <summary>
        /// Enum contains the three possible weather classes
        /// </summary>
        public enum WeatherClass
        {
            // ReSharper disable UnusedMember.Global
            /// <summary>
            /// Overcast with diffuse light
            /// </summary>
            Overcast,
            /// <summary>
            /// Cloudless with high irradiance
            /// </summary>
            Cloudless,
            /// <summary>
            /// Broken clouds, with irelevant diffuse light
            /// </summary>
            BrokenClouds
            // ReSharper restore UnusedMember.Global
        }

        /// <summary>
        /// Get next ktn
        /// </summary>
        /// <param name="kti">kt value from previous position</param>
        /// 
        /// <param name="tpm">tpm of the weather class</param>
        /// 
        /// <param name="tpmLength">tpm length - 1 = number of iteration for next value for normed kti parameter (day in minutes)</param>
        /// 
        /// <param name="ktHour">kthour value for chain adjustment - should resemble and backup from hourly data</param>
        ///
        /// 
        /// <returns></returns>
        private double GetNextKti(double kti, double[,] tpm, int tpmLength, double ktHour, WeatherClass weather, bool usePredefinedRandomNumbers)
        {
            // Hier wird die Ecke in der Markov Chain (kk_n+1 = 1 / kk_n = 0.56) gefunden:
            var zufall = GenerateMarkov(ktHour, weather, usePredefinedRandomNumbers);

            // In der Nähe von kti wird der neue Wert ermittelt
            // We hat a list of normal distribution, starting at all possible kt_n values from 0 to 1, we search for the position in that list
            // the next position after the current kt_n value is the kt_n that we want to return for the next minute.

            var kti100 = (int) Math.Round(kti * 100);
            for (var i = 0; i < tpmLength; i++)
            {
                if (!(zufall < tpm[kti100, i])) continue;
                return i / 100.0;
            }
            // No position found in the row of the tpm
            return 0;
        }

        private double GenerateMarkov(double ktHour, WeatherClass weather, bool usePredefinedRandomNumbers)
        {
            // Generate a random number between 0 and 1
            var zufall = MultipleRandom(1, usePredefinedRandomNumbers);

            // We need a correction of the random generator in case of a cloudless sky
            // with low irradiance
            // This factor should solve some low values, but is as such not needed any more, and the
            // required values to avoid low irradiance have been changed.
            // It is used as backup here.
            if (weather == WeatherClass.Cloudless && ktHour > 0.9) // 0.9 instead of 0.98
            {
                // Multiply three times to get closer to the needed spectrum in case of sky conditions
                // with small beam and larger global irradiance.

                zufall = MultipleRandom(3, usePredefinedRandomNumbers);
            }
            return zufall;
        }

        /// <summary>
        /// Random in closer distance to an arithmetic distribution instead of a disperse distribution
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private double MultipleRandom(int count, bool usePredefinedRandomNumbers)
        {
            double zufall = 0;
            for (var i = 0; i < count; i++)
            {
                zufall += GetNextRandomNumber(usePredefinedRandomNumbers);
            }
            return zufall / (1.0 * count);
        }

        /// <summary>
        /// Next random function, buggy because not normaly distributed between 0 and 1 for small count sizes
        /// The Random static method is not thread safe.
        /// </summary>
        /// <returns></returns>
        double GetNextRandomNumber(bool usePredefinedRandomNumbers)
        {
            //In case it is used, return the next value of the predefined chain.

            if (usePredefinedRandomNumbers)
            {
                var value = PredefinedRandomChain.Values[RandomIndex];
                RandomIndex++;
                if (RandomIndex == 8760)
                {
                    RandomIndex = 0;
                }
                return value;
            }
            return Random.NextDouble();
        }

        private void WriteErrorMessage(string message)
        {
            Console.WriteLine(message + "\nPress any key to exit.");
            Console.ReadKey();
        }
        #endregion
    }
}
