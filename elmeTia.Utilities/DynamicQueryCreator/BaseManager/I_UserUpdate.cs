/*
 * Contract for entities that record who last updated them and when; the id and date are nullable,
 * unlike the insert counterpart.
 */
using System;

namespace elmeTia.Utilities.DynamicQueryCreator.BaseManager

{
    public interface I_UserUpdate
    {
        int? UserIdUpdate { get; set; }

        string UserNameUpdate { get; set; }

        DateTime? DateUpdate { get; set; }
    }
}
