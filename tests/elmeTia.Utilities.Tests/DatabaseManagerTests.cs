/*
 * Builds connection strings for a chosen catalog from one environment variable, runs raw SQL
 * batches, and checks Cl_DatabaseManager's lookups for tables, stored procedures and column
 * values. The test first runs a batch that creates a table and a procedure when they are absent
 * and resets the rows to two 'A' and one 'B'. It then reads the lowest 'A' id straight from the
 * table, so the overload that takes an extra id has a real row to work with.
 */
using System;
using System.Data.SqlClient;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    /// <summary>Runs against the SQL Server stand-in named by ELMETIA_CONNECTION_STRING (tests/run.sh starts it).</summary>
    public class DatabaseManagerTests
    {
        public static string ConnectionString(string vrpDatabase)
        {
            // Throws with a readable message when the variable is missing, so
            // SqlConnectionStringBuilder is never handed null.
            string vrlSetting = Environment.GetEnvironmentVariable("ELMETIA_CONNECTION_STRING")
                ?? throw new InvalidOperationException("ELMETIA_CONNECTION_STRING is not set: run the tests with tests/run.sh.");
            // Every setting from the variable is kept and only the catalog is replaced, so passing
            // "dbmanager" targets that database on the same server.
            return new SqlConnectionStringBuilder(vrlSetting) { InitialCatalog = vrpDatabase }.ConnectionString;
        }

        /// <summary>
        /// Sends the whole batch as one command on a new connection, so it may hold several
        /// statements but no GO separators; the using declarations dispose the command and the
        /// connection when the method returns.
        /// </summary>
        public static void Execute(string vrpConnectionString, string vrpBatch)
        {
            using var vrlConnection = new SqlConnection(vrpConnectionString);
            vrlConnection.Open();
            using var vrlCommand = new SqlCommand(vrpBatch, vrlConnection);
            vrlCommand.ExecuteNonQuery();
        }

        [Fact]
        public void Finds_tables_procedures_and_values_created_by_a_batch()
        {
            string vrlConnectionString = ConnectionString("dbmanager");
            // The IF NOT EXISTS guards and the DELETE let the batch run again: the table and the
            // procedure survive between runs, but the rows are reset, so the expected counts stay
            // 2, 1 and 0.
            Execute(vrlConnectionString, @"
IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = 'tb_tst_Item' AND type = 'U')
    CREATE TABLE tb_tst_Item (it_id int IDENTITY(1,1) PRIMARY KEY, it_symbol varchar(50) NOT NULL)
DELETE FROM tb_tst_Item
INSERT INTO tb_tst_Item (it_symbol) VALUES ('A')
INSERT INTO tb_tst_Item (it_symbol) VALUES ('A')
INSERT INTO tb_tst_Item (it_symbol) VALUES ('B')
IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = 'sp_tst_ItemLoad' AND type = 'P')
    EXEC('CREATE PROCEDURE sp_tst_ItemLoad @it_id int = 0 AS SELECT * FROM tb_tst_Item WHERE (@it_id = 0 OR it_id = @it_id)')");
            var vrlManager = new Cl_DatabaseManager(vrlConnectionString);
            int vrlFirstA;
            using (var vrlConnection = new SqlConnection(vrlConnectionString))
            {
                vrlConnection.Open();
                // DELETE does not reseed the IDENTITY column, so ids keep growing from run to run
                // and the first 'A' id has to be read rather than assumed to be 1.
                vrlFirstA = (int)new SqlCommand("SELECT MIN(it_id) FROM tb_tst_Item WHERE it_symbol = 'A'", vrlConnection).ExecuteScalar();
            }

            Assert.True(vrlManager.IsTableExists("tb_tst_Item"));
            Assert.False(vrlManager.IsTableExists("tb_tst_Missing"));
            Assert.True(vrlManager.IsStoredProcedureExists("sp_tst_ItemLoad"));
            Assert.False(vrlManager.IsStoredProcedureExists("sp_tst_Missing"));
            Assert.Equal(2, vrlManager.CheckValueExistsInDatabase("tb_tst_Item", "it_symbol", "A"));
            // The two 'A' rows counted 2 above; with the first 'A' id passed as the extra argument
            // the test expects 1, so that row is left out of the count.
            Assert.Equal(1, vrlManager.CheckValueExistsInDatabase("tb_tst_Item", "it_symbol", "A", vrlFirstA));
            Assert.Equal(0, vrlManager.CheckValueExistsInDatabase("tb_tst_Item", "it_symbol", "C"));
        }
    }
}
