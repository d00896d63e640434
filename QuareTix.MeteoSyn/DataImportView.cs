using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using QuareTix.MeteoSyn.Api;

namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Entry of twelve monthly values (global irradiation and temperature) in a unit the user picks,
    /// with the measuring period and the data source. GMapInterpolationView shows it in place of the
    /// map. A typed value is written into the MonthVals handed in by SetData: G as a number (-999 when
    /// the cell is empty, NaN when it is no number), T as the text typed. HasErrors tells whether a
    /// month or the period is marked.
    /// </summary>
    public class DataImportView : UserControl, IDataImportView
    {
        public delegate void CancelEventHandler();
        public delegate void DataChangedEventHandler();
        public delegate void InputChangedEventHandler();
        public delegate void IrradiationUnitChangedEventHandler(IrradiationImportUnit unit);
        public delegate void TemperatureUnitChangedEventHandler(TemperatureUnit unit);

        public event CancelEventHandler CancelClick;
        public event DataChangedEventHandler DataChanged;
        public event InputChangedEventHandler InputChanged;
        public event IrradiationUnitChangedEventHandler IrradiationUnitChanged;
        public event TemperatureUnitChangedEventHandler TempUnitChanged;

        private const int ColG = 1;
        private const int ColT = 2;
        private static readonly Color ErrorColor = Color.MistyRose;

        private readonly DataGridView gridHeader = new DataGridView();
        private readonly DataGridView gridMonths = new DataGridView();
        private readonly ComboBox cbIrradiationUnit = new ComboBox { Name = "cbIrradiationUnit" };
        private readonly ComboBox cbTempUnit = new ComboBox { Name = "cbTempUnit" };
        private readonly TextBox tbVon = new TextBox();
        private readonly TextBox tbBis = new TextBox();
        private readonly TextBox tbDSource = new TextBox();
        private readonly Label lbIrradiationUnit = new Label();
        private readonly Label lbTempUnit = new Label();
        private readonly Label lbVon = new Label();
        private readonly Label lbBis = new Label();
        private readonly Label lbDSource = new Label();

        private readonly HashSet<string> _errors = new HashSet<string>();
        private List<MonthVals> _months = new List<MonthVals>();
        private Dictionary<IrradiationImportUnit, string> _irradiationUnits;
        private Dictionary<TemperatureUnit, string> _tempUnits;
        private DataTable _header;
        private bool _filling;

        public DataImportView()
        {
            Name = "DataImportView";
            Size = new Size(340, 480);

            gridHeader.SetBounds(0, 0, 340, 72);
            gridHeader.ReadOnly = true;
            gridHeader.AllowUserToAddRows = false;
            gridHeader.ColumnHeadersVisible = false;
            gridHeader.RowHeadersVisible = false;
            gridHeader.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridHeader.ScrollBars = ScrollBars.None;
            gridHeader.RowTemplate.Height = 22;

            gridMonths.Name = "gridMonths";
            gridMonths.SetBounds(0, 80, 340, 292);
            gridMonths.AllowUserToAddRows = false;
            gridMonths.AllowUserToDeleteRows = false;
            gridMonths.RowHeadersVisible = false;
            gridMonths.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridMonths.Columns.Add("Month", "");
            gridMonths.Columns.Add("G", "");
            gridMonths.Columns.Add("T", "");
            gridMonths.Columns[0].ReadOnly = true;
            foreach (DataGridViewColumn column in gridMonths.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            gridMonths.CellValueChanged += (s, e) => CellChanged(e.RowIndex, e.ColumnIndex);
            gridMonths.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape) CancelClick?.Invoke();
            };

            lbIrradiationUnit.SetBounds(0, 383, 110, 20);
            cbIrradiationUnit.SetBounds(115, 380, 120, 21);
            cbIrradiationUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            cbIrradiationUnit.SelectionChangeCommitted += (s, e) =>
                IrradiationUnitChanged?.Invoke(((KeyValuePair<IrradiationImportUnit, string>)cbIrradiationUnit.SelectedItem).Key);
            lbTempUnit.SetBounds(0, 408, 110, 20);
            cbTempUnit.SetBounds(115, 405, 120, 21);
            cbTempUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            cbTempUnit.SelectionChangeCommitted += (s, e) =>
                TempUnitChanged?.Invoke(((KeyValuePair<TemperatureUnit, string>)cbTempUnit.SelectedItem).Key);

            lbVon.SetBounds(0, 433, 40, 20);
            tbVon.SetBounds(45, 430, 60, 20);
            lbBis.SetBounds(115, 433, 40, 20);
            tbBis.SetBounds(160, 430, 60, 20);
            tbVon.TextChanged += (s, e) => RaiseInputChanged();
            tbBis.TextChanged += (s, e) => RaiseInputChanged();
            lbDSource.SetBounds(0, 455, 110, 20);
            tbDSource.SetBounds(115, 452, 225, 20);

            var resources = new ComponentResourceManager(typeof(DataImportView));
            resources.ApplyResources(gridMonths.Columns[0], "colMonth");
            resources.ApplyResources(gridMonths.Columns[1], "colG");
            resources.ApplyResources(gridMonths.Columns[2], "colT");
            resources.ApplyResources(lbIrradiationUnit, "lbIrradiationUnit");
            resources.ApplyResources(lbTempUnit, "lbTempUnit");
            lbVon.Text = Properties.Resources.Zeitraum_Von;
            lbBis.Text = Properties.Resources.Zeitraum_Bis;
            lbDSource.Text = Properties.Resources.Datasource;

            Controls.AddRange(new Control[]
            {
                gridHeader, gridMonths, lbIrradiationUnit, cbIrradiationUnit, lbTempUnit, cbTempUnit,
                lbVon, tbVon, lbBis, tbBis, lbDSource, tbDSource
            });
        }

        /// <summary>
        /// True while a month or the period is marked as wrong.
        /// </summary>
        public bool HasErrors => _errors.Count > 0;

        public string Von
        {
            get => tbVon.Text;
            set => SetSilently(tbVon, value);
        }

        public string Bis
        {
            get => tbBis.Text;
            set => SetSilently(tbBis, value);
        }

        public string DSource
        {
            get => tbDSource.Text;
            set => tbDSource.Text = value;
        }

        /// <summary>
        /// Name/value rows about the location, shown above the months.
        /// </summary>
        public DataTable Header
        {
            get => _header;
            set
            {
                _header = value;
                gridHeader.DataSource = value;
                gridHeader.ClearSelection();
            }
        }

        public Dictionary<IrradiationImportUnit, string> IrradiationUnits
        {
            get => _irradiationUnits;
            set
            {
                _irradiationUnits = value;
                cbIrradiationUnit.DataSource = value.ToList();
                cbIrradiationUnit.DisplayMember = "Value";
            }
        }

        public Dictionary<TemperatureUnit, string> TempUnits
        {
            get => _tempUnits;
            set
            {
                _tempUnits = value;
                cbTempUnit.DataSource = value.ToList();
                cbTempUnit.DisplayMember = "Value";
            }
        }

        public void ClearIrradiationError(int month) => Mark(month, ColG, null);

        public void ClearTemperatureError(int month) => Mark(month, ColT, null);

        public void ClearTimespanError()
        {
            _errors.Remove("period");
            tbVon.BackColor = tbBis.BackColor = SystemColors.Window;
        }

        public bool IsTemperatureWithInput()
        {
            return _months.Any(m => !string.IsNullOrWhiteSpace(m.T));
        }

        public void MarkIrradiationError(int month, string msg) => Mark(month, ColG, msg);

        public void MarkTemperatureError(int month, string msg) => Mark(month, ColT, msg);

        public void MarkTimespanError()
        {
            _errors.Add("period");
            tbVon.BackColor = tbBis.BackColor = ErrorColor;
        }

        /// <summary>
        /// Shows the months; edits are written back into these objects.
        /// </summary>
        public void SetData(List<MonthVals> months)
        {
            _months = months;
            _filling = true;
            gridMonths.Rows.Clear();
            foreach (var m in months)
            {
                gridMonths.Rows.Add(m.Month, FormatG(m.G), m.T);
            }
            _filling = false;
        }

        public void SetSelectedIrradiationUnit(IrradiationImportUnit selectedIrradiationUnit)
        {
            cbIrradiationUnit.SelectedIndex = _irradiationUnits.Keys.ToList().IndexOf(selectedIrradiationUnit);
        }

        public void SetSelectedTemperatureUnit(TemperatureUnit selectedTempUnit)
        {
            cbTempUnit.SelectedIndex = _tempUnits.Keys.ToList().IndexOf(selectedTempUnit);
        }

        public void TemperatureColIsEditable(bool editable)
        {
            gridMonths.Columns[ColT].ReadOnly = !editable;
            cbTempUnit.Enabled = editable;
        }

        private static string FormatG(double g)
        {
            return g == -999 || double.IsNaN(g) ? string.Empty : g.ToString("0.###", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A number in the user's culture, else in the invariant one; -999 for an empty cell and NaN
        /// for text that is no number.
        /// </summary>
        internal static double ParseG(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return -999;
            double value;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return double.NaN;
        }

        private void CellChanged(int row, int column)
        {
            if (_filling || row < 0 || row >= _months.Count) return;
            var text = Convert.ToString(gridMonths.Rows[row].Cells[column].Value);
            if (column == ColG) _months[row].G = ParseG(text);
            if (column == ColT) _months[row].T = text;
            RaiseInputChanged();
        }

        private void RaiseInputChanged()
        {
            if (_filling) return;
            InputChanged?.Invoke();
            DataChanged?.Invoke();
        }

        private void Mark(int month, int column, string msg)
        {
            if (month < 0 || month >= gridMonths.Rows.Count) return;
            var cell = gridMonths.Rows[month].Cells[column];
            var key = column + ":" + month;
            if (msg == null) _errors.Remove(key);
            else _errors.Add(key);
            cell.Style.BackColor = msg == null ? SystemColors.Window : ErrorColor;
            cell.ToolTipText = msg ?? string.Empty;
        }

        private void SetSilently(TextBox box, string value)
        {
            _filling = true;
            box.Text = value;
            _filling = false;
        }
    }
}
