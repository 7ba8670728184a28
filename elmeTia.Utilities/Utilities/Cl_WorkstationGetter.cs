using System;
using System.Windows.Forms;

namespace elmeTia.Utilities.Utilities {
    /// <summary>
    /// Klasa zwracająca nazwę stanowiska
    /// </summary>
    public static class Cl_WorkstationGetter {
        /// <summary>
        /// Zwraca Enviroment.MachineName jeżeli program jest uruchomiony na stacji roboczej. 
        /// Jeżeli program jest uruchomiony za pośrednictwem sesji, zwraca nazwę hosta,
        /// z którego zalogowano się do usługi.
        /// </summary>
        /// <returns>Nazwa stanowiska</returns>
        public static string GetWorkstationName() {
            String workstationName = Environment.MachineName;
            // In a remote session the machine name is the server's, so the client's name is used.
            // If ClientName is empty, the server name is kept.
            if (SystemInformation.TerminalServerSession) {
                String clientName = Environment.GetEnvironmentVariable("ClientName");
                if (!String.IsNullOrEmpty(clientName)) {
                    workstationName = clientName;
                }
            }
            return workstationName;
        }
    }
}
