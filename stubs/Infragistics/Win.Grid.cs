// Stand-in for the Infragistics WinForms grid (Infragistics.Win.UltraWinGrid.UltraGrid with its layout,
// bands, columns, rows, cells and appearances), the calc manager and the editor data filters, written
// from the station list and the database check-up that use them. The grid shows its rows in a
// DataGridView: one band per element type of the data source, one column per public property (keys
// compared ignoring case), list properties as child bands that a click on the "+" opens; a cell's value
// is read from and written to the bound object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Infragistics.Win
{
    public enum TextTrimming { Default, EllipsisCharacter }

    public enum Alpha { Default, UseAlphaLevel }

    public enum ConversionDirection { EditorToDisplay, DisplayToEditor }

    /// <summary>Converts a value between the editor and its display.</summary>
    public interface IEditorDataFilter
    {
        object Convert(EditorDataFilterConvertArgs conversionArgs);
    }

    public class EditorDataFilterConvertArgs
    {
        public EditorDataFilterConvertArgs(object value, ConversionDirection direction)
        {
            Value = value;
            Direction = direction;
        }

        public object Value { get; set; }
        public ConversionDirection Direction { get; }
        public bool Handled { get; set; }
    }

    /// <summary>A part of a control's surface: the point it was found at and the objects it shows.</summary>
    public class UIElement
    {
        private readonly Func<Point, object[]> _hitTest;
        private readonly object[] _context;

        internal UIElement(Func<Point, object[]> hitTest, params object[] context)
        {
            _hitTest = hitTest;
            _context = context;
        }

        /// <summary>the element under the point, holding what is drawn there (e.g. the grid row)</summary>
        public UIElement ElementFromPoint(Point point)
        {
            return new UIElement(_hitTest, _hitTest(point));
        }

        /// <summary>the object of the given type that this element shows, or null</summary>
        public object GetContext(Type type)
        {
            return _context.FirstOrDefault(c => c != null && type.IsInstanceOfType(c));
        }
    }
}

namespace Infragistics.Win.UltraWinCalcManager
{
    public enum CalcFrequency { Automatic, Manual }

    /// <summary>Holds the calc settings of a grid; no formula is evaluated.</summary>
    public class UltraCalcManager : Component, ISupportInitialize
    {
        public UltraCalcManager()
        {
        }

        public UltraCalcManager(IContainer container)
        {
            container?.Add(this);
        }

        public Control ContainingControl { get; set; }
        public CalcFrequency CalcFrequency { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum AutoFitStyle { None, ResizeAllColumns }
    public enum AllowAddNew { Default, No, Yes }
    public enum AllowRowSummaries { Default, False, True }
    public enum AllowColSizing { Default, None, Free }
    public enum CellClickAction { Default, RowSelect, EditAndSelectText }
    public enum HeaderClickAction { Default, Select, SortMulti }
    public enum RowSizing { Default, Fixed }
    public enum SelectType { Default, None, Single }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }
    public enum ScrollStyle { Deferred, Immediate }
    public enum Activation { AllowEdit, NoEdit, Disabled }
    public enum PerformAutoSizeType { None, VisibleRows }
    public enum ColumnStyle { Default, DropDownValidate }

    public delegate void CellEventHandler(object sender, CellEventArgs e);

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell)
        {
            Cell = cell;
        }

