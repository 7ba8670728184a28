/*
 * Static message-box helpers that show information, error, warning and yes/no boxes with a
 * DevExpress XtraMessageBox. The first group uses Cl_ProgramProperties.vrsProgramName as the
 * caption. The second group takes the caption as a parameter. The static OwnerForm decides which
 * window owns each box and on which thread it is shown. The class is marked obsolete with error
 * set to true, so any new reference to it fails to compile; Cl_ProgramMessages offers the same
 * behaviour per instance.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace elmeTia.Utilities
{
    [Obsolete("1.0.0.9 - Używać klasy Cl_ProgramMessages.", true)]
    public static class Cl_Messages
    {
        #region information

        public static void Message(string vrpMessage)
        {
            // Every method here follows the same three cases. With no owner the box is shown
            // unowned on the calling thread. If the owner is a Form and the call comes from
            // another thread, the box is marshalled to the form's UI thread with Invoke. Otherwise
            // it is shown owned on the current thread.
            if (OwnerForm != null)
            {
                // An owner that implements IWin32Window but is not a Form cannot be checked for
                // InvokeRequired, so the box is shown directly on the calling thread.
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() => {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                // Without an owner the box has no parent window and may appear behind other
                // windows of the application.
                XtraMessageBox.Show(vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            
        }

        #endregion

        #region error

        /// <summary>
        /// Same routing as Message, with the error icon.
        /// </summary>
        public static void Error(string vrpMessage)
        {
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() => {
                        XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                XtraMessageBox.Show(vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        #endregion

        #region warning

        /// <summary>
        /// Same routing as Message, with the warning icon.
        /// </summary>
        public static void Warning(string vrpMessage)
        {
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() => {
                        XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                XtraMessageBox.Show(vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region question

        public static bool Question(string vrpMessage)
        {
            return Question(vrpMessage, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Shared by the public Question overload so the icon can differ while the Yes/No logic
        /// stays in one place.
        /// </summary>
        private static bool Question(string vrpMessage , MessageBoxIcon vrpIkona)
        {
            // None is only a starting value; every branch overwrites it with the box result.
            DialogResult vrlWynik = DialogResult.None;
            
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    // Func<DialogResult> is used so Invoke can carry the user's choice back from
                    // the UI thread; the object it returns is cast back to DialogResult.
                    vrlWynik = (DialogResult)(OwnerForm as Form).Invoke(new Func<DialogResult>(() => {
                        return XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.YesNo, vrpIkona);
                    }));
                }
                else
                {
                    vrlWynik = XtraMessageBox.Show(OwnerForm, vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.YesNo, vrpIkona);
                }
            }
            else
            {
                vrlWynik = XtraMessageBox.Show(vrpMessage, Cl_ProgramProperties.vrsProgramName, MessageBoxButtons.YesNo, vrpIkona);
            }

            // Any answer other than Yes, including closing the box, counts as false.
            return vrlWynik == DialogResult.Yes;
        }
        #endregion

        #region Obsługa nawigatora z parametrami nazwy programu

        #region information

        /// <summary>
        /// From here on the overloads take the caption from vrpProgramName instead of the static
        /// program name; the routing is the same.
        /// </summary>
        public static void Message(string vrpMessage, string vrpProgramName)
        {
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() => {
                        XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                XtraMessageBox.Show(vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            
        }

        #endregion

        #region error

        public static void Error(string vrpMessage, string vrpProgramName)
        {
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() => {
                        XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                } 
            }
            else
            {
                XtraMessageBox.Show(vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        #endregion

        #region warning

        public static void Warning(string vrpMessage, string vrpProgramName)
        {
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() => {
                        XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                } 
            }
            else
            {
                XtraMessageBox.Show(vrpMessage, vrpProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region question

        public static bool Question(string vrpMessage, string vrpProgramName)
        {
            return Question(vrpMessage, vrpProgramName, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Same as the earlier private Question, but the caption is passed in.
        /// </summary>
        private static bool Question(string vrpMessage, string vrpProgramName, MessageBoxIcon vrpIkona)
        {
            DialogResult vrlWynik = DialogResult.None;
            
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    vrlWynik = (DialogResult)(OwnerForm as Form).Invoke(new Func<DialogResult>(() => {
                        return XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.YesNo, vrpIkona);
                    }));
                }
                else
                {
                    vrlWynik = XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.YesNo, vrpIkona);
                }
            }
            else
            {
                vrlWynik = XtraMessageBox.Show(vrpMessage, vrpProgramName, MessageBoxButtons.YesNo, vrpIkona);
            }           
            
            return vrlWynik == DialogResult.Yes;
        }

        #endregion

        #region message box z możliwością zmiany ikony

        /// <summary>
        /// The caller chooses the icon; the box always has only the OK button.
        /// </summary>
        public static void Message(string vrpMessage, string vrpProgramName, MessageBoxIcon vrpIcon)
        {
            if (OwnerForm != null)
            {
                if (OwnerForm is Form && (OwnerForm as Form).InvokeRequired)
                {
                    (OwnerForm as Form).Invoke(new Action(() => {
                        XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, vrpIcon);
                    }));
                }
                else
                {
                    XtraMessageBox.Show(OwnerForm, vrpMessage, vrpProgramName, MessageBoxButtons.OK, vrpIcon);
                }
            }
            else
            {
                XtraMessageBox.Show(vrpMessage, vrpProgramName, MessageBoxButtons.OK, vrpIcon);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Przypisanie okna, które będzie utworzone jako Owner dla komunikatów, które będą wyświetlane podczas działania programu.
        /// </summary>
        public static IWin32Window OwnerForm { get; set; }
    }
}
