/*
 * Reports that a user lacks a privilege, and keeps the user and privilege details as properties
 * for whoever catches it.
 */
using System;

namespace elmeTia.Utilities.Privilege.Utilities
{
    public class Cl_PrivilegeException : Exception
    {
        /// <summary>
        /// The message shows only the user name and the privilege's display name; the symbol and
        /// the user id are available through the properties.
        /// </summary>
        public Cl_PrivilegeException(int vrpUserId, string vrpUserName, string vrpPrivilegeSymbol, string vrpPrivilegeName)
            : base(string.Format("Użytkownik {0} nie posiada uprawnienia \"{1}\".", vrpUserName, vrpPrivilegeName))
        {
            PrivilegeSymbol = vrpPrivilegeSymbol;
            UserId = vrpUserId;
            UserName = vrpUserName;
            PrivilegeName = vrpPrivilegeName;
        }

        public int UserId { get; private set; }
        public string UserName { get; private set; }
        public string PrivilegeName { get; private set; }
        public string PrivilegeSymbol { get; private set; }
    }
}
