/*
 * Gives lazy, replaceable access to one shared Cl_ProgramMessages instance. It is created with a
 * new Cl_ProgramName on first read unless a setter call has already put another instance in place.
 */
using elmeTia.Utilities.ExceptionHandler;
using elmeTia.Utilities.Utilities;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace elmeTia.Utilities
{
    class Cl_Message
    {
        public static Cl_ProgramMessages vrcMessages;

        public static Cl_ProgramMessages Messages
        {
            get
            {
                if(vrcMessages == null)
                {
                    vrcMessages = new Cl_ProgramMessages(new Cl_ProgramName());
                }

                return vrcMessages;
            }
            set
            {
                vrcMessages = value;
            }
        }
    }
}
