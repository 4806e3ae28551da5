// Stand-in for ComponentOne's C1FlexGrid (not served): a grid of cells whose row 0 holds the column
// captions, loading CSV files and, through ExcelDataReader, .xls files, saving CSV or custom-separated
// text, sorting, painting its cells and editing one on a double-click. Only what the project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum FileFormatEnum { TextComma, TextCustom }

    [Flags]
    public enum FileFlags { None = 0, IncludeFixedCells = 1 }

    [Flags]
    public enum SortFlags { None = 0, Ascending = 1, Descending = 2 }

    public class Column
    {
        private readonly C1FlexGrid _grid;
        internal int Width = 85;

        internal Column(C1FlexGrid grid)
        {
            _grid = grid;
        }

        public string Name { get; set; }

        public Type DataType { get; set; }

        /// <summary>The caption is the text of this column's cell in row 0.</summary>
        public string Caption
        {
            get { return _grid.Rows.Count > 0 ? Convert.ToString(_grid[0, _grid.Columns.IndexOf(this)]) : string.Empty; }
            set { if (_grid.Rows.Count > 0) _grid[0, _grid.Columns.IndexOf(this)] = value; }
        }
    }

    public class RowCollection
    {
        private readonly C1FlexGrid _grid;
        /// <summary>
        /// Starts at 0 fixed rows, as the grid starts with no rows or columns, unlike C1FlexGrid,
        /// which by default has one fixed row and one fixed column.
        /// </summary>
        private int _iFixed;

        internal RowCollection(C1FlexGrid grid)
        {
            _grid = grid;
            DefaultSize = 17;
        }

        public int DefaultSize { get; set; }

        public int Count
        {
            get { return _grid.Cells.Count; }
            set
            {
                while (_grid.Cells.Count > value) _grid.Cells.RemoveAt(_grid.Cells.Count - 1);
                while (_grid.Cells.Count < value) _grid.Cells.Add(new object[_grid.Columns.Count]);
                _grid.Invalidate();
            }
        }

        /// <summary>The fixed rows are the header rows at the top; there are always at least that many rows.</summary>
        public int Fixed
        {
            get { return _iFixed; }
            set
            {
                _iFixed = value;
                if (Count < value) Count = value;
            }
        }

        public void Add()
        {
            Count = Count + 1;
        }

        public void Remove(int iRow)
        {
            _grid.Cells.RemoveAt(iRow);
            _grid.Invalidate();
        }
    }

    public class ColumnCollection
    {
        private readonly C1FlexGrid _grid;

        internal ColumnCollection(C1FlexGrid grid)
        {
            _grid = grid;
        }

        public int Count
        {
            get { return _grid.Columns.Count; }
            set
            {
                if (value <= _grid.LeftCol) _grid.LeftCol = 0;
                while (_grid.Columns.Count > value) _grid.Columns.RemoveAt(_grid.Columns.Count - 1);
                while (_grid.Columns.Count < value) _grid.Columns.Add(new Column(_grid));
                for (int i = 0; i < _grid.Cells.Count; i++)
                {
                    object[] cells = _grid.Cells[i];
                    Array.Resize(ref cells, value);
                    _grid.Cells[i] = cells;
                }
                _grid.Invalidate();
            }
        }

        public Column Add()
        {
            Count = Count + 1;
            return _grid.Columns[Count - 1];
        }
    }

    public class C1FlexGrid : Control, ISupportInitialize
    {
        internal readonly List<object[]> Cells = new List<object[]>();
        internal readonly List<Column> Columns = new List<Column>();
        private string _sColumnInfo;
        private bool _bRedraw = true;
        private int _iTopRow;
        internal int LeftCol;
        private TextBox _txtEditor;
        private int _iEditRow, _iEditCol;

        public C1FlexGrid()
        {
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
            ClipSeparators = "\t\n";
            BackColor = SystemColors.Window;
            DoubleBuffered = true;
        }

        public RowCollection Rows { get; private set; }

        public ColumnCollection Cols { get; private set; }

        public bool ExtendLastCol { get; set; }

        /// <summary>
        /// Only stored, never bound, unlike C1FlexGrid, which fills its rows and columns from the
        /// data source it is given.
        /// </summary>
        public object DataSource { get; set; }

        /// <summary>The first character separates columns, the second rows, in TextCustom files.</summary>
        public string ClipSeparators { get; set; }

        /// <summary>The designer's column layout; its first number is the number of columns.</summary>
        public string ColumnInfo
        {
            get { return _sColumnInfo; }
            set
            {
                _sColumnInfo = value;
                Cols.Count = int.Parse(value.Split(',')[0], CultureInfo.InvariantCulture);
            }
        }

        public bool Redraw
        {
            get { return _bRedraw; }
            set
            {
                _bRedraw = value;
                if (value) Invalidate();
            }
        }

        public object this[int iRow, int iCol]
        {
            get { return Cells[iRow][iCol]; }
            set
            {
                Cells[iRow][iCol] = value;
                if (_bRedraw) Invalidate();
            }
        }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>Reads a comma-separated file into the grid from row 0, as many columns as its widest line.</summary>
        public void LoadGrid(string sFileName, FileFormatEnum format)
        {
            // The format argument is ignored and the text is always split on commas, unlike
            // C1FlexGrid, which splits TextCustom files on ClipSeparators.
            Fill(ParseText(File.ReadAllText(sFileName), ','));
        }

        /// <summary>Reads the first sheet of an Excel file into the grid from row 0.</summary>
        public void LoadExcel(string sFileName)
        {
            List<object[]> table = new List<object[]>();
            using (FileStream stream = File.OpenRead(sFileName))
            using (ExcelDataReader.IExcelDataReader reader = ExcelDataReader.ExcelReaderFactory.CreateReader(stream))
            {
                while (reader.Read())
                {
                    object[] cells = new object[reader.FieldCount];
                    for (int i = 0; i < cells.Length; i++) cells[i] = reader.GetValue(i);
                    table.Add(cells);
                }
            }
            Fill(table);
        }

        /// <summary>
        /// Writes the rows (the fixed ones only with IncludeFixedCells) as CSV, or for TextCustom with
        /// the ClipSeparators characters; a field holding a separator, quote or line break is quoted.
        /// </summary>
        public void SaveGrid(string sFileName, FileFormatEnum format, FileFlags flags)
        {
            string sColSep = format == FileFormatEnum.TextCustom ? ClipSeparators.Substring(0, 1) : ",";
            string sRowSep = format == FileFormatEnum.TextCustom ? ClipSeparators.Substring(1, 1) : "\r\n";
            StringBuilder sb = new StringBuilder();
            for (int iRow = (flags & FileFlags.IncludeFixedCells) != 0 ? 0 : Rows.Fixed; iRow < Cells.Count; iRow++)
            {
                sb.Append(string.Join(sColSep, Cells[iRow].Select(cell => Quote(CellText(cell), sColSep, sRowSep))));
                sb.Append(sRowSep);
            }
            File.WriteAllText(sFileName, sb.ToString());
        }

        /// <summary>Orders the rows below the fixed ones by one column, numbers as numbers.</summary>
        public void Sort(SortFlags order, int iCol)
        {
            List<object[]> rows = Cells.Skip(Rows.Fixed).ToList();
            rows = (order & SortFlags.Descending) != 0
                ? rows.OrderByDescending(cells => cells[iCol], Comparer<object>.Create(CompareCells)).ToList()
                : rows.OrderBy(cells => cells[iCol], Comparer<object>.Create(CompareCells)).ToList();
            Cells.RemoveRange(Rows.Fixed, rows.Count);
            Cells.AddRange(rows);
            if (_bRedraw) Invalidate();
        }

        public void AutoSizeCols()
        {
            for (int iCol = 0; iCol < Columns.Count; iCol++)
            {
                Columns[iCol].Width = 20 + Cells.Select(cells => TextRenderer.MeasureText(CellText(cells[iCol]), Font).Width).DefaultIfEmpty(45).Max();
            }
            Invalidate();
        }

        private void Fill(List<object[]> table)
        {
            Cells.Clear();
            Cols.Count = table.Count == 0 ? 0 : table.Max(cells => cells.Length);
            foreach (object[] cells in table)
            {
                object[] row = new object[Columns.Count];
                cells.CopyTo(row, 0);
                Cells.Add(row);
            }
            _iTopRow = LeftCol = 0;
            Invalidate();
        }

        private static int CompareCells(object a, object b)
        {
            double dA, dB;
            bool bA = double.TryParse(CellText(a), NumberStyles.Float, CultureInfo.InvariantCulture, out dA);
            bool bB = double.TryParse(CellText(b), NumberStyles.Float, CultureInfo.InvariantCulture, out dB);
            if (bA && bB) return dA.CompareTo(dB);
            if (bA != bB) return bA ? -1 : 1;
            return string.Compare(CellText(a), CellText(b), StringComparison.OrdinalIgnoreCase);
        }

        private static string CellText(object cell)
        {
            return Convert.ToString(cell, CultureInfo.InvariantCulture);
        }

        private static string Quote(string sField, string sColSep, string sRowSep)
        {
            if (sField.IndexOfAny((sColSep + sRowSep + "\"\r\n").ToCharArray()) < 0) return sField;
            return "\"" + sField.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>Splits text into rows of fields; a quoted field may hold separators, doubled quotes and line breaks.</summary>
        private static List<object[]> ParseText(string sText, char cSep)
        {
            List<object[]> table = new List<object[]>();
            List<object> row = new List<object>();
            StringBuilder field = new StringBuilder();
            bool bQuoted = false;
            for (int i = 0; i < sText.Length; i++)
            {
                char c = sText[i];
                if (bQuoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < sText.Length && sText[i + 1] == '"') field.Append(sText[++i]);
                    else bQuoted = false;
                }
                else if (c == '"') bQuoted = true;
                else if (c == cSep)
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < sText.Length && sText[i + 1] == '\n') i++;
                    row.Add(field.ToString());
                    field.Clear();
                    table.Add(row.ToArray());
                    row.Clear();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                table.Add(row.ToArray());
            }
            return table;
        }

        private int RowHeight
        {
            get { return Math.Max(Rows.DefaultSize, Font.Height + 4); }
        }

        private Rectangle CellBounds(int iRow, int iCol)
        {
            int x = Columns.Skip(LeftCol).Take(iCol - LeftCol).Sum(column => column.Width);
            int y = (iRow < Rows.Fixed ? iRow : iRow - _iTopRow) * RowHeight;
            int iWidth = ExtendLastCol && iCol == Columns.Count - 1 ? Math.Max(Columns[iCol].Width, ClientSize.Width - x) : Columns[iCol].Width;
            return new Rectangle(x, y, iWidth, RowHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!_bRedraw) return;
            for (int iRow = 0; iRow < Cells.Count; iRow++)
            {
                if (iRow >= Rows.Fixed && iRow < Rows.Fixed + _iTopRow) continue;
                for (int iCol = LeftCol; iCol < Columns.Count; iCol++)
                {
                    Rectangle bounds = CellBounds(iRow, iCol);
                    if (bounds.Top > ClientSize.Height) return;
                    if (iRow < Rows.Fixed) e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
                    TextRenderer.DrawText(e.Graphics, CellText(Cells[iRow][iCol]), Font, bounds, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
        }

        /// <summary>The wheel scrolls the rows below the fixed ones; with Shift held it scrolls the columns.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if ((ModifierKeys & Keys.Shift) != 0) LeftCol = Math.Max(0, Math.Min(Columns.Count - 1, LeftCol - Math.Sign(e.Delta)));
            else _iTopRow = Math.Max(0, Math.Min(Cells.Count - Rows.Fixed - 1, _iTopRow - Math.Sign(e.Delta) * 3));
            Invalidate();
        }

        /// <summary>A double-click on a data cell opens a text box over it; Enter or leaving it keeps the text.</summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int iRow = e.Y / RowHeight < Rows.Fixed ? e.Y / RowHeight : e.Y / RowHeight + _iTopRow;
            int iCol = LeftCol;
            while (iCol < Columns.Count && CellBounds(iRow, iCol).Right <= e.X) iCol++;
            if (iRow < Rows.Fixed || iRow >= Cells.Count || iCol >= Columns.Count) return;
            _iEditRow = iRow;
            _iEditCol = iCol;
            _txtEditor = new TextBox { Bounds = CellBounds(iRow, iCol), Text = CellText(Cells[iRow][iCol]) };
            _txtEditor.Leave += (sender, args) => EndEdit();
            _txtEditor.KeyDown += (sender, args) => { if (args.KeyCode == Keys.Enter) EndEdit(); };
            Controls.Add(_txtEditor);
            _txtEditor.Focus();
        }

        private void EndEdit()
        {
            if (_txtEditor == null) return;
            TextBox txtEditor = _txtEditor;
            _txtEditor = null;
            this[_iEditRow, _iEditCol] = txtEditor.Text;
            Controls.Remove(txtEditor);
            txtEditor.Dispose();
        }
    }
}
