/*
 * Shows a grid either as a print preview or as a semicolon-separated text file chosen in a save
 * dialog, and reports the export result through Cl_Message.Messages.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Layout;

namespace elmeTia.Utilities
{
    public class Cl_GridManager
    {
        /// <summary>
        /// Export do pliku CSV
        /// </summary>
        /// <param name="vrpGrid">GridControl</param>
        /// <param name="vrpPrint">True:podgląd wydruku / False: eksport do pliku</param>
        public static void Export(GridControl vrpGrid, bool vrpPrint)
        {
            //Wydruk
            if (vrpPrint)
            {
                // The print path returns right after the preview, without a dialog or a message.
                vrpGrid.ShowPrintPreview();
                return;
            }
            
            // eksport do csv
            else
            {
                SaveFileDialog fcStandardDialog = new SaveFileDialog();
                fcStandardDialog.Filter = "Pliki CSV(*.csv)|*.csv|Wszystkie pliki(*.*)|*.*";
                fcStandardDialog.ShowDialog();
                fcStandardDialog.OverwritePrompt = false;
                string vrlSciezka = fcStandardDialog.FileName;

                // An empty FileName means no file was chosen, so nothing is exported and no
                // message is shown.
                if (vrlSciezka.Length > 0)
                {
                    try
                    {
                        // Cells are separated by ';' rather than commas.
                        vrpGrid.ExportToText(vrlSciezka, new DevExpress.XtraPrinting.TextExportOptions(";"));
                        Cl_Message.Messages.Message("Eksport do pliku: " + vrlSciezka + " zakończył się powodzeniem.", E_WhitespaceCharacterType.Dot);
                    }
                    catch
                    {
                        // Any exception during export only produces an error box; the exception is
                        // not passed on.
                        Cl_Message.Messages.Error("Eksport nie powiódł się.", E_WhitespaceCharacterType.Dot);
                    }
                }
            }
        }
    }
}
