/*
 * Single-method contract that receives an exception and leaves its handling to the implementation.
 */
using System;

namespace elmeTia.Utilities.ExceptionHandler
{
    public interface I_HandleException
    {
        void HandleException(Exception vrpException);
    }
}
