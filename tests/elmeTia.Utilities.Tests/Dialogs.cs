using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace elmeTia.Utilities.Tests
{
    /// <summary>What a test saw of a dialog: its caption, the message of a message box, its icon kind and its type.</summary>
    public sealed class SeenDialog
    {
        public string Caption;
        public string Text;
        public string Alert;
        public Type FormType;
    }

    /// <summary>
    /// Answers the next dialog the way a user would. Mono's MessageBox, file dialogs and print preview are Forms, so a
    /// background thread finds the dialog in Application.OpenForms and answers it on the dialog's own thread.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Polls for up to 30 seconds for the first visible form with a handle that passes match.
        /// It answers that form, then waits for it to close. If no such form turns up in time, the
        /// task fails with TimeoutException.
        /// </summary>
        public static Task<SeenDialog> Answer(Action<Form> answer, Func<Form, bool> match = null)
        {
            return Task.Run(() =>
            {
                DateTime deadline = DateTime.Now.AddSeconds(30);
                while (DateTime.Now < deadline)
                {
                    Form form = OpenForms().FirstOrDefault(f => f.Visible && f.IsHandleCreated && (match == null || match(f)));
                    if (form != null)
                    {
                        Thread.Sleep(200);
                        SeenDialog seen = null;
                        // Controls must be touched on the thread that created them, so reading the
                        // form and answering it both go through Invoke.
                        form.Invoke(new Action(() =>
                        {
                            // Field gives null when the form has no such private field, so Text
                            // and Alert stay null for forms that are not message boxes.
                            seen = new SeenDialog { Caption = form.Text, FormType = form.GetType(), Text = Field(form, "msgbox_text"), Alert = Field(form, "alert_type") };
                            answer(form);
                        }));
                        // Waiting until the form leaves OpenForms stops the next answer in Run
                        // from finding the same dialog again.
                        while (OpenForms().Contains(form) && DateTime.Now < deadline)
                            Thread.Sleep(50);
                        return seen;
                    }
                    Thread.Sleep(50);
                }
                throw new TimeoutException("No dialog was shown.");
            });
        }

        /// <summary>
        /// First throws InvalidOperationException when no button carries that text.
        /// </summary>
        public static Action<Form> Press(string vrpButton) =>
            form => AllControls(form).OfType<Button>().First(b => b.Text == vrpButton).PerformClick();

        public static readonly Action<Form> Cancel = form => form.DialogResult = DialogResult.Cancel;

        public static readonly Action<Form> Close = form => form.Close();

        /// <summary>Types a path into a file dialog's "File name" box and confirms it.</summary>
        public static Action<Form> ChooseFile(string vrpPath, string vrpButton) => form =>
        {
            Label vrlLabel = AllControls(form).OfType<Label>().First(l => l.Text == "File name:");
            // Of all combo boxes, the one whose top is nearest the label's top gets the path.
            AllControls(form).OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - vrlLabel.Top)).First().Text = vrpPath;
            Press(vrpButton)(form);
        };

        /// <summary>Runs the call while the answers are given to the dialogs it shows, in order; returns what was seen.</summary>
        public static T Run<T>(Func<T> call, out SeenDialog[] seen, params Action<Form>[] answers)
        {
            // The answers run one after another on a background thread, each starting only after
            // the previous dialog has closed. The call itself runs on the current thread. A dialog
            // that never appears surfaces here as an AggregateException from Result.
            Task<SeenDialog[]> answering = Task.Run(() => answers.Select(a => Answer(a).Result).ToArray());
            T result = call();
            seen = answering.Result;
            return result;
        }

        private static IEnumerable<Form> OpenForms()
        {
            try
            {
                // Enumerating OpenForms from this thread can throw InvalidOperationException when
                // forms open or close meanwhile. A snapshot is taken, and an empty result lets the
                // polling loop simply try again.
                return Application.OpenForms.Cast<Form>().ToList();
            }
            catch (InvalidOperationException)
            {
                return new Form[0];
            }
        }

        /// <summary>
        /// Pre-order walk: each control comes before its children, at any depth.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control vrpControl) =>
            vrpControl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

        private static string Field(Form vrpForm, string vrpName) =>
            vrpForm.GetType().GetField(vrpName, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(vrpForm)?.ToString();
    }
}
