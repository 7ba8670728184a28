/*
 * Drives the library's message boxes, exception handlers, grid export and print preview end to
 * end, answering each window through the Dialogs helper as a user would. Dialogs.Run starts the
 * answerer before the call, answers windows in the order they open and returns what each one
 * showed, so the answers must be listed in that order. The GUI collection groups these tests with
 * the licence tests, which also answer dialogs. The event-log tests use a fresh random program
 * name and message, so entries from earlier runs cannot match.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using elmeTia.Utilities.ExceptionHandler;
using elmeTia.Utilities.Utilities;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    [Collection("GUI")]
    public class GuiTests
    {
        /// <summary>
        /// Cl_ProgramName supplies the caption the first test expects on every box,
        /// elmeTia_Utilities.
        /// </summary>
        private readonly Cl_ProgramMessages vrcMessages = new Cl_ProgramMessages(new Cl_ProgramName());

        [Fact]
        public void Message_error_and_warning_show_the_text_with_its_end_mark_under_the_program_name()
        {
            // The three calls open three boxes one after another, and each Press("OK") closes one
            // so the next can open. Message gets the default dot, Error the requested exclamation
            // mark, and Warning keeps its own question mark without adding another.
            Dialogs.Run(() => { vrcMessages.Message("Zapisano"); vrcMessages.Error("Błąd zapisu", E_WhitespaceCharacterType.ExclamationMark); vrcMessages.Warning("Uwaga?"); return 0; },
                out var seen, Dialogs.Press("OK"), Dialogs.Press("OK"), Dialogs.Press("OK"));

            Assert.All(seen, s => Assert.Equal("elmeTia_Utilities", s.Caption));
            Assert.Equal(new[] { "Zapisano.", "Błąd zapisu!", "Uwaga?" }, seen.Select(s => s.Text));
            Assert.Equal(new[] { "Information", "Error", "Warning" }, seen.Select(s => s.Alert));
        }

        [Fact]
        public void Question_returns_the_users_answer()
        {
            // Question adds a question mark and maps Yes to true and No to false.
            Assert.True(Dialogs.Run(() => vrcMessages.Question("Kontynuować"), out var seen, Dialogs.Press("Yes")));
            Assert.Equal("Kontynuować?", seen[0].Text);
            Assert.False(Dialogs.Run(() => vrcMessages.Question("Kontynuować"), out _, Dialogs.Press("No")));
        }

        [Fact]
        public void Message_from_another_thread_is_shown_through_the_owner_form()
        {
            // An owner form runs a message loop on its own STA thread while the message is sent
            // from the test thread. The answer records the thread that handled the box, and the
            // test expects the UI thread.
            using var vrlReady = new ManualResetEventSlim();
            Form vrlOwner = null;
            var vrlUiThread = new Thread(() =>
            {
                vrlOwner = new Form { Text = "Okno programu" };
                vrlOwner.Shown += (s, e) => vrlReady.Set();
                Application.Run(vrlOwner);
            });
            vrlUiThread.SetApartmentState(ApartmentState.STA);
            vrlUiThread.Start();
            // Waits until the owner is shown, so its handle exists before OwnerForm is set and
            // Invoke is used on it.
            vrlReady.Wait(TimeSpan.FromSeconds(30));
            try
            {
                vrcMessages.OwnerForm = vrlOwner;
                int vrlShownOn = 0;
                // The match skips the owner form, which is also visible in Application.OpenForms,
                // so only the message box is answered.
                var vrlAnswer = Dialogs.Answer(f => { vrlShownOn = Thread.CurrentThread.ManagedThreadId; Dialogs.Press("OK")(f); }, f => f != vrlOwner);
                vrcMessages.Message("Z wątku");
                Assert.Equal("Z wątku.", vrlAnswer.Result.Text);
                Assert.Equal(vrlUiThread.ManagedThreadId, vrlShownOn);
            }
            finally
            {
                // Closing through Invoke ends Application.Run on the UI thread, which lets Join
                // return.
                vrlOwner.Invoke(new Action(vrlOwner.Close));
                vrlUiThread.Join();
            }
        }

        [Fact]
        public void Message_box_handler_shows_a_warning_for_invalid_operation_and_an_error_otherwise()
        {
            // The handler picks the icon by exception type: InvalidOperationException gives a
            // warning and IOException an error, and each text gets a dot.
            var vrlHandler = new Cl_SimpleMessageBoxHandler(vrcMessages);
            Dialogs.Run(() => { vrlHandler.HandleException(new InvalidOperationException("Nie teraz")); vrlHandler.HandleException(new IOException("Brak dysku")); return 0; },
                out var seen, Dialogs.Press("OK"), Dialogs.Press("OK"));

            Assert.Equal(new[] { "Warning", "Error" }, seen.Select(s => s.Alert));
            Assert.Equal(new[] { "Nie teraz.", "Brak dysku." }, seen.Select(s => s.Text));
        }

        [Fact]
        public void Standard_log_shows_the_error_and_writes_it_to_the_event_log()
        {
            // A random source name per run, plus a random message, lets Single below find exactly
            // this run's entry.
            var vrlProgram = new TestProgram("elmeTiaTest" + Guid.NewGuid().ToString("N").Substring(0, 8));
            var vrlLog = new Cl_StandardLog(vrlProgram, new Cl_ProgramMessages(vrlProgram));
            string vrlMessage = "Awaria " + Guid.NewGuid();

            Dialogs.Run(() => { vrlLog.HandleException(new IOException(vrlMessage)); return 0; }, out var seen, Dialogs.Press("OK"));

            Assert.Equal(vrlMessage + ".", seen[0].Text);
            // LogNameFromSourceName looks up, on the local machine ("."), which log the source was
            // registered in.
            using var vrlEventLog = new EventLog(EventLog.LogNameFromSourceName(vrlProgram.ProgramName, "."));
            EventLogEntry vrlEntry = vrlEventLog.Entries.Cast<EventLogEntry>().Single(e => e.Message.Contains(vrlMessage));
            Assert.Equal(EventLogEntryType.Error, vrlEntry.EntryType);
        }

        [Fact]
        public void Event_log_handler_writes_invalid_operation_as_a_warning()
        {
            var vrlProgram = new TestProgram("elmeTiaTest" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // The test answers no dialog; it reads the entry back and expects
            // InvalidOperationException to be logged as a Warning.
            new Cl_EventLogHandler(vrlProgram).HandleException(new InvalidOperationException("Ostrzeżenie testowe"));

            using var vrlEventLog = new EventLog(EventLog.LogNameFromSourceName(vrlProgram.ProgramName, "."));
            Assert.Equal(EventLogEntryType.Warning, vrlEventLog.Entries.Cast<EventLogEntry>().Single(e => e.Message.Contains("Ostrzeżenie testowe")).EntryType);
        }

        [Fact]
        public void Grid_export_writes_the_rows_to_the_chosen_csv_file_and_reports_success()
        {
            var vrlTable = new DataTable();
            vrlTable.Columns.Add("Symbol");
            vrlTable.Columns.Add("Ilosc", typeof(int));
            vrlTable.Rows.Add("TOW-1", 5);
            vrlTable.Rows.Add("TOW-2", 12);
            string vrlPath = Path.Combine(Path.GetTempPath(), "eksport-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                // With false, Export writes a file. The first window is the save dialog, answered
                // by typing the path, and the second is the success box. The CSV holds only the
                // data rows, with fields separated by semicolons and no header line.
                Dialogs.Run(() => { Cl_GridManager.Export(new GridControl { DataSource = vrlTable }, false); return 0; },
                    out var seen, Dialogs.ChooseFile(vrlPath, "Save"), Dialogs.Press("OK"));

                Assert.Equal(new[] { "TOW-1;5", "TOW-2;12" }, File.ReadAllLines(vrlPath));
                Assert.Equal("Eksport do pliku: " + vrlPath + " zakończył się powodzeniem.", seen[1].Text);
            }
            finally
            {
                File.Delete(vrlPath);
            }
        }

        [Fact]
        public void Grid_print_shows_a_print_preview()
        {
            // The answerer is started before Export so it is already watching when the preview
            // opens; matching on PrintPreviewDialog ignores other forms.
            var vrlPreview = Dialogs.Answer(Dialogs.Close, f => f is PrintPreviewDialog);
            Cl_GridManager.Export(new GridControl { DataSource = new[] { new { Symbol = "TOW-1" } } }, true);

            Assert.NotNull(vrlPreview.Result);
        }

        [Fact]
        public void Rerun_as_administrator_is_not_needed_when_already_administrator()
        {
            // Expects the test process to already have administrator rights, in which case
            // RerunAsAdministrator returns false.
            Assert.False(new Cl_ApplicationMethods().RerunAsAdministrator("/bin/true"));
        }

        private class TestProgram : I_ProgramName
        {
            public TestProgram(string vrpName) => ProgramName = vrpName;

            public string ProgramName { get; }
        }
    }
}
