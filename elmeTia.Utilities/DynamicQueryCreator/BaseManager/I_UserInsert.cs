/*
 * Contract for entities that record the user id, user name and date of their insertion.
 */
using System;

namespace elmeTia.Utilities.DynamicQueryCreator.BaseManager
{
    public interface I_UserInsert
    {
        int UserIdInsert { get; set; }

        string UserNameInsert { get; set; }

        DateTime DateInsert { get; set; }
    }
}
