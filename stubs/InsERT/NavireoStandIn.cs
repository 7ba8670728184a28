// Stand-in for the InsERT Navireo host (the COM objects InsERT.Navireo, Baza and the ADODB connection): a managed
// object whose Baza.Polaczenie.ConnectionString is the ADO connection string the ERP gives its add-ons, built from the
// SqlClient connection string of the setting ELMETIA_CONNECTION_STRING (the SQL Server stand-in on this machine).
using System;
using System.Data.SqlClient;

namespace InsERT.Stub
{
    public class NavireoStandIn : Navireo, Baza, ADODB.Connection
    {
        public NavireoStandIn() : this(Environment.GetEnvironmentVariable("ELMETIA_CONNECTION_STRING"))
        {
        }

        public NavireoStandIn(string vrpSqlConnectionString)
        {
            var vrlSql = new SqlConnectionStringBuilder(vrpSqlConnectionString);
            string vrlLogin = vrlSql.IntegratedSecurity || string.IsNullOrEmpty(vrlSql.UserID)
                ? "Integrated Security=SSPI"
                : $"Persist Security Info=True;User ID={vrlSql.UserID};Password={vrlSql.Password}";
            ConnectionString = $"Provider=SQLOLEDB.1;{vrlLogin};Initial Catalog={vrlSql.InitialCatalog};Data Source={vrlSql.DataSource};" +
                               $"Use Procedure for Prepare=1;Auto Translate=True;Packet Size=4096;Workstation ID={Environment.MachineName}";
        }

        public Baza Baza => this;

        public ADODB.Connection Polaczenie => this;

        public string ConnectionString { get; }
    }
}
