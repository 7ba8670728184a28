// A minimal add-on built on elmeTia.Utilities: database set-up, logged-in user, parameters, privileges, a session,
// an amount in Polish words and the purchase-orders mapper. Usage: AddOnExample.exe [path to ErpTables.sql]
// The connection string comes from the ELMETIA_CONNECTION_STRING environment variable (examples/run.sh sets it).
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AutoMapper;
using elmeTia.PurchasesOrders.Application.Shared;
using elmeTia.PurchasesOrders.View.Initialize.Map;
using elmeTia.PurchasesOrders.View.ParametersInstance.Create.ViewModel;
using elmeTia.Utilities;
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.NumberToTextConverter;
using elmeTia.Utilities.NumberToTextConverter.DigitConverter;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;
using elmeTia.Utilities.Parameter;
using elmeTia.Utilities.Parameter.Utilities;
using elmeTia.Utilities.Privilege.Business;
using elmeTia.Utilities.Privilege.Entity;
using elmeTia.Utilities.Privilege.Utilities;
using elmeTia.Utilities.Scripts;
using elmeTia.Utilities.Session.Manager;
using elmeTia.Utilities.User;
using PurchasesOrders.Initializer.Map;

namespace AddOnExample
{
    /// <summary>
    /// Main runs the steps in order over the static Cl_Connection and Cl_ProgramProperties values
    /// that earlier steps set. No step catches exceptions, so an exception from any step ends the
    /// program.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The same id goes to the parameters base class, the privileges base class, the granted
        /// user-privilege row and the session calls, which ties all of them to this add-on.
        /// </summary>
        private const int ProgramId = 9001;   // spc_prid of this add-on

        /// <summary>The add-on's parameters: one global, one per user.</summary>
        private sealed class Cl_AddOnParameters : Cl_ParameterBase
        {
            public Cl_AddOnParameters() : base(ProgramId) { }

            protected override void Init()
            {
                InitParam("Waluta", "PLN", E_DefaultValueType.Global, "Waluta dokumentów");
                InitParam("OstatniaKwota", "0", E_DefaultValueType.User, "Ostatnio przeliczona kwota");
            }

