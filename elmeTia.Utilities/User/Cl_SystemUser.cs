/*
 * Holds a system user's id, login, and both encrypted and plain password. The one-argument
 * constructor sets the three strings to empty so they are not null, while the four-argument
 * constructor stores whatever it is given, null included.
 */
using System;

namespace elmeTia.Utilities.User
{
    public class Cl_SystemUser
    {
        public Cl_SystemUser(Int32 Id)
        {
            this.Id = Id;
            this.Login = String.Empty;
            this.EncryptedPassword = String.Empty;
            this.Password = String.Empty;

        }
        public Cl_SystemUser(Int32 vrpId, String vrpLogin, String vrpEncryptedPassword, String vrpPassword)
        {
            this.Id = vrpId;
            this.Login = vrpLogin;
            this.EncryptedPassword = vrpEncryptedPassword;
            this.Password = vrpPassword;
        }

        public Int32 Id { get; set; }                       // Id
        public String Login { get; set; }                   // Login
        public String EncryptedPassword { get; set; }       // Hasło
        public String Password { get; set; }                // Hasło jawne, deszyfrowane
    }
}
