/*
 * Session contract with a start call, a started flag and an object blocker; it extends
 * IDisposable, so callers dispose the session.
 */
using System;

namespace elmeTia.Utilities.Session.Interface
{
    public interface I_Session :IDisposable
    {
        void StartSession();

        bool IsSessionStarted { get; }

        I_ObjectBlocker ObjectBlocker { get; }

    }
}
