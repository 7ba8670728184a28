using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;

namespace elmeTia.Utilities
{
    /// <summary>
    /// Helpers for starting this or another executable with elevated rights through the Windows
    /// "runas" verb.
    /// </summary>
    public class Cl_ApplicationMethods
    {
        /// <summary>
        /// Uruchamianie aplikacji jako 'Administrator'
        /// </summary>
        /// <param name="vrpApplicationFileName">Nazwa pliku wykonywalnego np. "Program.exe"</param>
        /// <returns>True - aplikacja ponownie uruchamiana jako administrator. False - aplikacja jest już uruchamiana przez administratora</returns>
        public bool RerunAsAdministrator(string vrpApplicationFileName)
        {
            //Pobranie obiektu reprezentującego aktualnego użytkownika.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            //Utworzenie obiektu klasy WindowsPrincipal, który pozwoli sprawdzić, czy użytkownik jest członkiem grupy użytkowników. 
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            // Stays false when the current user already belongs to the Administrators role, and
            // nothing is started in that case.
            bool result = false;

            //Sprawdzenie czy użytkonik jest członkiem grupy administratorów(jeżeli nie to uruchomienie aplikacji ze statusem Administratora).
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                // If the elevation prompt is declined, Process.Start throws, so the method leaves
                // by exception and never returns true.
                RunAsAdministrator(vrpApplicationFileName);

                //Ustawienie wartości wyszczególniającej, że aplikacja jest uruchamiana jako administrator.
                result = true;
            }
            else
            {
                //Ustawienie wartości wyszczególniającej, że aplikacja jest uruchamiana nie jako administrator.
                result = false;
            }
            //Zwrócenie wyniku.
            return result;
        }

        /// <summary>
        /// Uruchamianie aplikacji jako administrator
        /// </summary>
        public bool RerunAsAdministrator()
        {
            // Relaunches the running executable itself. A true result means a second, elevated
            // copy has been started and this one should close.
            return RerunAsAdministrator(Application.ExecutablePath);
        }

        public void RunAsAdministrator(string vrpApplicationFileName = null)
        {
            // A null name falls back to the running executable, so the parameterless call
            // relaunches this program.
            if(vrpApplicationFileName == null)
            {
                vrpApplicationFileName = Application.ExecutablePath;
            }
            
            //Utworzenie nowego procesu z objektem reprezentującym ProcessStartInfo. W szczególności z Verb, który służy do ustawiania statusu aplikacji na 'uruchamiany jako administrator'.
            Process.Start(new ProcessStartInfo()
            { Verb = "runas", FileName = vrpApplicationFileName});
        }

        /// <summary>
        /// Restartuje aplikację uruchamiając ją ponownie jako administrator
        /// </summary>
        public void RestartProgram()
        {
            // The new copy is started before this thread's message loop ends. It is launched even
            // when the user is already an administrator.
            RunAsAdministrator();
            //Close application
            Application.ExitThread();
        }
    }
}
