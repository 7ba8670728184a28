/*
 * Process-wide static settings: the logged-in application user and system user, the two COM
 * objects vrsNavireo and vrsSubiekt, the desktop flag and the selected system type. Most of the
 * old fields are marked obsolete with error set to true, so they still exist but any reference to
 * them fails to compile; the obsolete messages name the replacements. The User and SystemUser
 * getters throw until a value is assigned, so login code must set them before other code reads
 * them. IsUserInitialized lets callers check User without catching that exception.
 */
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.User;
using elmeTia.Utilities.User.Utilities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace elmeTia.Utilities
{
    public static class Cl_ProgramProperties
    {
        /// <summary>
        /// With error set to true, referencing this field is a compile error; the same holds for
        /// each obsolete field below.
        /// </summary>
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_ProgramName", true)]
        public static string vrsProgramName = "";
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static int vrsProgramId = 1;

        #region Dane użytkownika aktualnie zalogowanego do programu

        /// <summary>Systemowy obiekt reprezentujący aktualnie zalogowanego użytkownika</summary>
        static Cl_SystemUser vrcSystemUser = null;
        /// <summary>Użytkownik aktualnie zalogowany do programu</summary>
        static Cl_User vrcUser = null;

        [Obsolete("1.0.1.7 - W naszych rozwiązaniach korzystać z pola Cl_ProgramProperties.User.Id. Wyjątkiem są rozwiązania sferyczne(logowanie do sfery etc.). W tych przypadkach korzystać z Cl_ProgramProperties.SystemUser.Id.",true)]
        public static int vrsUserId = 1;

        [Obsolete("1.0.1.7 - Korzystać z Cl_ProgramProperties.User.FullName.", true)]
        public static string vrsUserName = string.Empty;

        [Obsolete("1.0.1.7 - Korzystać z Cl_ProgramProperties.SystemUser.Password.", true)]
        public static string vrsUserPassword = string.Empty;

        [Obsolete("1.0.1.7 - Korzystać z Cl_ProgramProperties.SystemUser.Login.", true)]
        public static string vrsUserNameSub = string.Empty;

        [Obsolete("1.0.1.7 - Korzystać z Cl_ProgramProperties.SystemUser.EncryptedPassword.", true)]
        public static string vrsUserPasswordSub = string.Empty;
        
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static string vrsVersion = string.Empty;
        
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static List<string> vrsFiles = new List<string>();
        
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static string vrsProgramLicenseName = string.Empty;
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static string vrsConfigFile = string.Empty;

        #endregion

        #region Połączenie z bazą danych
        [System.Obsolete("1.0.0.9 - Zastąpione w klasie Cl_Connection", true)]
        public static string vrsConnectionString = "";
        [System.Obsolete("1.0.0.9 - Zastąpione w klasie Cl_Connection", true)]
        public static SqlConnection vrsConnection = null;
        #endregion

        #region Zmienne do sferycznych licencji Navireo, Optimo itd...
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static bool vrsSfera = false;
        /// <summary>
        /// Unlike the neighbouring flag, these two fields are not obsolete and stay null until
        /// assigned.
        /// </summary>
        public static InsERT.Navireo vrsNavireo = null;
        public static InsERT.Subiekt vrsSubiekt = null;
        #endregion
        
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static bool vrsRemeberHistory = true;
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static int vrsMaxHistoryPositions = 0;
        [System.Obsolete("1.0.0.9 - korzystać z klasy impelemtującej I_Common", true)]
        public static bool vrsEditableMenu = true;

        /// <summary>Systemowy użytkownik(ostatnio zalogowany) (Używane głównie w aplikacja sferycznych(Sfera?, Optima? itd.) jako wartość zalogowanego użytkownika.</summary>
        public static Cl_SystemUser SystemUser
        {
            // Throws Cl_SystemUserNotInitializedException instead of returning null, so a missing
            // login fails at the point of use.
            get
            {
                if(vrcSystemUser == null)
                {
                    throw new Cl_SystemUserNotInitializedException("Nie zainicjalizowano obiektu użytkownika systemowego");
                }
                return vrcSystemUser;
            }
            set
            {
                // Assigning null puts the getter back into the throwing state.
                vrcSystemUser = value;
            }
        }

        /// <summary>Zwraca informację, o tym czy obiekt <see cref="Cl_User"/> jest zainicjalizowany.</summary>
        /// <returns>true obiekt jest zainicjalizowany, w przeciwnym wypadku false.</returns>
        public static bool IsUserInitialized()
        {
            // The only way to test for a user without triggering Cl_UserNotInitializedException;
            // SystemUser has no such check.
            return vrcUser != null;
        }

        /// <summary>Obiekt reperezentujący aktualnie zalogowanego użytkownika.</summary>
        public static Cl_User User
        {
            get
            {
                // Throws Cl_UserNotInitializedException until a user has been assigned.
                if (vrcUser == null)
                {
                    throw new Cl_UserNotInitializedException("Nie zainicjalizowano obiektu użytkownika");
                }
                return vrcUser;
            }
            set
            {
                vrcUser = value;
            }
        }

        /// <summary>
        /// A plain auto-property that defaults to false; nothing shown here sets it.
        /// </summary>
        public static bool IsDesktopApplication { get; set; }


        /// <summary>W zależności od tego jaki system wykorzystywany jest przez użytkownika aplikacja zostanie skonfigurowana na połączenie z odpowiednim systemem.</summary>
        public static E_SystemType SystemType { get; set; }


    }
}
