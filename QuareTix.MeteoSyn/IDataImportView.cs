/*
 * Contract for a view that edits monthly irradiation and temperature values. It takes the values
 * through SetData and holds Von, Bis, DSource, a header table and maps of unit names. It raises
 * events on cancel and on changes to input, data or units.
 */
namespace QuareTix.MeteoSyn
{
    using System.Collections.Generic;
    using System.Data;

    using QuareTix.MeteoSyn.Api;

    public interface IDataImportView
    {
        event DataImportView.CancelEventHandler CancelClick;
        event DataImportView.DataChangedEventHandler DataChanged;
        event DataImportView.InputChangedEventHandler InputChanged;
        event DataImportView.IrradiationUnitChangedEventHandler IrradiationUnitChanged;
        event DataImportView.TemperatureUnitChangedEventHandler TempUnitChanged;
        
        string Bis { get; set; }
        string DSource { get; set; }
        DataTable Header { get; set; }
        Dictionary<IrradiationImportUnit, string> IrradiationUnits { get; set; }
        Dictionary<TemperatureUnit, string> TempUnits { get; set; }
        string Von { get; set; }

        void ClearIrradiationError(int month);
        void ClearTemperatureError(int month);
        void ClearTimespanError();

        bool IsTemperatureWithInput();

        /// <summary>
        /// Errors are marked and cleared per month index, plus one timespan error, so a caller
        /// validating several months can flag and reset each one on its own.
        /// </summary>
        void MarkIrradiationError(int month, string msg);
        void MarkTemperatureError(int month, string msg);
        void MarkTimespanError();

        void SetData(List<MonthVals> months);
        void SetSelectedIrradiationUnit(IrradiationImportUnit selectedIrradiationUnit);
        void SetSelectedTemperatureUnit(TemperatureUnit selectedTempUnit);

        void TemperatureColIsEditable(bool editable);
    }
}
