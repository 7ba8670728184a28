// Stand-in for DevExpress.XtraGrid.GridControl and DevExpress.XtraPrinting.TextExportOptions (DevExpress is not
// served by any registry here): a WinForms control holding the rows given as its DataSource, exported as text lines
// or shown in a WinForms print preview.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting
{
    public class TextExportOptions
    {
        public TextExportOptions(string separator)
        {
            Separator = separator;
        }

        public string Separator { get; set; }
    }
}

namespace DevExpress.XtraGrid
{
    public class GridControl : Control
    {
        public object DataSource { get; set; }

        /// <summary>
        /// Unlike DevExpress, which exports what the grid's view shows, this stub writes the raw
        /// values of each DataSource row joined by the separator, one line per row, ignoring
        /// columns and formatting.
        /// </summary>
        public void ExportToText(string path, XtraPrinting.TextExportOptions options)
        {
            File.WriteAllLines(path, GetLines(options.Separator));
        }

        public void ShowPrintPreview()
        {
            var lines = GetLines("\t").ToList();
            using var document = new PrintDocument();
            int printed = 0;
            document.PrintPage += (sender, e) =>
            {
                float y = e.MarginBounds.Top;
                while (printed < lines.Count && y + Font.Height <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(lines[printed++], Font, Brushes.Black, e.MarginBounds.Left, y);
                    y += Font.Height;
                }
                e.HasMorePages = printed < lines.Count;
            };
            document.BeginPrint += (sender, e) => printed = 0;
            using var preview = new PrintPreviewDialog { Document = document };
            preview.ShowDialog(FindForm());
        }

        private IEnumerable<string> GetLines(string separator)
        {
            IEnumerable rows = DataSource switch
            {
                DataTable table => table.DefaultView,
                IEnumerable enumerable => enumerable,
                _ => new object[0]
            };
            foreach (object row in rows)
            {
                IEnumerable<object> values = row switch
                {
                    DataRowView view => view.Row.ItemArray,
                    DataRow dataRow => dataRow.ItemArray,
                    _ => TypeDescriptor.GetProperties(row).Cast<PropertyDescriptor>().Select(p => p.GetValue(row))
                };
                yield return string.Join(separator, values);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>Only the namespace is imported by elmeTia.Utilities; a namespace needs a type to exist.</summary>
    public class LayoutView
    {
    }
}
