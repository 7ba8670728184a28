/*
 * Shows message and yes/no boxes with a DevExpress XtraMessageBox, using the program name from the
 * injected I_ProgramName as the caption. Every overload first trims the text and may add closing
 * punctuation, then goes through one of two methods that choose between an unowned box, an owned
 * box and a call marshalled to the owner form's UI thread. OwnerForm is stored per instance, so
 * each Cl_ProgramMessages object can use its own owner window.
 */
using System;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace elmeTia.Utilities
{
    public class Cl_ProgramMessages
    {
        /// <summary>
        /// Read each time a box is shown, so a changing ProgramName is picked up at once.
        /// </summary>
        protected I_ProgramName vrcProgramName;

        public Cl_ProgramMessages(I_ProgramName vrpProgramName)
        {
            vrcProgramName = vrpProgramName;
        }

        /// <summary>
        /// If OwnerForm is a Form and the call comes from another thread, Invoke runs the box on
        /// the form's thread and blocks until it is closed. An owner that is not a Form is used
        /// directly on the calling thread.
        /// </summary>
        public void Message(string vrpMessage, MessageBoxIcon vrpIcon, E_WhitespaceCharacterType vrpWhitespaceCharAtEnd = E_WhitespaceCharacterType.Dot)
        {
            string vrlMessage = AddWhitespaceCharacterAtTheEnd(vrpMessage, vrpWhitespaceCharAtEnd);

            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() =>
                    {
                        XtraMessageBox.Show(OwnerForm, vrlMessage, vrcProgramName.ProgramName, MessageBoxButtons.OK, vrpIcon);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrlMessage, vrcProgramName.ProgramName, MessageBoxButtons.OK, vrpIcon);
                }
            }
            else
            {
                XtraMessageBox.Show(vrlMessage, vrcProgramName.ProgramName, MessageBoxButtons.OK, vrpIcon);
            }
        }

        /// <summary>
        /// Information, error and warning map to the Asterisk, Hand and Exclamation icons.
        /// </summary>
        public void Message(string vrpMessage, E_WhitespaceCharacterType vrpWhitespaceCharAtEnd = E_WhitespaceCharacterType.Dot)
        {
            Message(vrpMessage, MessageBoxIcon.Asterisk, vrpWhitespaceCharAtEnd);
        }

        public void Error(string vrpMessage, E_WhitespaceCharacterType vrpWhitespaceCharAtEnd = E_WhitespaceCharacterType.Dot)
        {
            Message(vrpMessage, MessageBoxIcon.Hand, vrpWhitespaceCharAtEnd);
        }

        public void Warning(string vrpMessage, E_WhitespaceCharacterType vrpWhitespaceCharAtEnd = E_WhitespaceCharacterType.Dot)
        {
            Message(vrpMessage, MessageBoxIcon.Exclamation, vrpWhitespaceCharAtEnd);
        }

        /// <summary>
        /// Questions default to ending with '?' rather than '.'.
        /// </summary>
        public bool Question(string vrpMessage, E_WhitespaceCharacterType vrpWhitespaceCharAtEnd = E_WhitespaceCharacterType.QuestionMark)
        {
            return Question(vrpMessage, MessageBoxIcon.Question, vrpWhitespaceCharAtEnd);
        }

        public bool Question(string vrpMessage, MessageBoxIcon vrpIcon, E_WhitespaceCharacterType vrpWhitespaceCharAtEnd = E_WhitespaceCharacterType.QuestionMark)
        {
            DialogResult vrlResult = DialogResult.None;
            string vrlQuestion = AddWhitespaceCharacterAtTheEnd(vrpMessage, vrpWhitespaceCharAtEnd);

            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    vrlResult = (DialogResult)(OwnerForm as Form).Invoke(new Func<DialogResult>(() =>
                    {
                        return XtraMessageBox.Show(OwnerForm, vrlQuestion, vrcProgramName.ProgramName, MessageBoxButtons.YesNo, vrpIcon);
                    }));
                }
                else
                {
                    vrlResult = XtraMessageBox.Show(OwnerForm, vrlQuestion, vrcProgramName.ProgramName, MessageBoxButtons.YesNo, vrpIcon);
                }
            }
            else
            {
                vrlResult = XtraMessageBox.Show(vrlQuestion, vrcProgramName.ProgramName, MessageBoxButtons.YesNo, vrpIcon);
            }

            // Returns true only for Yes; No and closing the box both give false.
            return vrlResult == DialogResult.Yes;
        }

        /// <summary>
        /// Trims the text and, unless the type is None or the trimmed text is empty, adds the
        /// chosen mark when the text does not already end in '.', '!' or '?'. For example "  Saved
        /// " with Dot becomes "Saved.", and "Done!" stays as it is. A null message throws from
        /// Trim.
        /// </summary>
        protected virtual string AddWhitespaceCharacterAtTheEnd(string vrpMessage, E_WhitespaceCharacterType vrpWhitespaceCharType = E_WhitespaceCharacterType.Dot)
        {
            var vrlOutputMessage = vrpMessage.Trim();

            if (vrpWhitespaceCharType != E_WhitespaceCharacterType.None && vrlOutputMessage.Length > 0)
            {
                var vrlLastChar = vrlOutputMessage[vrlOutputMessage.Length - 1];

                if (vrlLastChar != '.' && vrlLastChar != '!' && vrlLastChar != '?')
                {
                    switch (vrpWhitespaceCharType)
                    {
                        case E_WhitespaceCharacterType.Dot: vrlOutputMessage += "."; break;
                        case E_WhitespaceCharacterType.ExclamationMark: vrlOutputMessage += "!"; break;
                        case E_WhitespaceCharacterType.QuestionMark: vrlOutputMessage += "?"; break;
                        // Reached only by an enum value not listed above, and only when
                        // punctuation would be added.
                        default: throw new ArgumentException("Podany typ znaku jest nieobsługiwany.");
                    }
                }
            }

            return vrlOutputMessage;
        }

        public IWin32Window OwnerForm { get; set; }
    }
}
