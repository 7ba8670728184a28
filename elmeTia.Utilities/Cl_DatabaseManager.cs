using System;
using System.Data.SqlClient;
using System.Linq;

namespace elmeTia.Utilities {
    /// <summary>
    /// klasa odpowiedzialna za komunikację i operację na bazie danych
    /// </summary>
    public class Cl_DatabaseManager {
        private string vrcConnectionString;

        /// <summary>
        /// Copies the static connection string at construction. Later changes to
        /// Cl_Connection.ConnectionString are not seen by this instance.
        /// </summary>
        public Cl_DatabaseManager() {
            vrcConnectionString = Cl_Connection.ConnectionString;
        }

        public Cl_DatabaseManager(string vrpConnectionString) {
            vrcConnectionString = vrpConnectionString;
        }

        /// <summary>
        /// metoda sprawdza czy określona tabela istnieje w bazie danych
        /// </summary>
        /// <param name="vrpTableName">Nazwa tabeli</param>
        public bool IsTableExists(string vrpTableName) {
            // Any failure, including a connection error, yields false, so false does not prove the
            // table is absent.
            bool lbIsTable = false;
            //sprawdzam czy w przypadku braku tabeli nie zostaną zwrócone błędy
            try {
                // The CASE returns an int, which the cast below relies on. Only table_name is
                // matched, in any schema.
                SqlCommand lrcCommand = new SqlCommand("select case when exists((select * from information_schema.tables where table_name = @TableName)) then 1 else 0 end");
                // A null name becomes DBNull, which matches no row.
                lrcCommand.Parameters.AddWithValue("@TableName", (object)vrpTableName ?? DBNull.Value);
                //wykonuję zapytanie
                using (lrcCommand.Connection = new SqlConnection(vrcConnectionString)) {
                    lrcCommand.Connection.Open();
                    lbIsTable = (int)lrcCommand.ExecuteScalar() == 1 ? true : false;
                    lrcCommand.Connection.Close();
                }
            }
            catch { }
            //zwracam wartość flagi sprawdzającej istnienie tabeli
            return lbIsTable;
        }

        /// <summary>
        /// Sprawdza czy procedura istnieje. Zwraca true jeśli procedura istnieje i false, gdy nie, lub ogólny błąd połączenia
        /// </summary>
        /// <param name="vrpStoredProcedureName">Nazwa procedury składowanej</param>
        public bool IsStoredProcedureExists(string vrpStoredProcedureName) {
            var lbExists = false;
            try {
                // type 'P' limits the match to stored procedures. Errors yield false, as in
                // IsTableExists.
                var lrcCommand = new SqlCommand("select case when exists((select * from sysobjects where type='P' and name = @ProcedureName)) then 1 else 0 end");
                lrcCommand.Parameters.AddWithValue("@ProcedureName", (object)vrpStoredProcedureName ?? DBNull.Value);
                //wykonuję zapytanie
                using (lrcCommand.Connection = new SqlConnection(vrcConnectionString)) {
                    lrcCommand.Connection.Open();
                    lbExists = (int)lrcCommand.ExecuteScalar() == 1;
                    lrcCommand.Connection.Close();
                }
            } catch { }
            //zwracam wartość flagi
            return lbExists;
        }


        /// <summary>
        /// Sprawdza czy istnieje w bazie wiadomość/jakakolwiek inna wartość.
        /// </summary>
        /// <param name="vrpTableName">Nazwa tabeli</param>
        /// <param name="vrpColumnName">Nazwa kolumny</param>
        /// <param name="vrpValue">Szukana wartość</param>
        /// <param name="vrpIgnoredIds">Identyfikatory rekordów pomijanych przy sprawdzaniu</param>
        /// <returns>Liczba rekordów z daną wartością</returns>
        public int CheckValueExistsInDatabase(string vrpTableName, string vrpColumnName, object vrpValue,
            params int[] vrpIgnoredIds) {
            // Ignored ids filter a column derived from vrpColumnName, e.g. "kh_Symbol" gives
            // "kh_id". A column name without '_' makes Substring throw when ids are passed. Null
            // or empty ids add no filter.
            int liCount = 0;
            using (SqlConnection lrcConnection = new SqlConnection(vrcConnectionString)) {
                using (SqlCommand lrcCommand = lrcConnection.CreateCommand()) {
                    // Table and column names are spliced into the SQL text; only the value is sent
                    // as a parameter.
                    lrcCommand.CommandText = $"select COUNT(*) from {vrpTableName} where {vrpColumnName} = @val";
                    lrcCommand.Parameters.AddWithValue("@val", vrpValue);
                    

                    //pominięcie rekordów o przekazanych identyfikatorach
                    if (vrpIgnoredIds != null && vrpIgnoredIds.Any()) {
                        //utworzenie nazwy kolumny identyfikatora na podstawie nazwy kolumny
                        //nie da się (ot tak), parametryzować wartości tabeli a wymóg stworzenia procedury powoduje znaczne utrudnienia
                        string lsIgnoredTableName = vrpColumnName.Substring(0, vrpColumnName.IndexOf('_')) + "_id";
                        
                        //sprawdzenie czy zgodność występuje na innym niż wyłączonym rekordzie
                        lrcCommand.CommandText +=
                            $" AND {lsIgnoredTableName} NOT IN ({string.Join(", ", vrpIgnoredIds.Select(i => i.ToString()).ToArray())})";
                    }

                    lrcConnection.Open();
                    using (SqlDataReader lrcDataReader = lrcCommand.ExecuteReader()) {
                        if (lrcDataReader.Read()) {
                            // The count is parsed from text and stays 0 when no row is read.
                            int.TryParse(lrcDataReader[0].ToString(), out liCount);
                        }
                    }
                }
            }

            return liCount;
        }
    }
}
