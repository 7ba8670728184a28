/*
 * Runs licence verification for the three licence kinds up to rejection, answering each dialog it
 * raises, and also checks the licence-line regex and the connection-string conversion. Tests that
 * verify clear the static Cl_Connection.ConnectionString first and put the old value back in
 * finally. Create maps each kind name to its licence class, and all of them share one test program
 * and one test licence record. The last test needs a reachable database, whose connection string
 * comes from DatabaseManagerTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using elmeTia.Utilities.License;
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.Session.Interface;
using elmeTia.Utilities.Utilities;
using InsERT.Stub;
using Xunit;

// Dialogs are answered through Application.OpenForms and the library keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace elmeTia.Utilities.Tests
{
    /// <summary>The licence checks stay in force: they are tried up to their rejection, with no licence made.</summary>
    [Collection("GUI")]
    public class LicenseTests
    {
        private readonly TestProgram vrcProgram = new TestProgram();
        /// <summary>
        /// A single licence record: the list-taking class gets the whole array, and the other two
        /// classes get its first element.
        /// </summary>
        private readonly I_LicenseDetails[] vrcLicenses = { new TestLicense() };

        public static IEnumerable<object[]> Licenses()
        {
            yield return new object[] { "Subiekt" };
            yield return new object[] { "Navireo" };
            yield return new object[] { "Nexo" };
        }

        /// <summary>
        /// Any name other than the first two falls to the default arm and builds the third class.
        /// </summary>
        private Cl_LicenseBase Create(string vrpKind) => vrpKind switch
        {
            "Subiekt" => new Cl_License(vrcProgram, vrcLicenses),
            "Navireo" => new Cl_LicenseNavireo(vrcProgram, vrcLicenses[0]),
            _ => new Cl_LicenseNexo(vrcProgram, vrcLicenses[0])
        };

        [Theory]
        [MemberData(nameof(Licenses))]
        public void No_licence_and_no_file_chosen_is_rejected(string vrpKind)
        {
            string vrlConnectionString = Cl_Connection.ConnectionString;
            Cl_Connection.ConnectionString = null;
            try
            {
                Cl_LicenseBase vrlLicense = Create(vrpKind);
                // Cancel closes the file dialog without a choice, and No then declines loading
                // another file. The answers follow that order: file dialog first, then the
                // question.
                E_LicenseVerification vrlResult = Dialogs.Run(vrlLicense.Verification, out var seen, Dialogs.Cancel, Dialogs.Press("No"));

                Assert.Equal(E_LicenseVerification.LicenseRejected, vrlResult);
                Assert.Equal("Wybierz plik licencji programu Program testowy", seen[0].Caption);
                Assert.Equal(Cl_ErrorMessages.vrsNoLicenseFile + Environment.NewLine + Cl_Utilities.vrsLoadNewLicenseFileQuestion + "?", seen[1].Text);
                // A rejection does not fall back to demo mode.
                Assert.False(vrlLicense.Demo);
            }
            finally
            {
                Cl_Connection.ConnectionString = vrlConnectionString;
            }
        }

        [Theory]
        [MemberData(nameof(Licenses))]
        public void A_file_that_is_not_a_licence_cannot_be_read(string vrpKind)
        {
            string vrlConnectionString = Cl_Connection.ConnectionString;
            Cl_Connection.ConnectionString = null;
            string vrlFile = Path.Combine(Path.GetTempPath(), "licencja-" + Guid.NewGuid().ToString("N") + ".lic");
            // Plain text that is no licence. Choosing it leads to the cannot-read message, and No
            // then declines another try.
            File.WriteAllText(vrlFile, "To nie licencja!");
            try
            {
                Cl_LicenseBase vrlLicense = Create(vrpKind);
                E_LicenseVerification vrlResult = Dialogs.Run(vrlLicense.Verification, out var seen, Dialogs.ChooseFile(vrlFile, "Open"), Dialogs.Press("No"));

                Assert.Equal(E_LicenseVerification.LicenseRejected, vrlResult);
                Assert.StartsWith(Cl_ErrorMessages.vrsCannotReadLicense, seen[1].Text);
            }
            finally
            {
                File.Delete(vrlFile);
                Cl_Connection.ConnectionString = vrlConnectionString;
            }
        }

        [Fact]
        public void Licence_regex_gives_one_match_per_line_empty_lines_included()
        {
            // Both CRLF and a lone LF end a line, and the empty line between them still yields a
            // match with an empty linia group, giving five values.
            var vrlLines = System.Text.RegularExpressions.Regex.Matches("PROGRAM_TESTOWY\r\n123-456-78-90\r\n\r\nFirma\nSp. z o.o.", Cl_Utilities.vrsLicenseRegex)
                .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups["linia"].Value);

            Assert.Equal(new[] { "PROGRAM_TESTOWY", "123-456-78-90", "", "Firma", "Sp. z o.o." }, vrlLines);
        }

        [Fact]
        public void Switching_the_licence_file_without_choosing_one_is_rejected()
        {
            var vrlLicense = new Cl_License(vrcProgram, vrcLicenses);

            // Cancelling the single file dialog is enough to get a rejection.
            Assert.Equal(E_LicenseVerification.LicenseRejected, Dialogs.Run(() => vrlLicense.SwitchLicenseFile(false, false), out _, Dialogs.Cancel));
        }

        [Fact]
        public void Navireo_connection_string_keeps_the_login_and_adds_what_is_asked()
        {
            // The conversion reorders the parts, putting the login first, and adds
            // MultipleActiveResultSets=True. With false it leaves that out, and a Windows login
            // keeps Integrated Security at the end.
            Cl_ProgramProperties.vrsNavireo = new NavireoStandIn("Data Source=127.0.0.1,14330;Initial Catalog=Firma;User ID=sa;Password=tajne");
            Assert.Equal("User ID=sa;Password=tajne;Initial Catalog=Firma;Data Source=127.0.0.1,14330;MultipleActiveResultSets=True",
                Cl_Connection.ConvertConnString(Cl_ProgramProperties.vrsNavireo));

            var vrlWindowsLogin = new NavireoStandIn("Data Source=127.0.0.1,14330;Initial Catalog=Firma;Integrated Security=True");
            Assert.Equal("Initial Catalog=Firma;Data Source=127.0.0.1,14330;Integrated Security=True",
                Cl_Connection.ConvertConnString(vrlWindowsLogin, false));
        }

        [Fact]
        public void Navireo_connection_string_reaches_the_erp_database()
        {
            // Needs a live SQL Server with a navireo database; the converted string must open it
            // and land in that catalog.
            string vrlConnectionString = Cl_Connection.ConvertConnString(new NavireoStandIn(DatabaseManagerTests.ConnectionString("navireo")), false);

            using var vrlConnection = new System.Data.SqlClient.SqlConnection(vrlConnectionString);
            vrlConnection.Open();
            Assert.Equal("navireo", vrlConnection.Database);
        }

        /// <summary>
        /// Supplies the program name used in the file dialog caption; SetLicense keeps whatever
        /// licence the code under test assigns, and the session is always null.
        /// </summary>
        private class TestProgram : I_Common
        {
            public string ProgramName => "Program testowy";
            public string ProgramVersion => "1.0.0";
            public I_LicenseDetails CurrentLicense { get; private set; }
            public void SetLicense(I_LicenseDetails vrpLicense) => CurrentLicense = vrpLicense;
            public I_Session Session => null;
            public void SetSession(I_Session vrpSession) { }
        }

        /// <summary>
        /// A licence record whose LicenseName is the same text as the first line of the regex test
        /// input; it lists no scripts.
        /// </summary>
        private class TestLicense : I_LicenseDetails
        {
            public int ProgramId => 901;
            public E_SystemType System => E_SystemType.Navireo;
            public string LicenseName => "PROGRAM_TESTOWY";
            public IEnumerable<string> Scripts => new string[0];
        }
    }
}
