/*
 * Shows the exception's message to the user through Cl_ProgramMessages, as a warning for
 * InvalidOperationException and as an error for anything else. Stack traces and inner exceptions
 * are not shown.
 */
using System;
using ExceptionHandler = elmeTia.Utilities.ExceptionHandler;

namespace elmeTia.Utilities.ExceptionHandler
{
    /// <summary>
    /// Prosta klasa z pokazywaniem błędu do usera. Używa Cl_ProgramMessages.
    /// </summary>
    public class Cl_SimpleMessageBoxHandler : ExceptionHandler.I_HandleException
    {
        #region zmienne
        private Cl_ProgramMessages vrcMessages;
        #endregion

        #region konstruktory
        public Cl_SimpleMessageBoxHandler(Cl_ProgramMessages vrpMessages)
        {
            vrcMessages = vrpMessages;
        }
        #endregion

        #region metody
        public void HandleException(Exception vrpException)
        {
            // Both branches pass E_WhitespaceCharacterType.Dot, so only the severity differs
            // between warnings and errors.
            if (vrpException is InvalidOperationException)
                vrcMessages.Warning(vrpException.Message, E_WhitespaceCharacterType.Dot);
            else
                vrcMessages.Error(vrpException.Message, E_WhitespaceCharacterType.Dot);
        }
        #endregion
    }
}