        public UltraGridCell Cell { get; }
    }

    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout)
        {
            Layout = layout;
        }

        public UltraGridLayout Layout { get; }
    }

    /// <summary>Caption and place of a column or band header.</summary>
    public class HeaderBase
    {
        public string Caption { get; set; }
        public int VisiblePosition { get; set; }
        public bool Activated { get; set; }
    }

    public class UltraGridOverride
    {
        public Appearance ActiveCellAppearance { get; set; } = new Appearance();
        public Appearance ActiveRowAppearance { get; set; } = new Appearance();
        public Appearance CellAppearance { get; set; } = new Appearance();
        public Appearance RowAlternateAppearance { get; set; } = new Appearance();
        public Appearance RowAppearance { get; set; } = new Appearance();
        public Appearance SelectedRowAppearance { get; set; } = new Appearance();
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public AllowAddNew AllowAddNew { get; set; }
        public AllowRowSummaries AllowRowSummaries { get; set; }
        public AllowColSizing AllowColSizing { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public int CellPadding { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public RowSizing RowSizing { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeRow { get; set; }
    }

    public class GroupByBox
    {
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance BandLabelAppearance { get; set; } = new Appearance();
        public Appearance PromptAppearance { get; set; } = new Appearance();
    }

    public class UltraGridLayout
    {
        private readonly UltraGrid _grid;

        internal UltraGridLayout(UltraGrid grid)
        {
            _grid = grid;
            Bands = new BandsCollection(this);
            UIElement = new UIElement(grid.RowAt);
        }

        public UIElementBorderStyle BorderStyle { get; set; }
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public Appearance Appearance { get; set; } = new Appearance();
        public AutoFitStyle AutoFitStyle { get; set; }
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public BandsCollection Bands { get; }
        public UIElement UIElement { get; }

        /// <summary>fits the column widths to their contents</summary>
        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType autoSizeType)
        {
            _grid.AutoResizeColumns();
        }

        internal UltraGrid Grid => _grid;
    }

    public class BandsCollection : IEnumerable<UltraGridBand>
    {
        private readonly List<UltraGridBand> _bands = new List<UltraGridBand>();

        internal BandsCollection(UltraGridLayout layout)
        {
            _bands.Add(new UltraGridBand(layout, string.Empty, null));
        }

        public UltraGridBand this[int index] => _bands[index];

        public UltraGridBand this[string key] =>
            _bands.FirstOrDefault(b => string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("no band " + key);

        public int Count => _bands.Count;

        public IEnumerator<UltraGridBand> GetEnumerator() => _bands.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Add(UltraGridBand band) => _bands.Add(band);

        internal void RemoveBelowRoot() => _bands.RemoveRange(1, _bands.Count - 1);
    }

    /// <summary>The columns of one element type; a band below the root holds a list property's elements.</summary>
    public class UltraGridBand
    {
        internal UltraGridBand(UltraGridLayout layout, string key, UltraGridBand parentBand)
        {
            Layout = layout;
            Key = key;
            ParentBand = parentBand;
            Columns = new ColumnsCollection(this);
            Header.Caption = key;
        }

        public string Key { get; internal set; }
        public ColumnsCollection Columns { get; }
        public UltraGridLayout Layout { get; }
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public HeaderBase Header { get; } = new HeaderBase();
        public bool HeaderVisible { get; set; }
        public UltraGridBand ParentBand { get; }

        internal Type ItemType { get; set; }

        /// <summary>the visible columns in display order</summary>
        internal List<UltraGridColumn> VisibleColumns() =>
            Columns.Where(c => !c.Hidden).Select((c, i) => new { c, i })
                .OrderBy(x => x.c.Header.VisiblePosition).ThenBy(x => x.i).Select(x => x.c).ToList();

        /// <summary>columns for the item type's public properties (kept where the key exists), list properties as child bands</summary>
        internal void Bind(Type itemType)
        {
            ItemType = itemType;
            var properties = ItemProperties(itemType);
            Columns.RemoveBound(properties.Cast<PropertyDescriptor>().Select(p => p.Name));
            foreach (PropertyDescriptor property in properties)
            {
                var listType = ListElementType(property.PropertyType);
                if (listType != null)
                {
                    var child = new UltraGridBand(Layout, property.Name, this) { Property = property };
                    Layout.Bands.Add(child);
                    child.Bind(listType);
                    continue;
                }
                var column = Columns.Exists(property.Name) ? Columns[property.Name] : Columns.Add(property.Name);
                column.Property = property;
            }
        }

        internal PropertyDescriptor Property { get; private set; }

        internal IEnumerable<UltraGridBand> ChildBands() => Layout.Bands.Where(b => b.ParentBand == this);

        private static PropertyDescriptorCollection ItemProperties(Type itemType)
        {
            if (itemType.IsPrimitive || itemType == typeof(string) || itemType == typeof(decimal))
                return new PropertyDescriptorCollection(new PropertyDescriptor[] { new SelfDescriptor(itemType) });
            return TypeDescriptor.GetProperties(itemType);
        }

        private static Type ListElementType(Type type)
        {
            if (type == typeof(string) || type.IsArray || !typeof(IList).IsAssignableFrom(type)) return null;
            return GenericElementType(type) ?? type.GetProperty("Item", new[] { typeof(int) })?.PropertyType ?? typeof(object);
        }

        /// <summary>T of an IEnumerable&lt;T&gt;, else null</summary>
        internal static Type GenericElementType(Type type) =>
            new[] { type }.Concat(type.GetInterfaces())
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];

        /// <summary>the element itself, as the one column "Value" of a list of plain values</summary>
        private class SelfDescriptor : PropertyDescriptor
        {
            private readonly Type _type;

            public SelfDescriptor(Type type) : base("Value", null)
            {
                _type = type;
            }

            public override Type ComponentType => typeof(object);
            public override bool IsReadOnly => true;
            public override Type PropertyType => _type;
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => component;
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => throw new NotSupportedException();
            public override bool ShouldSerializeValue(object component) => false;
        }
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly List<UltraGridColumn> _columns = new List<UltraGridColumn>();
        private readonly UltraGridBand _band;

        internal ColumnsCollection(UltraGridBand band)
        {
            _band = band;
        }

        public UltraGridColumn this[string key] =>
            _columns.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("Key not found: " + key, nameof(key));

        public UltraGridColumn this[int index] => _columns[index];

        public int Count => _columns.Count;

        /// <summary>adds an unbound column</summary>
        public UltraGridColumn Add(string key)
        {
            var column = new UltraGridColumn(_band, key);
            _columns.Add(column);
            return column;
        }

        public bool Exists(string key) => _columns.Any(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<UltraGridColumn> GetEnumerator() => _columns.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void RemoveBound(IEnumerable<string> keep)
        {
            var names = new HashSet<string>(keep, StringComparer.OrdinalIgnoreCase);
            _columns.RemoveAll(c => c.Property != null && !names.Contains(c.Key));
        }
    }

    public class UltraGridColumn
    {
        internal UltraGridColumn(UltraGridBand band, string key)
        {
            Band = band;
            Key = key;
            Header.Caption = key;
            Header.VisiblePosition = band.Columns.Count;
        }

        public string Key { get; }
        public UltraGridBand Band { get; }
        public bool Hidden { get; set; }
        public int Width { get; set; }
        public string Format { get; set; }
        public HeaderBase Header { get; } = new HeaderBase();
        public Appearance CellAppearance { get; set; } = new Appearance();
        public IComparer SortComparer { get; set; }
        public Activation CellActivation { get; set; }
        public ValueList ValueList { get; set; }
        public ColumnStyle Style { get; set; }

        internal PropertyDescriptor Property { get; set; }
    }

    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly List<UltraGridRow> _rows;

        internal RowsCollection(List<UltraGridRow> rows)
        {
            _rows = rows;
        }

        public UltraGridRow this[int index] => _rows[index];

        public int Count => _rows.Count;

        public IEnumerator<UltraGridRow> GetEnumerator() => _rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal List<UltraGridRow> List => _rows;
    }

    public class UltraGridRow
    {
        private CellsCollection _cells;
        private List<UltraGridChildBand> _childBands;

        internal UltraGridRow(UltraGridBand band, object listObject, UltraGridRow parentRow)
        {
            Band = band;
            ListObject = listObject;
            ParentRow = parentRow;
        }

        public UltraGridBand Band { get; }
        public object ListObject { get; }
        public UltraGridRow ParentRow { get; }

        public CellsCollection Cells => _cells ?? (_cells = new CellsCollection(this));

        /// <summary>one child band a list property of the element, with a row for each of its items</summary>
        public IEnumerable<UltraGridChildBand> ChildBands => _childBands ?? (_childBands = Band.ChildBands()
            .Select(b => new UltraGridChildBand(b, ((b.Property.GetValue(ListObject) as IEnumerable) ?? new object[0])
                .Cast<object>().Select(o => new UltraGridRow(b, o, this)).ToList()))
            .ToList());

        public bool HasChild() => ChildBands.Any(b => b.Rows.Count > 0);

        /// <summary>makes this row the grid's active (selected) row and shows it</summary>
        public void Activate() => Band.Layout.Grid.ActivateRow(this);

        internal bool Expanded { get; set; }
    }

    public class UltraGridChildBand
    {
        internal UltraGridChildBand(UltraGridBand band, List<UltraGridRow> rows)
        {
            Band = band;
            Rows = new RowsCollection(rows);
        }

        public string Key => Band.Key;
        public UltraGridBand Band { get; }
        public RowsCollection Rows { get; }
    }

    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow _row;
        private readonly Dictionary<UltraGridColumn, UltraGridCell> _cells = new Dictionary<UltraGridColumn, UltraGridCell>();

        internal CellsCollection(UltraGridRow row)
        {
            _row = row;
        }

        public UltraGridCell this[string key] => this[_row.Band.Columns[key]];

        public UltraGridCell this[UltraGridColumn column]
        {
            get
            {
                if (!_cells.TryGetValue(column, out var cell))
                    _cells[column] = cell = new UltraGridCell(_row, column);
                return cell;
            }
        }

        public int Count => _row.Band.Columns.Count;

        public IEnumerator<UltraGridCell> GetEnumerator() => _row.Band.Columns.Select(c => this[c]).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class UltraGridCell
    {
        private object _unboundValue;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            Row = row;
            Column = column;
        }

        public UltraGridRow Row { get; }
        public UltraGridColumn Column { get; }
        public Appearance Appearance { get; set; } = new Appearance();
        public ValueList ValueList { get; set; }
        public bool Hidden { get; set; }
        public Activation? Activation { get; set; }
        public string ToolTipText { get; set; }

        /// <summary>the bound object's property value; setting it writes it back</summary>
        public object Value
        {
            get => Column.Property != null ? Column.Property.GetValue(Row.ListObject) : _unboundValue;
            set
            {
                if (Column.Property != null)
                {
                    var type = Nullable.GetUnderlyingType(Column.Property.PropertyType) ?? Column.Property.PropertyType;
                    if (value != null && !type.IsInstanceOfType(value))
                        value = value is IConvertible ? System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture) : value;
                    Column.Property.SetValue(Row.ListObject, value);
                }
                else
                {
                    _unboundValue = value;
                }
                Row.Band.Layout.Grid.InvalidateRow(Row);
            }
        }

        /// <summary>the shown text: a value list item's display text, else the value in the column's format</summary>
        public string Text
        {
            get
            {
                var value = Value;
                var list = ValueList ?? Column.ValueList;
                if (list != null)
                {
                    var item = list.ValueListItems.FirstOrDefault(i => Equals(i.DataValue, value));
                    if (item != null) return item.DisplayText;
                }
                if (value == null) return string.Empty;
                if (!string.IsNullOrEmpty(Column.Format) && value is IFormattable formattable)
                    return formattable.ToString(Column.Format, CultureInfo.CurrentCulture);
                return value.ToString();
            }
        }

        internal bool Editable =>
            (Activation ?? Column.CellActivation) == UltraWinGrid.Activation.AllowEdit
            && Row.Band.Layout.Override.CellClickAction != CellClickAction.RowSelect
            && (Column.Property == null || !Column.Property.IsReadOnly);
    }

    /// <summary>A grid of bound rows, shown in a DataGridView: the root band's rows, each open row followed by a header and the rows of its child bands.</summary>
    public class UltraGrid : Control, ISupportInitialize
    {
        private readonly DataGridView _view;
        private readonly List<object> _shown = new List<object>();
        private List<UltraGridColumn> _headerColumns = new List<UltraGridColumn>();
        private RowsCollection _rows = new RowsCollection(new List<UltraGridRow>());
        private object _dataSource;
        private int _updates;
        private bool _hasChildren;
        private UltraGridColumn _sortColumn;
        private bool _sortDescending;
        private ComboBox _dropDown;

        public UltraGrid()
        {
            DisplayLayout = new UltraGridLayout(this);
            _view = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                BackgroundColor = SystemColors.Window,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
            };
            _view.CellValueNeeded += (s, e) => e.Value = CellText(e.RowIndex, e.ColumnIndex);
            _view.CellValuePushed += (s, e) => PushText(e.RowIndex, e.ColumnIndex, e.Value as string);
            _view.CellFormatting += (s, e) => FormatCell(e);
            _view.CellBeginEdit += (s, e) => e.Cancel = !(CellAt(e.RowIndex, e.ColumnIndex)?.Editable ?? false)
                                                       || CellAt(e.RowIndex, e.ColumnIndex)?.ValueList != null
                                                       || CellAt(e.RowIndex, e.ColumnIndex)?.Column.ValueList != null;
            _view.CellClick += (s, e) => CellClicked(e.RowIndex, e.ColumnIndex);
            _view.CellToolTipTextNeeded += (s, e) => e.ToolTipText = CellAt(e.RowIndex, e.ColumnIndex)?.ToolTipText;
            _view.ColumnHeaderMouseClick += (s, e) => SortBy(e.ColumnIndex);
            _view.MouseClick += (s, e) => OnMouseClick(e);
            _view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            _view.KeyDown += (s, e) => OnKeyDown(e);
            _view.DataError += (s, e) => e.ThrowException = false;
            Controls.Add(_view);
        }

        public UltraGridLayout DisplayLayout { get; }
        public TextRenderingMode TextRenderingMode { get; set; }
        public UltraWinCalcManager.UltraCalcManager CalcManager { get; set; }

        /// <summary>the root band's rows (in sort order)</summary>
        public RowsCollection Rows => _rows;

        public UltraGridRow ActiveRow { get; private set; }

        public event CellEventHandler AfterCellUpdate;

        public event InitializeLayoutEventHandler InitializeLayout;

        /// <summary>a list (or list source); one row per element, then InitializeLayout</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                var root = DisplayLayout.Bands[0];
                DisplayLayout.Bands.RemoveBelowRoot();
                ActiveRow = null;
                if (value == null)
                {
                    _rows = new RowsCollection(new List<UltraGridRow>());
                    Render();
                    return;
                }
                var list = ListBindingHelper.GetList(value) as IEnumerable ?? new object[0];
                root.Key = ListBindingHelper.GetListName(value, null);
                root.Bind(UltraGridBand.GenericElementType(value.GetType()) ?? ListBindingHelper.GetListItemType(value));
                _rows = new RowsCollection(list.Cast<object>().Select(o => new UltraGridRow(root, o, null)).ToList());
                _sortColumn = null;
                BeginUpdate();
                InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(DisplayLayout));
                EndUpdate();
            }
        }

        public void BeginUpdate() => _updates++;

        public void EndUpdate()
        {
            if (_updates > 0) _updates--;
            if (_updates == 0) Render();
        }

        public void BeginInit() => BeginUpdate();

        public void EndInit() => EndUpdate();

        /// <summary>reads the values of all rows again</summary>
        public override void Refresh()
        {
            Render();
            base.Refresh();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            _view.Font = Font;
        }

        internal void AutoResizeColumns() => _view.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);

        internal object[] RowAt(Point point)
        {
            var hit = _view.HitTest(point.X, point.Y);
            if (hit.RowIndex < 0 || hit.RowIndex >= _shown.Count) return new object[0];
            return new[] { _shown[hit.RowIndex], hit.ColumnIndex >= 0 ? CellAt(hit.RowIndex, hit.ColumnIndex) : null };
        }

        internal void ActivateRow(UltraGridRow row)
        {
            ActiveRow = row;
            for (var parent = row.ParentRow; parent != null; parent = parent.ParentRow)
            {
                if (!parent.Expanded)
                {
                    parent.Expanded = true;
                    Render();
                }
            }
            var index = _shown.IndexOf(row);
            if (index < 0 || index >= _view.RowCount) return;
            _view.ClearSelection();
            _view.Rows[index].Selected = true;
            var first = _view.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible);
            if (first != null) _view.CurrentCell = _view.Rows[index].Cells[first.Index];
            if (index < _view.FirstDisplayedScrollingRowIndex || index >= _view.FirstDisplayedScrollingRowIndex + _view.DisplayedRowCount(false))
                _view.FirstDisplayedScrollingRowIndex = index;
        }

        internal void InvalidateRow(UltraGridRow row)
        {
            if (_updates > 0) return;
            var index = _shown.IndexOf(row);
            if (index >= 0 && index < _view.RowCount) _view.InvalidateRow(index);
        }

        /// <summary>builds the shown rows and the columns from the bands (the root band's visible columns give the header)</summary>
        private void Render()
        {
            if (_updates > 0) return;
            var root = DisplayLayout.Bands[0];
            _hasChildren = root.ChildBands().Any();
            _headerColumns = root.VisibleColumns();
            _shown.Clear();
            foreach (var row in _rows) AddShown(row);
            var width = Math.Max(_headerColumns.Count,
                _shown.OfType<UltraGridBand>().Select(b => b.VisibleColumns().Count).DefaultIfEmpty(0).Max()) + (_hasChildren ? 1 : 0);
            _view.RowCount = 0;
            while (_view.ColumnCount > width) _view.Columns.RemoveAt(_view.ColumnCount - 1);
            while (_view.ColumnCount < width) _view.Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.Programmatic });
            var fill = DisplayLayout.AutoFitStyle == AutoFitStyle.ResizeAllColumns;
            for (var i = 0; i < width; i++)
            {
                var viewColumn = _view.Columns[i];
                var column = ColumnOf(root, i);
                viewColumn.HeaderText = column?.Header.Caption ?? string.Empty;
                if (_hasChildren && i == 0)
                {
                    viewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    viewColumn.Width = 22;
                    continue;
                }
                viewColumn.AutoSizeMode = fill ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
                if (fill) viewColumn.FillWeight = Math.Max(1, column?.Width > 0 ? column.Width : 100);
                else viewColumn.Width = column?.Width > 0 ? column.Width : 90;
                viewColumn.HeaderCell.SortGlyphDirection = column != null && column == _sortColumn
                    ? (_sortDescending ? SortOrder.Descending : SortOrder.Ascending) : SortOrder.None;
            }
            var header = root.Override.HeaderAppearance;
            _view.EnableHeadersVisualStyles = header.BackColor.IsEmpty;
            if (!header.BackColor.IsEmpty) _view.ColumnHeadersDefaultCellStyle.BackColor = header.BackColor;
            if (!header.ForeColor.IsEmpty) _view.ColumnHeadersDefaultCellStyle.ForeColor = header.ForeColor;
            _view.RowCount = _shown.Count;
            var active = ActiveRow;
            if (active != null && _shown.Contains(active)) ActivateRow(active);
            else _view.ClearSelection();
            _view.Invalidate();
        }

        private void AddShown(UltraGridRow row)
        {
            _shown.Add(row);
            if (!row.Expanded) return;
            foreach (var child in row.ChildBands.Where(b => b.Rows.Count > 0))
            {
                _shown.Add(child.Band);
                foreach (var childRow in child.Rows) AddShown(childRow);
            }
        }

        private UltraGridColumn ColumnOf(UltraGridBand band, int viewColumn)
        {
            var index = viewColumn - (_hasChildren ? 1 : 0);
            var columns = band == DisplayLayout.Bands[0] ? _headerColumns : band.VisibleColumns();
            return index >= 0 && index < columns.Count ? columns[index] : null;
        }

        private UltraGridCell CellAt(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || rowIndex >= _shown.Count || !(_shown[rowIndex] is UltraGridRow row)) return null;
            var column = ColumnOf(row.Band, columnIndex);
            return column == null ? null : row.Cells[column];
        }

        private static int Depth(UltraGridBand band) => band.ParentBand == null ? 0 : 1 + Depth(band.ParentBand);

        private object CellText(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || rowIndex >= _shown.Count) return null;
            var item = _shown[rowIndex];
            if (_hasChildren && columnIndex == 0)
                return item is UltraGridRow row && row.HasChild() ? (row.Expanded ? "−" : "+") : string.Empty;
            if (item is UltraGridBand band)
            {
                var column = ColumnOf(band, columnIndex);
                var caption = column?.Header.Caption ?? string.Empty;
                return columnIndex == (_hasChildren ? 1 : 0) ? new string(' ', 2 * Depth(band)) + band.Key + ": " + caption : caption;
            }
            var cell = CellAt(rowIndex, columnIndex);
            if (cell == null || cell.Hidden) return string.Empty;
            try
            {
                var text = cell.Text;
                return columnIndex == (_hasChildren ? 1 : 0) ? new string(' ', 2 * Depth(cell.Row.Band)) + text : text;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private void PushText(int rowIndex, int columnIndex, string text)
        {
            var cell = CellAt(rowIndex, columnIndex);
            if (cell == null || !cell.Editable) return;
            try
            {
                var type = cell.Column.Property?.PropertyType ?? typeof(string);
                var converter = TypeDescriptor.GetConverter(Nullable.GetUnderlyingType(type) ?? type);
                cell.Value = string.IsNullOrEmpty(text) && !type.IsValueType ? null : converter.ConvertFromString(null, CultureInfo.CurrentCulture, text);
                AfterCellUpdate?.Invoke(this, new CellEventArgs(cell));
            }
            catch (Exception)
            {
                // text that does not convert to the column's type leaves the value as it was
            }
        }

        private void FormatCell(DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _shown.Count) return;
            var over = DisplayLayout.Override;
            if (_shown[e.RowIndex] is UltraGridBand band)
            {
                var header = band.Override.HeaderAppearance;
                e.CellStyle.BackColor = header.BackColor.IsEmpty ? SystemColors.ControlLight : header.BackColor;
                e.CellStyle.ForeColor = header.ForeColor.IsEmpty ? SystemColors.ControlText : header.ForeColor;
                e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
                return;
            }
            var row = (UltraGridRow)_shown[e.RowIndex];
            var rowLook = e.RowIndex % 2 == 1 ? over.RowAlternateAppearance : over.RowAppearance;
            var cell = CellAt(e.RowIndex, e.ColumnIndex);
            var back = cell != null && !cell.Appearance.BackColor.IsEmpty ? cell.Appearance.BackColor : rowLook.BackColor;
            var fore = cell != null && !cell.Appearance.ForeColor.IsEmpty ? cell.Appearance.ForeColor : rowLook.ForeColor;
            if (!back.IsEmpty) e.CellStyle.BackColor = back;
            if (!fore.IsEmpty) e.CellStyle.ForeColor = fore;
            var selected = over.SelectedRowAppearance.BackColor.IsEmpty ? over.ActiveRowAppearance : over.SelectedRowAppearance;
            if (!selected.BackColor.IsEmpty) e.CellStyle.SelectionBackColor = selected.BackColor;
            e.CellStyle.SelectionForeColor = selected.ForeColor.IsEmpty ? e.CellStyle.ForeColor : selected.ForeColor;
            var align = cell?.Column.CellAppearance.TextHAlign ?? HAlign.Left;
            e.CellStyle.Alignment = align == HAlign.Right ? DataGridViewContentAlignment.MiddleRight
                : align == HAlign.Center ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleLeft;
        }

        /// <summary>a click opens or closes a row's child bands (first column), or drops down an editable cell's value list</summary>
        private void CellClicked(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || rowIndex >= _shown.Count) return;
            if (_shown[rowIndex] is UltraGridRow row)
            {
                ActiveRow = row;
                if (_hasChildren && columnIndex == 0 && row.HasChild())
                {
                    row.Expanded = !row.Expanded;
                    Render();
                    return;
                }
            }
            var cell = CellAt(rowIndex, columnIndex);
            var list = cell?.ValueList ?? cell?.Column.ValueList;
            if (cell == null || list == null || !cell.Editable || cell.Hidden) return;
            ShowDropDown(cell, list, _view.GetCellDisplayRectangle(columnIndex, rowIndex, false));
        }

        private void ShowDropDown(UltraGridCell cell, ValueList list, Rectangle bounds)
        {
            _dropDown?.Dispose();
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = bounds, DisplayMember = nameof(ValueListItem.DisplayText) };
            _dropDown = combo;
            combo.Items.AddRange(list.ValueListItems.Cast<object>().ToArray());
            combo.SelectedItem = list.ValueListItems.FirstOrDefault(i => Equals(i.DataValue, cell.Value));
            combo.SelectionChangeCommitted += (s, e) =>
            {
                if (combo.SelectedItem is ValueListItem item)
                {
                    cell.Value = item.DataValue;
                    AfterCellUpdate?.Invoke(this, new CellEventArgs(cell));
                }
                BeginInvoke((Action)combo.Dispose);
            };
            combo.LostFocus += (s, e) => BeginInvoke((Action)combo.Dispose);
            _view.Controls.Add(combo);
            combo.Focus();
            combo.DroppedDown = true;
        }

        /// <summary>a header click sorts the root band's rows by that column (again: the other way), with its SortComparer on the cells</summary>
        private void SortBy(int columnIndex)
        {
            var column = ColumnOf(DisplayLayout.Bands[0], columnIndex);
            if (column == null || DisplayLayout.Override.HeaderClickAction == HeaderClickAction.Select) return;
            _sortDescending = column == _sortColumn && !_sortDescending;
            _sortColumn = column;
            IComparer comparer = column.SortComparer ?? Comparer<UltraGridCell>.Create((a, b) => Comparer.Default.Compare(a.Value, b.Value));
            var sorted = _rows.List.OrderBy(r => r.Cells[column], Comparer<UltraGridCell>.Create((a, b) =>
            {
                try { return comparer.Compare(a, b); }
                catch (Exception) { return string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase); }
            })).ToList();
            if (_sortDescending) sorted.Reverse();
            _rows.List.Clear();
            _rows.List.AddRange(sorted);
            Render();
        }
    }
}
