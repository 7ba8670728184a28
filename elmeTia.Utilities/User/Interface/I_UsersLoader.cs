/*
 * Returns users as a sequence of I_User from a single call.
 */
using System.Collections.Generic;

namespace elmeTia.Utilities.User.Interface
{
    public interface I_UsersLoader
    {        
        IEnumerable<I_User> UsersLoad();
    }
}
