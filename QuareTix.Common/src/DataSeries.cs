/*
 * Collects sampled values for one quantity, folds them into written entries with a chosen
 * aggregation, and derives a yearly value and plot points from those entries. Calls run in this
 * order: Prepare, then repeated Log calls each group closed by Write, then Finish and
 * PreparePlotting. Log buffers value and duration pairs, and Write reduces that buffer to one
 * entry of the written array and starts a new buffer. The later methods aggregate ranges of
 * written entries through CalculateSIValue. When LoggingEnabled is false, Prepare, Log, Write and
 * Finish return at once and leave the arrays unset.
 */
using QuareTix.Common.UnitConversion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareTix.Common
{
    public class DataSeries
    {
        /// <summary>
        /// Counts Log calls since the last Write and is also the next free slot in both log
        /// buffers.
        /// </summary>
        int _logIndex = 0;
        /// <summary>
        /// Counts written entries so far and is the next slot in _writtenValues.
        /// </summary>
        int _writeIndex = 0; 
        double[] _loggedValues = null;
        int[] _loggedIntervals = null;
        double[] _writtenValues = null;
        /// <summary>
        /// Duration of one written entry, which PreparePlotting uses to group written entries into
        /// plot points.
        /// </summary>
        int _writeInterval = 0;

        public string Id { get; private set; }
        public Quantity Quantity { get; private set; }
        public Guid Style
        {
            get;
            set;
        }
        public bool LoggingEnabled
        {
            get;
            set;
        }
        public DataSeriesAggregation Aggregation { get; set; }
        public double NullValue { get; set; }
        public double YearlyValue { get; private set; }

        public double[] PlottingValues { get; private set; }
        public double Intervall { get; set; }
        public int StartTime { get; private set; }
        public int StopTime { get; private set; }

        public int PlottingCount 
        {
            get
            {
                return PlottingValues.Length;
            }
        }
        
        public double MinPlottingValue { get; set; }
        public double MaxPlottingValue { get; set; }

        public DataSeries(string id, Quantity quantity, DataSeriesAggregation aggregation)
        {
            Id = id;
            Quantity = quantity;
            LoggingEnabled = true;
            Aggregation = aggregation;
            // NullValue starts as the Offset of the quantity's standard unit, and Write stores it
            // when nothing usable was logged.
            NullValue = UnitConvert.GetStandardUnit(quantity).Offset;
        }

        /// <summary>
        /// Prepare must have run first with a nonzero writeInterval, or the division below throws.
        /// Each plot point aggregates logCountPerWriteInterval consecutive written entries. For
        /// example, interval 3600 and write interval 900 give 4 entries per point, and startTime
        /// 7200 starts at entry (7200/3600)*4 = 8, so the first point covers entries 8 to 11. The
        /// point count is (stopTime - startTime) / interval, truncated.
        /// </summary>
        public void PreparePlotting(int startTime, int stopTime, int interval)
        {
            PlottingValues = new double[(stopTime - startTime) / interval];

            Intervall = interval;
            StartTime = startTime;
            StopTime = stopTime;

            int logCountPerWriteInterval = interval / _writeInterval;

            int fromIndex = ((StartTime / interval) * logCountPerWriteInterval);
            int toIndex = fromIndex + logCountPerWriteInterval - 1;

            double maxPlottingValue = double.MinValue;
            double minPlottingValue = double.MaxValue;

            for (int i = 0; i < PlottingValues.Length; i++)
            {
                // A point whose aggregate is NaN keeps the array default of 0 and does not move
                // the running min or max.
                if (!double.IsNaN(CalculateUserValue(fromIndex, toIndex)))
                {
                    PlottingValues[i] = CalculateUserValue(fromIndex, toIndex);

                    if (PlottingValues[i] > maxPlottingValue) 
                    {
                        maxPlottingValue = PlottingValues[i];
                    }

                    if (PlottingValues[i] < minPlottingValue)
                    {
                        minPlottingValue = PlottingValues[i];
                    }
                }

                fromIndex = fromIndex + logCountPerWriteInterval;
                toIndex = toIndex + logCountPerWriteInterval;
            }

            // For Sum, the axis limits come from the per-point sums padded by 10 percent, and a
            // non-negative minimum falls back to the smallest single written entry. For other
            // aggregations, the limits use the extremes over all written entries with 1 percent
            // padding, and a non-negative minimum is left unscaled.
            if (Aggregation == DataSeriesAggregation.Sum ) 
            {
                MaxPlottingValue = maxPlottingValue * 1.1;

                if (minPlottingValue < 0)
                {
                    MinPlottingValue = minPlottingValue * 1.1;
                }
                else
                {
                    MinPlottingValue = UnitConvert.ToUserValue(this.CalculateSIValue(0, _writtenValues.Count() - 1, DataSeriesAggregation.Min), this.Quantity);
                }
            }
            else
            {
                MaxPlottingValue = UnitConvert.ToUserValue(this.CalculateSIValue(0, _writtenValues.Count() - 1, DataSeriesAggregation.Max), this.Quantity) * 1.01;
                double minValue = UnitConvert.ToUserValue(this.CalculateSIValue(0, _writtenValues.Count() - 1, DataSeriesAggregation.Min), this.Quantity);
                MinPlottingValue = minValue < 0 ? minValue * 1.01 : minValue;
            }
        }

        /// <summary>
        /// Maps a time range in seconds to written entries by spreading a 365-day year evenly over
        /// them. With 8760 entries, each covers 31536000 / 8760 = 3600 seconds, so 7200 to 10800
        /// selects entry 2 only. Integer division makes stopTime exclusive, and the result is
        /// formatted with zero decimal places.
        /// </summary>
        public string GetUserValue(int startTime, int stopTime)
        {
            int log_secs = 365 * 24 * 60 * 60 / _writtenValues.Count();

            int fromIndex = Convert.ToInt32(startTime / log_secs);
            int toIndex = Convert.ToInt32(stopTime / log_secs - 1);

            return UnitConvert.ToUserValueAndUnitWithDecimalPlaces(CalculateSIValue(fromIndex, toIndex, Aggregation), this.Quantity, 0);                        
        }

        private double CalculateUserValue(int fromIndex, int toIndex)
        {
            return UnitConvert.ToUserValue(this.CalculateSIValue(fromIndex, toIndex, Aggregation), Quantity);
        }

        /// <summary>
        /// Sets YearlyValue by aggregating every written entry. With no writes, Min and Max would
        /// fail on an empty sequence, so they yield NullValue instead. In that case Sum yields 0
        /// and Average divides zero by zero, giving NaN.
        /// </summary>
        public void Finish() 
        { 
            if (!this.LoggingEnabled)
                return;

            if (_writeIndex == 0 && (Aggregation == DataSeriesAggregation.Min || Aggregation == DataSeriesAggregation.Max))
            {
                this.YearlyValue = NullValue;
                return;
            }

            this.YearlyValue = this.CalculateSIValue(0, _writeIndex - 1, Aggregation); 
        }

        /// <summary>
        /// Aggregates the inclusive range fromIndex..toIndex of _writtenValues, and Skip and Take
        /// clip that range to the array. Average divides the sum by toIndex - fromIndex + 1, and
        /// None always yields 0.
        /// </summary>
        private double CalculateSIValue(int fromIndex, int toIndex, DataSeriesAggregation aggregation)
        {            
            switch (aggregation)
            {
                case DataSeriesAggregation.None:
                    {
                        return 0;
                    }
                case DataSeriesAggregation.Min:
                    {
                        return _writtenValues.Skip(fromIndex).Take(toIndex - fromIndex + 1).Min();
                    }
                case DataSeriesAggregation.Max:
                    {
                        return _writtenValues.Skip(fromIndex).Take(toIndex - fromIndex + 1).Max();
                    }
                case DataSeriesAggregation.Sum:
                    {
                        return _writtenValues.Skip(fromIndex).Take(toIndex - fromIndex + 1).Sum();
                    }
                case DataSeriesAggregation.Average:
                    {
                        return _writtenValues.Skip(fromIndex).Take(toIndex - fromIndex + 1).Sum() / (toIndex - fromIndex + 1);
                    }
                default:
                    {
                        throw new Exception("Not supported Aggregation: " + Aggregation.ToString());
                    }                
            }
        }

        /// <summary>
        /// Resets both counters and allocates fresh buffers. maxLogCount bounds the Log calls
        /// between two Writes and maxWriteCount bounds the Write calls; going past either makes the
        /// array stores throw.
        /// </summary>
        public void Prepare(int maxLogCount, int maxWriteCount, int writeInterval)
        {
            if (!this.LoggingEnabled)
                return;

            _logIndex = 0;
            _writeIndex = 0;
            _writeInterval = writeInterval;
            _loggedValues = new double[maxLogCount];
            _loggedIntervals = new int[maxLogCount];
            _writtenValues = new double[maxWriteCount];
        }

        /// <summary>
        /// interval is the duration this value holds for, and only Average uses it, as a weight.
        /// </summary>
        public void Log(double value, int interval)
        {
            if (!this.LoggingEnabled)
                return;

            _loggedValues[_logIndex] = value;
            _loggedIntervals[_logIndex] = interval;

            _logIndex++;
        }

        public void Write()
        {
            if (!this.LoggingEnabled)
                return;

            double writeValue = 0;

            // Every aggregation except None ignores logged NaN values, and if none remain the
            // entry becomes NullValue.
            switch (Aggregation)
            {
                case DataSeriesAggregation.None:
                    {
                        writeValue = NullValue;
                        break;
                    }
                case DataSeriesAggregation.Min:
                    {
                        IEnumerable<double> values = _loggedValues.Take(_logIndex).Where(x => !double.IsNaN(x));
                        writeValue = values.Count() > 0 ? values.Min() : NullValue;
                        break;
                    }
                case DataSeriesAggregation.Max:
                    {
                        IEnumerable<double> values = _loggedValues.Take(_logIndex).Where(x => !double.IsNaN(x));
                        writeValue = values.Count() > 0 ? values.Max() : NullValue;
                        break;
                    }
                case DataSeriesAggregation.Sum:
                    {
                        IEnumerable<double> values = _loggedValues.Take(_logIndex).Where(x => !double.IsNaN(x));
                        writeValue = values.Count() > 0 ? values.Sum() : NullValue;
                        break;
                    }
                // Computes a time-weighted mean: values 10 for 2 and 20 for 6 give (20 + 120) / 8
                // = 17.5.
                case DataSeriesAggregation.Average:
                    {
                        writeValue = 0;
                        int intervalSum = 0;

                        for (int i = 0; i < _logIndex; i++)
                        {
                            if (!double.IsNaN(_loggedValues[i]))
                            {
                                writeValue += _loggedValues[i] * _loggedIntervals[i];
                                intervalSum += _loggedIntervals[i];
                            }
                        }

                        writeValue = intervalSum > 0 ? writeValue / intervalSum : NullValue;
                        break;
                    }
                default:
                    {
                        throw new Exception("Not supported Aggregation: " + Aggregation.ToString());
                    }
            }

            _writtenValues[_writeIndex] = writeValue;

            _writeIndex++;
            // Resetting the index starts the next write interval with an empty buffer; the old log
            // slots are overwritten later, not cleared.
            _logIndex = 0;
        }
    }
}
