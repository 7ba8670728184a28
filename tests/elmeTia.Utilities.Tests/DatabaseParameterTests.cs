/*
 * Checks parameters, the AppFrame version record and program registration against a database
 * fixture. Each class sits in the "database" xUnit collection, so the classes get the same fixture
 * through their constructors and never run in parallel with each other. Each test works under its
 * own program id (700 to 712), so rows left by one test do not meet another's. Tests write through
 * the library's classes and then read the results back, either through a new instance or through
 * the fixture's raw SQL helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.Parameter;
using elmeTia.Utilities.Parameter.Business;
using elmeTia.Utilities.Parameter.Entity;
using elmeTia.Utilities.Parameter.Utilities;
using elmeTia.Utilities.ProgramRegistration;
using elmeTia.Utilities.Session.Interface;
using elmeTia.Utilities.User;
using elmeTia.Utilities.Utilities;
using Xunit;
using Obsolete = elmeTia.Utilities.Parameter.Obsolete;

namespace elmeTia.Utilities.Tests
{
    [Collection("database")]
    public class DatabaseScriptsTests
    {
        readonly DatabaseFixture vrcDb;
        public DatabaseScriptsTests(DatabaseFixture vrpDb) => vrcDb = vrpDb;

        [Fact]
        public void Running_the_scripts_again_changes_no_object_and_no_row()
        {
            // A row with a known value is inserted before the rerun, so the test can show that
            // existing data is kept and not only that the counts stay the same.
            vrcDb.Execute("INSERT INTO tb_par_Parameter (pa_name, pa_defaultvalue, pa_desc, pa_prid, pa_type, pa_level) VALUES ('Survivor', 'x', '', 700, 1, 1)");
            string vrlCounts = Counts();

            vrcDb.RunAppFrameScripts();

            // The six counts are joined into one string, so a change in any one of the tables
            // fails this single comparison.
            Assert.Equal(vrlCounts, Counts());
            Assert.Equal("x", vrcDb.Scalar("SELECT pa_defaultvalue FROM tb_par_Parameter WHERE pa_prid = 700"));
        }

        string Counts()
        {
            // sysobjects is counted alongside the data tables, so a script that adds a database
            // object on a second run also changes the string.
            var vrlTables = new[] { "sysobjects", "tb_par_Parameter", "tb_prm_Parametr", "tb_pre_ProgramRegistration", "tb_pri_Privilege", "tb_usr_User" };
            return string.Join(";", vrlTables.Select(t => vrcDb.Count(t)));
        }
    }

    [Collection("database")]
    public class DatabaseParameterTests
    {
        /// <summary>
        /// The fixture's user id and full name; the tests compare the recorded insert and update
        /// users against them.
        /// </summary>
        const int Jan = DatabaseFixture.UserId;
        const string JanName = DatabaseFixture.UserFullName;
        readonly DatabaseFixture vrcDb;
        public DatabaseParameterTests(DatabaseFixture vrpDb) => vrcDb = vrpDb;

        // An add-on's parameters: a global one, one per user and one per workstation.
        class JobParameters : Cl_ParameterBase
        {
            public JobParameters(int vrpProgramId) : base(vrpProgramId) { }

            /// <summary>
            /// Sets up one parameter of each storage kind plus one that may be null. These defaults
            /// are what a reader gets when nothing has been saved, for example "A;B" for Columns in
            /// the later tests.
            /// </summary>
            protected override void Init()
            {
                InitParam("Printer", "PDF", E_DefaultValueType.Global, "Drukarka");
                InitParam("Columns", "A;B", E_DefaultValueType.User);
                InitParam("Folder", @"C:\Eksport", E_DefaultValueType.Workstation);
                // Only this parameter is declared as nullable; the test that clears Printer
                // expects validation to fail, because Printer was not declared this way.
                InitAllowNullParam("Legacy");
            }
        }

        [Fact]
        public void Saved_parameters_are_read_by_a_new_instance()
        {
            var vrlParameters = new JobParameters(701);
            vrlParameters["Printer"] = "HP";
            vrlParameters["Columns"] = "C";
            vrlParameters["Folder"] = @"D:\Eksport";
            Assert.True(vrlParameters.AreParametersValid());
            vrlParameters.SaveParameters();

            // A fresh instance holds only what it loads during construction, so these asserts show
            // the values made the trip to the database and back.
            var vrlRead = new JobParameters(701);

            Assert.Equal("HP", vrlRead["Printer"]);
            Assert.Equal("C", vrlRead["Columns"]);
            Assert.Equal(@"D:\Eksport", vrlRead["Folder"]);
            // The test checks that the stored row for the workstation parameter carries this
            // machine's name in pv_workstation.
            Assert.Equal(Cl_WorkstationGetter.GetWorkstationName(), vrcDb.Scalar(
                "SELECT pv_workstation FROM tb_par_ParameterValue JOIN tb_par_Parameter ON pv_pa_id = pa_id WHERE pa_prid = 701 AND pa_name = 'Folder'"));
        }

        [Fact]
        public void A_user_parameter_belongs_to_its_user_and_a_global_one_to_everybody()
        {
            var vrlParameters = new JobParameters(702);
            vrlParameters["Printer"] = "HP";
            vrlParameters["Columns"] = "C";
            vrlParameters.SaveParameters();

            // Cl_ProgramProperties.User is static, so it is swapped for another user and put back
            // in finally; without the restore, later tests would run as that user.
            Cl_User vrlUser = Cl_ProgramProperties.User;
            Cl_ProgramProperties.User = new Cl_User(6, "Anna", "Nowak", "AN", "");
            try
            {
                var vrlOtherUser = new JobParameters(702);
                // The other user gets the default Columns rather than "C", but gets the global
                // Printer value "HP".
                Assert.Equal("A;B", vrlOtherUser["Columns"]);
                Assert.Equal("HP", vrlOtherUser["Printer"]);
                vrlOtherUser["Columns"] = "D";
                vrlOtherUser.SaveParameters();
            }
            finally
            {
                Cl_ProgramProperties.User = vrlUser;
            }

            // Back as the fixture user, Columns is still "C", and Columns still has one definition
            // row, so the per-user values are not extra tb_par_Parameter rows.
            Assert.Equal("C", new JobParameters(702)["Columns"]);
            Assert.Equal(1, vrcDb.Count("tb_par_Parameter WHERE pa_prid = 702 AND pa_name = 'Columns'"));
        }

        // The next version of the add-on keeps "Columns" for everybody.
        class RetypedParameters : Cl_ParameterBase
        {
            public RetypedParameters(int vrpProgramId) : base(vrpProgramId) { }

            protected override void Init() => InitParam("Columns", "A;B", E_DefaultValueType.Global);
        }

        [Fact]
        public void A_parameter_initialized_with_another_type_takes_that_type()
        {
            // Saving with JobParameters first stores Columns as a user parameter, so the retyped
            // class meets an existing row of the other kind.
            new JobParameters(708).SaveParameters();

            var vrlRetyped = new RetypedParameters(708);
            vrlRetyped["Columns"] = "C";
            vrlRetyped.SaveParameter("Columns");

            Assert.Equal("C", new RetypedParameters(708)["Columns"]);
            // After the retyped save the test expects a single Columns row with pa_type = 1, so
            // the row is changed in place rather than duplicated.
            Assert.Equal(1, vrcDb.Count("tb_par_Parameter WHERE pa_prid = 708 AND pa_name = 'Columns' AND pa_type = 1"));
        }

        [Fact]
        public void A_parameter_keeps_its_validation_rule()
        {
            var vrlManager = new ClM_Parameter();
            // The rule goes in through UpdateParameter and comes back through LoadParameter, so it
            // has to be both written and read.
            vrlManager.UpdateParameter(new ClE_Parameter("Email", "a@b.pl", "", 709, 1, vrpValidationRule: "^.+@.+$"));

            Assert.Equal("^.+@.+$", vrlManager.LoadParameter(0, 709, "Email").ValidationRule);
        }

        [Fact]
        public void SaveParameter_saves_only_the_named_parameter()
        {
            var vrlParameters = new JobParameters(703);
            // Saving everything first gives both parameters stored rows; after that, saving only
            // Printer must leave Columns at its saved default "A;B".
            vrlParameters.SaveParameters();
            vrlParameters["Printer"] = "HP";
            vrlParameters["Columns"] = "C";

            vrlParameters.SaveParameter("Printer");

            var vrlRead = new JobParameters(703);
            Assert.Equal("HP", vrlRead["Printer"]);
            Assert.Equal("A;B", vrlRead["Columns"]);
            // A name that Init never declared throws instead of being ignored.
            Assert.Throws<InvalidOperationException>(() => vrlParameters.SaveParameter("Missing"));
        }

        [Fact]
        public void A_global_parameter_without_a_value_is_not_saved()
        {
            var vrlParameters = new JobParameters(704);
            vrlParameters["Printer"] = null;

            Assert.False(vrlParameters.AreParametersValid());
            // The exception message names the failing parameter.
            var vrlError = Assert.Throws<InvalidOperationException>(() => vrlParameters.SaveParameters());
            Assert.Contains("Printer", vrlError.Message);
            // The failed save leaves no row at all for program 704, not even for the valid
            // parameters, so validation runs before anything is written.
            Assert.Equal(0, vrcDb.Count("tb_par_Parameter WHERE pa_prid = 704"));
        }

        [Fact]
        public void Legacy_parameters_are_moved_once_into_the_new_table()
        {
            // Legacy rows for program 705 and one row for program 706, which the test later
            // expects to stay unmoved.
            vrcDb.Execute(@"INSERT INTO tb_prm_Parametr (pa_nazwa, pa_wartosc, pa_opis, pa_prid, pa_uz_idins, pa_uznazwains) VALUES ('Printer', 'Epson', NULL, 705, 3, 'Ewa Stara')
INSERT INTO tb_prm_Parametr (pa_nazwa, pa_wartosc, pa_opis, pa_prid) VALUES ('Legacy', '42', 'stary', 705)
INSERT INTO tb_prm_Parametr (pa_nazwa, pa_wartosc, pa_opis, pa_prid) VALUES ('Printer', 'Other program', '', 706)");

            // Constructing the instance is enough to move program 705's legacy rows: their values
            // are readable at once, and the name of the user who inserted them is carried into
            // pa_usnameins.
            var vrlParameters = new JobParameters(705);

            Assert.Equal("Epson", vrlParameters["Printer"]);
            Assert.Equal("42", vrlParameters["Legacy"]);
            Assert.Equal("Ewa Stara", vrcDb.Scalar("SELECT pa_usnameins FROM tb_par_Parameter WHERE pa_prid = 705 AND pa_name = 'Printer'"));
            vrlParameters.SaveParameters();
            // A second construction after the save must not move the legacy rows again, which
            // leaves exactly one Printer row.
            new JobParameters(705);
            Assert.Equal(1, vrcDb.Count("tb_par_Parameter WHERE pa_prid = 705 AND pa_name = 'Printer'"));
            Assert.Equal(0, vrcDb.Count("tb_par_Parameter WHERE pa_prid = 706"));
        }

        [Fact]
        public void Obsolete_parameter_manager_inserts_updates_and_loads()
        {
            // The older API is static and works on the entity object it is given.
            var vrlParameter = new Obsolete.ClE_Parameter("Printer", "HP", "Drukarka", 707);

            Obsolete.ClM_Parameter.UpdateParameter(vrlParameter);
            // The first UpdateParameter call has to insert and fill in Id; the second call, on the
            // same object, is expected to update that row, which the matching Id in the tuple
            // confirms.
            int vrlId = vrlParameter.Id;
            vrlParameter.Value = "Epson";
            Obsolete.ClM_Parameter.UpdateParameter(vrlParameter);

            var vrlLoaded = Obsolete.ClM_Parameter.LoadParameter(707, "Printer");
            Assert.True(vrlId > 0);
            // The tuple checks the value, the id and both recorded users at once: the insert user
            // id and the update user name both belong to the fixture user.
            Assert.Equal((vrlId, "Epson", Jan, JanName), (vrlLoaded.Id, vrlLoaded.Value, vrlLoaded.UserIdInsert, vrlLoaded.UserNameUpdate));
            Assert.Null(Obsolete.ClM_Parameter.LoadParameter(707, "Missing"));
        }

        [Fact]
        public void AppFrame_version_is_saved_as_a_global_parameter()
        {
            // Program id -1 holds the version rows, and the system type is part of the parameter
            // name, so each system type keeps its own row.
            new Cl_AppFrameVersionHelper(E_SystemType.Navireo).SaveLatestVersionInfo();

            // The expected value is the ProductVersion of the library's own assembly file.
            string vrlVersion = FileVersionInfo.GetVersionInfo(typeof(Cl_AppFrameVersionHelper).Assembly.Location).ProductVersion;
            Assert.Equal(vrlVersion, vrcDb.Scalar("SELECT pa_defaultvalue FROM tb_par_Parameter WHERE pa_prid = -1 AND pa_name = 'pa_AppFrameVersionNavireo'"));
        }

        [Fact]
        public void AppFrame_version_in_the_database_is_old_until_the_current_one_is_saved()
        {
            var vrlHelper = new Cl_AppFrameVersionHelper(E_SystemType.Subiekt);
            // With nothing saved yet for this system type, the stored version counts as old.
            Assert.True(vrlHelper.IsOldAppFrameVersionInDatabase());

            vrlHelper.SaveLatestVersionInfo();

            var vrlNextStart = new Cl_AppFrameVersionHelper(E_SystemType.Subiekt);
            Assert.False(vrlNextStart.IsOldAppFrameVersionInDatabase());
            // Passing true is expected to report old even right after the current version has been
            // saved.
            Assert.True(vrlNextStart.IsOldAppFrameVersionInDatabase(true));
        }
    }

    [Collection("database")]
    public class DatabaseProgramRegistrationTests
    {
        readonly DatabaseFixture vrcDb;
        public DatabaseProgramRegistrationTests(DatabaseFixture vrpDb) => vrcDb = vrpDb;

        /// <summary>
        /// A minimal program that is also its own licence: CurrentLicense returns this, and Session
        /// and Scripts are null, so registration has to work without them.
        /// </summary>
        class Program : I_Common, I_LicenseDetails
        {
            public Program(int vrpId, string vrpVersion) { ProgramId = vrpId; ProgramVersion = vrpVersion; }
            public int ProgramId { get; }
            public string ProgramName => "Zamówienia";
            /// <summary>
            /// The setter lets a test change the version between starts.
            /// </summary>
            public string ProgramVersion { get; set; }
            public I_LicenseDetails CurrentLicense => this;
            public I_Session Session => null;
            public E_SystemType System => E_SystemType.Subiekt;
            public string LicenseName => ProgramName;
            public IEnumerable<string> Scripts => null;
            public void SetLicense(I_LicenseDetails vrpLicense) { }
            public void SetSession(I_Session vrpSession) { }
        }

        // What Cl_License does at start: load the saved registration and commit the current one.
        static void Start(Program vrpProgram, string vrpLicense)
        {
            var vrlRegistration = new Cl_ProgramRegistration();
            var vrlManager = vrlRegistration.GetDbManager();
            // The first row, or null when the program has no saved registration, is passed on as
            // the previous state, so the very first start commits with nothing to compare against.
            var vrlOld = vrlManager.ProgramRegistrationLoad(vrpProgram.ProgramId, "").FirstOrDefault();
            vrlRegistration.VerifyProgramAndCommitToDatabase(vrlManager, vrlOld, vrlRegistration.Create(vrpProgram, vrpLicense));
        }

        [Fact]
        public void New_and_changed_registrations_are_saved_with_history()
        {
            var vrlProgram = new Program(711, "2.0.0");
            Assert.True(new Cl_ProgramRegistration().CanRegister());

            Start(vrlProgram, "LIC-A");
            // The id from the first start is kept so the test can show the second start updates
            // the same row.
            int vrlId = new Cl_ProgramRegistration().GetDbManager().ProgramRegistrationLoad(711).Single().Id;
            vrlProgram.ProgramVersion = "2.1.0";
            Start(vrlProgram, "LIC-B");

            var vrlManager = new Cl_ProgramRegistration().GetDbManager();
            var vrlSaved = vrlManager.ProgramRegistrationLoad(711).Single();
            Assert.Equal(vrlId, vrlSaved.Id);
            Assert.Equal("Zamówienia", vrlSaved.ProgramName);
            // The scripts version is expected to follow the program version.
            Assert.Equal(("2.1.0", "2.1.0", "LIC-B"), (vrlSaved.ProgramVersion, vrlSaved.ProgramScriptsVersion, vrlSaved.License));
            // Registration stores FileVersion, whereas the AppFrame version parameter stores
            // ProductVersion.
            Assert.Equal(FileVersionInfo.GetVersionInfo(typeof(Cl_ProgramRegistration).Assembly.Location).FileVersion, vrlSaved.ApplicationFrameVersion);
            var vrlHistory = vrlManager.HistoryLoad(711).ToList();
            // The history holds one entry per changed start, oldest first.
            Assert.Equal(new[] { "2.0.0", "2.1.0" }, vrlHistory.Select(h => h.ProgramVersion));
            Assert.Equal(new[] { "LIC-A", "LIC-B" }, vrlHistory.Select(h => h.License));
        }

        [Fact]
        public void An_unchanged_start_adds_no_history_and_an_empty_licence_keeps_the_saved_one()
        {
            var vrlProgram = new Program(712, "1.0.0");
            Start(vrlProgram, "LIC-A");
            Start(vrlProgram, "LIC-A");
            Start(vrlProgram, "");
            // Repeating the same start, and starting with an empty licence, add no history; only
            // the first start wrote an entry.
            Assert.Equal(1, vrcDb.Count("tb_pre_ProgramRegistrationHistory WHERE prh_prid = 712"));

            vrlProgram.ProgramVersion = "1.1.0";
            // A version change with an empty licence is expected to keep the saved licence, both
            // on the registration row and in the new history entry.
            Start(vrlProgram, "");

            var vrlManager = new Cl_ProgramRegistration().GetDbManager();
            Assert.Equal("LIC-A", vrlManager.ProgramRegistrationLoad(712).Single().License);
            Assert.Equal(new[] { "LIC-A", "LIC-A" }, vrlManager.HistoryLoad(712).Select(h => h.License));
        }
    }
}
