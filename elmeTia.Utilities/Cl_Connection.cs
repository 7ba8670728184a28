/*
 * Provides SQL Server connections from one shared static connection and, when that is not set,
 * from a connection owned by the instance. A multi-thread mode swaps the shared connection for a
 * second static connection that is opened on first use. UseMultiThreadConnection switches that
 * mode on and DisableMultiThreadConnection closes it and switches it off. All static state is
 * process-wide, so ConnectionString must be set before any path opens a new connection.
 * ConvertConnString rebuilds a connection string from the vrpNavireo object, keeping only server,
 * database and credential parts.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using InsERT;
using System.Data.SqlClient;

namespace elmeTia.Utilities
{
    /// <summary>
    /// Klasa zawiera logikę połączenia z bazą danych.
    /// </summary>
    public class Cl_Connection : IDisposable
    {
        /// <summary>
        /// Connection created by this instance when no shared one exists; only this one is closed
        /// by Dispose.
        /// </summary>
        private SqlConnection vrcConnectionToDispose;
        private static SqlConnection vrsConnection;

        /// <summary>
        /// Opened lazily by the Connection getter while multi-thread mode is on; the lock guards
        /// its creation.
        /// </summary>
        private static SqlConnection vrsMultiThreadConnection;
        private static bool vrsUseNewConnectionInMultiThread;
        private static readonly object vrsMultiThreadConnectionLock = new object();

        /// <summary>
        /// Pobierz obiekt SqlConnection
        /// </summary>
        /// <returns></returns>
        public SqlConnection GetConnection()
        {
            // Tries the shared static connection first, then this instance's cached connection,
            // and only then opens a new one. If the shared connection exists but is neither Open
            // nor Closed (for example Connecting or Broken), neither branch runs and null is
            // returned.
            SqlConnection coLocalConnection = null;

            if (Cl_Connection.Connection != null)
            {
                if (Cl_Connection.Connection.State == ConnectionState.Open)
                {
                    coLocalConnection = Cl_Connection.Connection;
                }
                else if (Cl_Connection.Connection.State == ConnectionState.Closed)
                {
                    Cl_Connection.Connection.Open();
                    coLocalConnection = Cl_Connection.Connection;
                }
            }

            else if (vrcConnectionToDispose != null)
            {
                coLocalConnection = vrcConnectionToDispose;

            }
            else
            {
                // The new connection is cached in the field, so later calls on the same instance
                // reuse it until Dispose.
                vrcConnectionToDispose = new SqlConnection(ConnectionString);
                vrcConnectionToDispose.Open();
                coLocalConnection = vrcConnectionToDispose;
            }


            return coLocalConnection;
        }

        public void Dispose()
        {
            // Only the instance-owned connection is disposed; the static shared connection stays
            // open for other users.
            if (vrcConnectionToDispose != null)
            {
                vrcConnectionToDispose.Dispose();
                vrcConnectionToDispose = null;
            }

        }

        public static void UseMultiThreadConnection()
        {
            vrsUseNewConnectionInMultiThread = true;
        }

        public static void DisableMultiThreadConnection()
        {
            try
            {
                if (vrsMultiThreadConnection != null)
                {
                    if (vrsMultiThreadConnection.State != ConnectionState.Closed)
                        vrsMultiThreadConnection.Close();

                    vrsMultiThreadConnection.Dispose();
                    vrsMultiThreadConnection = null;
                }
            }
            catch(Exception vrlException)
            {
                Cl_Log.Log.HandleException(vrlException);
            }
            finally
            {
                // The flag is cleared in finally, so Connection falls back to the shared
                // connection even if closing failed.
                vrsUseNewConnectionInMultiThread = false;
            }
        }

        /// <summary>
        /// Zamknij połączenie
        /// </summary>
        public static void DisposeConnection()
        {
            try
            {
                // Closes the shared connection only for the SqlConnection type. The static field
                // keeps the disposed object, so Connection still returns it until a new one is
                // assigned.
                if (ConnectionType == E_ConnectionType.SqlConnection && Connection != null)
                {
                    if (Connection.State != ConnectionState.Closed)
                        Connection.Close();

                    Connection.Dispose();
                }
            }
            catch(Exception vrlException)
            {
                Cl_Log.Log.HandleException(vrlException);
            }
        }

        /// <summary>
        /// [OBSOLETE] Konwersja connection string na typ wymagany do połączeń Dapper
        /// </summary>
        /// <param name="vrpNavireo"> Obiekt klasy InsERT.Navireo  </param>
        /// <param name="vrpMultipleActiveResultSets"> Wartość określająca czy Connection String ma zawierać wpisany parametr MultipleActiveResultSets </param>
        /// <returns> Connection String w formie używanej przez Dapper </returns>
        [Obsolete("1.0.1.5 - należy korzystać z metod i klas znajdujących się w bibliotece elmeTia.Navireo")]
        public static string ConvertConnString(Navireo vrpNavireo, bool vrpMultipleActiveResultSets)
        {
            // Splits on ';' and keeps each fragment containing one of four case-sensitive
            // substrings. For example "Data Source=s;Initial Catalog=d;User
            // ID=u;Password=p;Persist Security Info=False" with MARS becomes "Data
            // Source=s;Initial Catalog=d;User ID=u;Password=p;MultipleActiveResultSets=True".
            string[] split = vrpNavireo.Baza.Polaczenie.ConnectionString.Split(';');


            StringBuilder connectionString = new StringBuilder();

            foreach (var paramConnString in split)
            {
                if (paramConnString.Contains("Data Source") || paramConnString.Contains("Initial Catalog")
                    || paramConnString.Contains("User ID") || paramConnString.Contains("Password"))
                {
                    connectionString.Append(paramConnString).Append(";");
                }
            }

            // With no login in the kept fragments, Windows authentication is requested instead,
            // e.g. "Data Source=s;Initial Catalog=d;Integrated Security=True".
            if (!connectionString.ToString().Contains("User ID"))
            {
                connectionString.Append("Integrated Security=True;");
            }

            if (vrpMultipleActiveResultSets)
            {
                connectionString.Append("MultipleActiveResultSets=True");
            }

            // Removes the trailing ';' that remains when MultipleActiveResultSets is not appended.
            return connectionString.ToString().TrimEnd(';');
        }

        /// <summary>
        /// [OBSOLETE] Konwersja connection string na typ wymagany do połączeń Dapper
        /// </summary>
        /// <param name="vrpNavireo"> Obiekt klasy InsERT.Navireo  </param>
        /// <returns> Connection String w formie używanej przez Dapper </returns>
        [Obsolete("1.0.1.5 - należy korzystać z metod i klas znajdujących się w bibliotece elmeTia.Navireo")]
        public static string ConvertConnString(Navireo vrpNavireo)
        {
            return ConvertConnString(vrpNavireo, true);
        }

        public static E_ConnectionType ConnectionType { get; set; }
        public static string ConnectionString { get; set; }
        public static SqlConnection Connection {
            get
            {
                // In multi-thread mode every caller gets the same second connection, created and
                // opened once under the lock from ConnectionString.
                if (vrsUseNewConnectionInMultiThread)
                {
                    lock (vrsMultiThreadConnectionLock)
                    {
                        if (vrsMultiThreadConnection == null)
                        {
                            vrsMultiThreadConnection = new SqlConnection(ConnectionString);
                            vrsMultiThreadConnection.Open();
                        }

                        return vrsMultiThreadConnection;
                    }
                }

                return vrsConnection; 
            }
            set
            {
                // Assigning always sets the ordinary shared connection, even while multi-thread
                // mode makes the getter return the other one.
                vrsConnection = value;
            }
        }
    }    
}