            public string Currency { get => (string)this["Waluta"]; set => this["Waluta"] = value; }
            /// <summary>
            /// The amount is kept as invariant-culture text, so 1234.56m is stored as "1234.56" and
            /// reads back as 1234.56 under any culture. Stored text that is not a number makes
            /// decimal.Parse throw a FormatException.
            /// </summary>
            public decimal LastAmount { get => decimal.Parse((string)this["OstatniaKwota"], CultureInfo.InvariantCulture); set => this["OstatniaKwota"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>The add-on's privileges.</summary>
        private sealed class Cl_AddOnPrivileges : Cl_PrivilegeBase
        {
            /// <summary>
            /// Init uses this symbol to define the privilege, and Main uses it to look the
            /// privilege up, check it and grant it.
            /// </summary>
            public const string OrderCreate = "ZAM_DODAJ";

            public Cl_AddOnPrivileges() : base(ProgramId) { }

            protected override void Init()
            {
                InitPrivilege(CreateGroup("Zamówienia"), OrderCreate, "Dodawanie zamówień", "Pozwala dodać zamówienie zakupu");
            }
        }

        private static int Main(string[] args)
        {
            // UTF-8 without a byte order mark lets the non-ASCII letters of the Polish words print
            // correctly and keeps a BOM out of redirected output.
            Console.OutputEncoding = new UTF8Encoding(false);
            string vrlConnectionString = Environment.GetEnvironmentVariable("ELMETIA_CONNECTION_STRING");
            if (string.IsNullOrWhiteSpace(vrlConnectionString))
            {
                Console.Error.WriteLine("ELMETIA_CONNECTION_STRING is not set (e.g. \"Data Source=127.0.0.1,14331;Initial Catalog=elmeTia;User ID=sa;Password=...\"); run examples/run.sh.");
                return 2;
            }

            // 1. Connection, the ERP's tables and the library's AppFrame scripts.
            Cl_Connection.ConnectionString = vrlConnectionString;
            // The connection is opened once here and reused by the later steps that take
            // Cl_Connection.Connection. It is disposed only at the end of Main.
            Cl_Connection.ConnectionType = E_ConnectionType.SqlConnection;
            Cl_Connection.Connection = new SqlConnection(vrlConnectionString);
            Cl_Connection.Connection.Open();
            Console.WriteLine($"Connection: {Cl_Connection.Connection.State} to {Cl_Connection.Connection.DataSource}/{Cl_Connection.Connection.Database}");

            string vrlErpTables = args.Length > 0 ? args[0] : FindErpTables();
            // The whole file goes to the server as one command, so it must be a single batch. It
            // cannot contain GO separators, because GO is not T-SQL.
            using (var vrlCommand = new SqlCommand(File.ReadAllText(vrlErpTables), Cl_Connection.Connection))
                vrlCommand.ExecuteNonQuery();
            Console.WriteLine($"ERP tables applied: {vrlErpTables}");

            new Cl_AppFrameScriptLauncher(E_SystemType.Subiekt, vrlConnectionString).ExecuteAppFrameScripts();
            Cl_ProgramProperties.SystemType = E_SystemType.Subiekt;
            Console.WriteLine($"AppFrame scripts: done, tb_par_Parameter exists = {new Cl_DatabaseManager().IsTableExists("tb_par_Parameter")}");

            // 2. Logged-in user.
            Cl_ProgramProperties.User = new Cl_User(1, "Jan", "Kowalski", "JK", "");
            // User 1 is the user whose privilege is granted below and whose id and full name are
            // written with the session.
            Console.WriteLine($"User: {Cl_ProgramProperties.User.Id} {Cl_ProgramProperties.User.FullName}");

            // 3. Parameters: load (defaults on first run), change, save, load again.
            var vrlParameters = new Cl_AddOnParameters();
            Console.WriteLine($"Parameters loaded: Waluta = {vrlParameters.Currency}, OstatniaKwota = {vrlParameters.LastAmount}");
            vrlParameters.LastAmount = 1234.56m;
            vrlParameters.SaveParameters();
            // A fresh instance is used so that the printed value comes from storage, not from the
            // instance changed above.
            Console.WriteLine($"Parameters saved, reloaded: OstatniaKwota = {new Cl_AddOnParameters().LastAmount}");

            // 4. Privilege: check, grant to the user, check again.
            var vrlPrivileges = new Cl_AddOnPrivileges();
            bool vrlHasPrivilege = vrlPrivileges.HasPrivilege(Cl_AddOnPrivileges.OrderCreate);
            Console.WriteLine($"Privilege {Cl_AddOnPrivileges.OrderCreate}: {vrlHasPrivilege}");
            if (!vrlHasPrivilege)
            {
                // Single throws InvalidOperationException if no privilege has this symbol, or if
                // more than one does.
                int vrlPrivilegeId = vrlPrivileges.GetPrivileges().Single(p => p.Symbol == Cl_AddOnPrivileges.OrderCreate).Id;
                new ClM_UserPrivilege().UserPrivilegeUpdate(new ClE_UserPrivilege { UserId = Cl_ProgramProperties.User.Id, PrivilegeId = vrlPrivilegeId, ProgramId = ProgramId });
                Console.WriteLine($"Privilege {Cl_AddOnPrivileges.OrderCreate} after granting: {vrlPrivileges.HasPrivilege(Cl_AddOnPrivileges.OrderCreate)}");
            }

            // 5. Session.
            var vrlSessions = new ClM_Session(Cl_Connection.Connection);
            Guid vrlSession = vrlSessions.SaveSession(Cl_ProgramProperties.User.Id, Cl_ProgramProperties.User.FullName, ProgramId);
            Console.WriteLine($"Session started: {vrlSession}, active sessions = {vrlSessions.GetActiveSessionsCount(ProgramId)}");

            // 6. The amount in Polish words with its currency.
            decimal vrlAmount = vrlParameters.LastAmount;
            // The amount comes from the same instance whose LastAmount was set to 1234.56 above;
            // it is not reread through a new instance.
            string[] vrlWords = new Cl_NumberToTextConverter().Convert(vrlAmount, new Cl_PolishTextRepresentationOfNumbers(), new Cl_TextDigitRepresentation()).ToArray();
            string[] vrlCurrencyWords = new Cl_CurrencyToTextConverter().ConvertCurrency(vrlParameters.Currency, vrlAmount).ToArray();
            // Both sequences must hold at least two items, or the indexing throws. The line
            // interleaves number words with currency words.
            Console.WriteLine($"{vrlAmount} {vrlParameters.Currency}: {vrlWords[0]} {vrlCurrencyWords[0]} {vrlWords[1]} {vrlCurrencyWords[1]}");

            // 7. The purchase-orders mapper.
            CustomMapper.MapperObject = new MapperConfiguration(c => c.AddProfile<ViewMapperProfile>()).CreateMapper();
            // The static CustomMapper.MapperObject is assigned just before this call so the mapper
            // exists before Map runs. AutoMapper throws if ViewMapperProfile has no map from
            // SelectedProducer to SelectedProducerDto.
            SelectedProducerDto vrlDto = CustomMapper.MapperObject.Map<SelectedProducerDto>(new SelectedProducer());
            Console.WriteLine($"Mapper: {nameof(SelectedProducer)} -> {vrlDto.GetType().FullName}");

            // The Guid returned by SaveSession selects the session to remove.
            vrlSessions.DeleteSessions(vrlSession);
            Console.WriteLine($"Session ended, active sessions = {vrlSessions.GetActiveSessionsCount(ProgramId)}");
            Cl_Connection.DisposeConnection();
            Console.WriteLine($"Connection: {Cl_Connection.Connection.State}");
            return 0;
        }

        /// <summary>stubs/InsERT/ErpTables.sql, looked for in the folders above the program.</summary>
        private static string FindErpTables()
        {
            // The search starts in the program's base folder and climbs one parent at a time up to
            // the root, so the nearest folder holding stubs/InsERT/ErpTables.sql wins. For
            // example, from a bin/Debug output folder it checks bin/Debug, then bin, then the
            // project folder, and so on.
            for (var vrlDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); vrlDir != null; vrlDir = vrlDir.Parent)
            {
                string vrlPath = Path.Combine(vrlDir.FullName, "stubs", "InsERT", "ErpTables.sql");
                if (File.Exists(vrlPath))
                    return vrlPath;
            }
            // This is reached only when no folder up to the root has the file. Main does not catch
            // it, so the program ends with this exception.
            throw new FileNotFoundException("stubs/InsERT/ErpTables.sql not found above the program folder: pass its path as the first argument.");
        }
    }
}
