/*
 * Prepares one shared test database for every class in the database collection. It points the
 * static Cl_Connection at the jobs database and opens it, creates the ERP tables, runs the
 * AppFrame scripts and installs a program user. The values it replaces are captured first and
 * restored in Dispose. The helpers run batches, scalars and counts on separate connections built
 * from the same connection string.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.Scripts;
using elmeTia.Utilities.User;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    /// <summary>What an add-on does at start: static connection to "jobs", ERP tables, AppFrame scripts (twice, as on every start), user.</summary>
    public class DatabaseFixture : IDisposable
    {
        /// <summary>
        /// Must match the Cl_User built in the constructor, whose first and last names give
        /// UserFullName, because tests compare saved audit and session data with both constants.
        /// </summary>
        public const int UserId = 5;
        public const string UserFullName = "Jan Kowalski";

        /// <summary>
        /// Field initializers run before the constructor body, so these fields hold the previous
        /// static values before the constructor overwrites them; User is read only if it is
        /// initialized, otherwise null is kept.
        /// </summary>
        readonly string vrcOldConnectionString = Cl_Connection.ConnectionString;
        readonly SqlConnection vrcOldConnection = Cl_Connection.Connection;
        readonly Cl_User vrcOldUser = Cl_ProgramProperties.IsUserInitialized() ? Cl_ProgramProperties.User : null;

        public string ConnectionString { get; } = DatabaseManagerTests.ConnectionString("jobs");

        public DatabaseFixture()
        {
            Cl_Connection.ConnectionString = ConnectionString;
            Cl_Connection.Connection = new SqlConnection(ConnectionString);
            Cl_Connection.Connection.Open();

            DatabaseManagerTests.Execute(ConnectionString, File.ReadAllText(Path.Combine(RepositoryRoot(), "stubs", "InsERT", "ErpTables.sql")));
            RunAppFrameScripts();
            RunAppFrameScripts();

            Cl_ProgramProperties.User = new Cl_User(UserId, "Jan", "Kowalski", "JK", "");
        }

        public void RunAppFrameScripts()
        {
            new Cl_AppFrameScriptLauncher(E_SystemType.Subiekt, ConnectionString).ExecuteAppFrameScripts();
        }

        public void Execute(string vrpBatch) => DatabaseManagerTests.Execute(ConnectionString, vrpBatch);

        public object Scalar(string vrpQuery)
        {
            using var vrlConnection = new SqlConnection(ConnectionString);
            vrlConnection.Open();
            using var vrlCommand = new SqlCommand(vrpQuery, vrlConnection);
            return vrlCommand.ExecuteScalar();
        }

        /// <summary>
        /// The argument is appended after FROM: for example, Count("tb_sys_Session WHERE se_prid =
        /// 731") runs SELECT COUNT(*) FROM tb_sys_Session WHERE se_prid = 731.
        /// </summary>
        public int Count(string vrpFromWhere) => Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + vrpFromWhere));

        static string RepositoryRoot()
        {
            // xunit may shadow-copy the assembly: its code base names the build folder
            foreach (string vrlStart in new[] { new Uri(typeof(DatabaseFixture).Assembly.CodeBase).LocalPath, typeof(DatabaseFixture).Assembly.Location })
            {
                var vrlDirectory = new DirectoryInfo(Path.GetDirectoryName(vrlStart));
                // Climbs parent folders until one holds elmeTia.slnx; passing the root gives null,
                // and the next start path is tried.
                while (vrlDirectory != null && !File.Exists(Path.Combine(vrlDirectory.FullName, "elmeTia.slnx")))
                    vrlDirectory = vrlDirectory.Parent;
                if (vrlDirectory != null)
                    return vrlDirectory.FullName;
            }
            throw new InvalidOperationException("elmeTia.slnx not found above the test assembly.");
        }

        public void Dispose()
        {
            Cl_Connection.Connection.Dispose();
            Cl_Connection.Connection = vrcOldConnection;
            Cl_Connection.ConnectionString = vrcOldConnectionString;
            Cl_ProgramProperties.User = vrcOldUser;
        }
    }

    /// <summary>
    /// Binds the fixture to the database collection, so xUnit creates one instance for all classes
    /// marked with that collection and does not run those classes in parallel.
    /// </summary>
    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
