using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using QuareTix.MeteoSyn.Api;
using QuareTix.MeteoSyn.Api.Infrastructure;
using QuareTix.MeteoSyn.Properties;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Checks and converts the monthly values typed into a DataImportView. Meteonorm takes the
    /// irradiation as mean daily sums in Wh/m2 and the temperature in degrees Celsius (the units of
    /// LocationWithMonthlyValues), so the typed values are converted from the units the user picked.
    /// A month without irradiation, a value that is no number or lies outside its range, and a
    /// period that is no pair of years are marked in the view; GetDataImportValues then gives None.
    /// </summary>
    public class DataImportPresenter : IDataImportPresenter
    {
        public delegate void InputCancelEventHandler();
        public delegate void InputCorrectEventHandler(LocationWithMonthlyValues values);

        public event InputCancelEventHandler InputCancelClick;
        public event InputCorrectEventHandler InputOkClick;

        /// <summary>Highest monthly mean of the global irradiation, in W/m2 (12 kWh/m2 a day).</summary>
        private const double MaxIrradiationW_m2 = 500;
        private const double MinTemperature = -60;
        private const double MaxTemperature = 60;

        /// <summary>
        /// The one data-input view is handed to a new presenter for each location; only the latest
        /// presenter answers its events.
        /// </summary>
        private static DataImportPresenter _current;

        private readonly IDataImportView _view;
        private readonly LocationWithMonthlyValues _import;
        private readonly List<MonthVals> _months;
        private readonly IrradiationImportConverter _irradiationConverter = new IrradiationImportConverter();
        private readonly TemperatureConverter _temperatureConverter = new TemperatureConverter();
        private IrradiationImportUnit _irradiationUnit = IrradiationImportUnit.Whd_m2;
        private TemperatureUnit _temperatureUnit = TemperatureUnit.Celsius;

        public DataImportPresenter(IDataImportView view, LocationWithMonthlyValues import)
        {
            _view = view;
            _import = import;
            _months = Enumerable.Range(0, 12).Select(m => new MonthVals
            {
                Month = CultureInfo.CurrentUICulture.DateTimeFormat.GetMonthName(m + 1),
                G = import.G[m],
                T = import.T[m] == -999 ? string.Empty : import.T[m].ToString(CultureInfo.CurrentCulture)
            }).ToList();

            var header = new DataTable();
            header.Columns.Add("Name");
            header.Columns.Add("Value");
            header.Rows.Add(Resources.Standort, import.location.Name);
            header.Rows.Add(Resources.Latitude, import.location.Lat.ToString("0.####", CultureInfo.CurrentCulture));
            header.Rows.Add(Resources.Longitude, import.location.Lon.ToString("0.####", CultureInfo.CurrentCulture));

            _current = this;
            _view.Header = header;
            _view.IrradiationUnits = IrradiationImportConverter.AvailableUnits();
            _view.TempUnits = new Dictionary<TemperatureUnit, string>
            {
                { TemperatureUnit.Celsius, "°C" },
                { TemperatureUnit.Fahrenheit, "°F" }
            };
            _view.SetSelectedIrradiationUnit(_irradiationUnit);
            _view.SetSelectedTemperatureUnit(_temperatureUnit);
            _view.TemperatureColIsEditable(true);
            _view.DSource = import.location.DSource;
            _view.Von = string.Empty;
            _view.Bis = string.Empty;
            _view.SetData(_months);

            _view.InputChanged += () => { if (_current == this) Validate(); };
            _view.IrradiationUnitChanged += unit => { if (_current == this) ChangeIrradiationUnit(unit); };
            _view.TempUnitChanged += unit => { if (_current == this) ChangeTemperatureUnit(unit); };
            _view.CancelClick += () => { if (_current == this) InputCancelClick?.Invoke(); };
            Validate();
        }

        /// <summary>
        /// The location with its values in Wh/m2 a day and degrees Celsius, or None while a value is
        /// missing or wrong. Temperatures stay -999 (unknown) when none was typed.
        /// </summary>
        public Maybe<LocationWithMonthlyValues> GetDataImportValues()
        {
            if (!Validate())
            {
                return Maybe<LocationWithMonthlyValues>.None;
            }

            var withTemperature = _view.IsTemperatureWithInput();
            for (var m = 0; m < 12; m++)
            {
                _import.G[m] = _irradiationConverter.Convert(_months[m].G, _irradiationUnit, IrradiationImportUnit.Whd_m2, m);
                _import.T[m] = withTemperature
                    ? _temperatureConverter.Convert(ParseT(_months[m].T), _temperatureUnit, TemperatureUnit.Celsius)
                    : -999;
            }
            _import.IrradiationUnit = IrradiationUnit.Whd_m2;
            _import.TemperatureUnit = TemperatureUnit.Celsius;
            _import.location.DSource = _view.DSource;
            int von, bis;
            if (TryGetPeriod(out von, out bis) && von > 0)
            {
                _import.location.GStart = von;
                _import.location.GEnd = bis;
                if (withTemperature)
                {
                    _import.location.TStart = von;
                    _import.location.TEnd = bis;
                }
            }
            return Maybe<LocationWithMonthlyValues>.Some(_import);
        }

        /// <summary>
        /// Marks each wrong month and the period; true when nothing is marked.
        /// </summary>
        private bool Validate()
        {
            var ok = true;
            var withTemperature = _view.IsTemperatureWithInput();
            for (var m = 0; m < 12; m++)
            {
                var g = _months[m].G;
                string error = null;
                if (g == -999)
                {
                    error = Resources.RS_WertFehlt;
                }
                else if (double.IsNaN(g))
                {
                    error = Resources.RS_KeineZahl;
                }
                else
                {
                    var w_m2 = _irradiationConverter.Convert(g, _irradiationUnit, IrradiationImportUnit.W_m2, m);
                    if (!(w_m2 > 0 && w_m2 <= MaxIrradiationW_m2)) error = Resources.RS_WertAusserhalbDesBereichs;
                }
                ok &= Mark(error, msg => _view.MarkIrradiationError(m, msg), () => _view.ClearIrradiationError(m));

                error = null;
                if (withTemperature)
                {
                    var t = ParseT(_months[m].T);
                    if (string.IsNullOrWhiteSpace(_months[m].T))
                    {
                        error = Resources.RS_WertFehlt;
                    }
                    else if (double.IsNaN(t))
                    {
                        error = Resources.RS_KeineZahl;
                    }
                    else
                    {
                        var celsius = _temperatureConverter.Convert(t, _temperatureUnit, TemperatureUnit.Celsius);
                        if (celsius < MinTemperature || celsius > MaxTemperature) error = Resources.RS_WertAusserhalbDesBereichs;
                    }
                }
                ok &= Mark(error, msg => _view.MarkTemperatureError(m, msg), () => _view.ClearTemperatureError(m));
            }

            int von, bis;
            if (TryGetPeriod(out von, out bis))
            {
                _view.ClearTimespanError();
            }
            else
            {
                _view.MarkTimespanError();
                ok = false;
            }
            return ok;
        }

        private static bool Mark(string error, Action<string> mark, Action clear)
        {
            if (error == null)
            {
                clear();
                return true;
            }
            mark(error);
            return false;
        }

        /// <summary>
        /// The period is optional: both fields empty (0, 0), or two years, the first not after the
        /// second and neither in the future.
        /// </summary>
        private bool TryGetPeriod(out int von, out int bis)
        {
            von = bis = 0;
            if (string.IsNullOrWhiteSpace(_view.Von) && string.IsNullOrWhiteSpace(_view.Bis))
            {
                return true;
            }
            return int.TryParse(_view.Von, out von) && int.TryParse(_view.Bis, out bis)
                   && von >= 1900 && von <= bis && bis <= DateTime.Now.Year;
        }

        private static double ParseT(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? double.NaN : DataImportView.ParseG(text);
        }

        /// <summary>
        /// Converts the typed irradiation to the new unit, month by month.
        /// </summary>
        private void ChangeIrradiationUnit(IrradiationImportUnit unit)
        {
            foreach (var m in Enumerable.Range(0, 12).Where(m => _months[m].G != -999 && !double.IsNaN(_months[m].G)))
            {
                _months[m].G = Math.Round(_irradiationConverter.Convert(_months[m].G, _irradiationUnit, unit, m), 3);
            }
            _irradiationUnit = unit;
            _view.SetData(_months);
            Validate();
        }

        private void ChangeTemperatureUnit(TemperatureUnit unit)
        {
            foreach (var month in _months)
            {
                var t = ParseT(month.T);
                if (!double.IsNaN(t))
                {
                    month.T = Math.Round(_temperatureConverter.Convert(t, _temperatureUnit, unit), 2).ToString(CultureInfo.CurrentCulture);
                }
            }
            _temperatureUnit = unit;
            _view.SetData(_months);
            Validate();
        }
    }
}
