/*
 * Checks privilege definitions, privilege groups, grants, roles and user synchronisation against
 * the database fixture. JobPrivileges declares privileges from a list of symbols, ReloadPrivileges
 * writes them, and the ClM_ managers read the rows back to check ids, groups and active flags. A
 * user gets a privilege either through a direct ClM_UserPrivilege grant or through the role,
 * role-privilege and user-role rows that GiveRole writes; Cl_RoleToPrivilegeMover folds roles into
 * direct grants. Each test uses its own program id (721 to 727) or its own source user ids, so
 * rows from one test do not meet another's.
 */
using System;
using System.Linq;
using elmeTia.Utilities.MultiSystem.Utilities;
using elmeTia.Utilities.Privilege.Business;
using elmeTia.Utilities.Privilege.Entity;
using elmeTia.Utilities.Privilege.Utilities;
using elmeTia.Utilities.User.Business;
using elmeTia.Utilities.User.Utilities;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    [Collection("database")]
    public class DatabasePrivilegeTests
    {
        const int Jan = DatabaseFixture.UserId;
        const string JanName = DatabaseFixture.UserFullName;
        readonly DatabaseFixture vrcDb;
        public DatabasePrivilegeTests(DatabaseFixture vrpDb) => vrcDb = vrpDb;

        // DOC_* in the group "Dokumenty", the others in the default group
        class JobPrivileges : Cl_PrivilegeBase
        {
            readonly string[] vrcSymbols;
            /// <summary>
            /// The symbols are kept so that Init, called from the base class, can declare them.
            /// </summary>
            public JobPrivileges(int vrpProgramId, params string[] vrpSymbols) : base(vrpProgramId) => vrcSymbols = vrpSymbols;

            protected override void Init()
            {
                var vrlDocuments = CreateGroup("Dokumenty", "Dokumenty handlowe");
                // The test expects this group to be stored under the name "Brak".
                var vrlDefault = CreateDefaultGroup();
                // The "DOC" prefix picks the group. Each description is padded with spaces, and
                // the synchronisation test expects it stored trimmed as "opis".
                foreach (string vrlSymbol in vrcSymbols)
                    InitPrivilege(vrlSymbol.StartsWith("DOC") ? vrlDocuments : vrlDefault, vrlSymbol, "Uprawnienie " + vrlSymbol, " opis ");
            }
        }

        /// <summary>
        /// Single throws when the symbol is missing or appears twice, so a wrong symbol fails the
        /// test here.
        /// </summary>
        static int PrivilegeId(JobPrivileges vrpPrivileges, string vrpSymbol) => vrpPrivileges.GetPrivileges().Single(p => p.Symbol == vrpSymbol).Id;

        // a role with the privileges, given to the user
        static int GiveRole(int vrpProgramId, int vrpUserId, params int[] vrpPrivilegeIds)
        {
            // A new ClE_Role object is built on each call. RoleUpdate has to fill in vrlRole.Id
            // before the role-privilege and user-role rows are written, which is why the calls
            // come in this order.
            var vrlRole = new ClE_Role { Symbol = "KIER", Name = "Kierownik", ProgramId = vrpProgramId, Active = true };
            new ClM_Role().RoleUpdate(vrlRole);
            foreach (int vrlPrivilegeId in vrpPrivilegeIds)
                new ClM_RolePrivilege().RolePrivilegeUpdate(new ClE_RolePrivilege { RoleId = vrlRole.Id, PrivilegeId = vrlPrivilegeId, Active = true, ProgramId = vrpProgramId });
            new ClM_UserRole().UserRoleUpdate(new ClE_UserRole { UserId = vrpUserId, RoleId = vrlRole.Id, Active = true, ProgramId = vrpProgramId });
            return vrlRole.Id;
        }

        [Fact]
        public void Privileges_and_groups_are_synchronised_into_the_database()
        {
            var vrlPrivileges = new JobPrivileges(721, "DOC_EDIT", "DOC_DELETE", "SETTINGS");
            vrlPrivileges.ReloadPrivileges();

            // Sorting by Id gives declaration order, which the next assert relies on.
            var vrlSaved = new ClM_Privilege().PrivilegeLoad(0, 721).OrderBy(p => p.Id).ToList();
            var vrlGroups = new ClM_PrivilegeGroup().PrivilegeGroupLoad(721).ToList();
            Assert.Equal(new[] { "DOC_EDIT", "DOC_DELETE", "SETTINGS" }, vrlSaved.Select(p => p.Symbol));
            Assert.All(vrlSaved, p => Assert.True(p.Active));
            // Groups are expected in creation order: the named group before the default one.
            Assert.Equal(new[] { "Dokumenty", "Brak" }, vrlGroups.Select(g => g.Name));
            Assert.Equal((vrlGroups[0].Id, "Uprawnienie DOC_EDIT", "opis"), (vrlSaved[0].GroupId, vrlSaved[0].Name, vrlSaved[0].Description));
            // The ids held in memory must match the stored ones, so later grants point at real
            // rows.
            Assert.Equal(vrlSaved.Select(p => p.Id), vrlPrivileges.GetPrivileges().Select(p => p.Id));
        }

        [Fact]
        public void A_dropped_privilege_is_deactivated_with_its_empty_group_and_comes_back_with_its_id()
        {
            var vrlFirst = new JobPrivileges(722, "DOC_EDIT", "SETTINGS");
            vrlFirst.ReloadPrivileges();

            // Declaring only DOC_EDIT is expected to deactivate SETTINGS and drop the default
            // group, which is now empty.
            new JobPrivileges(722, "DOC_EDIT").ReloadPrivileges();

            Assert.False(new ClM_Privilege().PrivilegeLoad(0, 722).Single(p => p.Symbol == "SETTINGS").Active);
            Assert.Equal(new[] { "Dokumenty" }, new ClM_PrivilegeGroup().PrivilegeGroupLoad(722).Select(g => g.Name));

            var vrlAgain = new JobPrivileges(722, "DOC_EDIT", "SETTINGS");
            vrlAgain.ReloadPrivileges();

            // When SETTINGS is declared again it gets its old row back, not a new id.
            Assert.Equal(PrivilegeId(vrlFirst, "SETTINGS"), PrivilegeId(vrlAgain, "SETTINGS"));
            Assert.Equal(2, new ClM_Privilege().PrivilegeLoad(0, 722).Count(p => p.Active));
            Assert.Equal(2, new ClM_PrivilegeGroup().PrivilegeGroupLoad(722).Count());
        }

        [Fact]
        public void A_privilege_is_granted_to_a_user_directly_or_through_a_role()
        {
            var vrlPrivileges = new JobPrivileges(723, "DOC_EDIT", "DOC_DELETE");
            // Without a user id the check applies to the fixture user.
            Assert.False(vrlPrivileges.HasPrivilege("DOC_EDIT"));
            Assert.False(vrlPrivileges.IsAdvanced());

            new ClM_UserPrivilege().UserPrivilegeUpdate(new ClE_UserPrivilege { UserId = Jan, PrivilegeId = PrivilegeId(vrlPrivileges, "DOC_EDIT"), ProgramId = 723 });
            GiveRole(723, 6, PrivilegeId(vrlPrivileges, "DOC_DELETE"));

            Assert.True(vrlPrivileges.HasPrivilege("DOC_EDIT"));
            // The direct grant belongs to the fixture user only, so user 6 does not get DOC_EDIT
            // from it.
            Assert.False(vrlPrivileges.HasPrivilege("DOC_EDIT", 6));
            Assert.True(vrlPrivileges.HasPrivilege("DOC_DELETE", 6));
            // The test expects IsAdvanced to be true once a role is in use for the program.
            Assert.True(vrlPrivileges.IsAdvanced());
            vrlPrivileges.CheckPrivilege("DOC_EDIT");
            // A missing privilege raises Cl_PrivilegeException, which carries the symbol and the
            // user that was checked.
            var vrlError = Assert.Throws<Cl_PrivilegeException>(() => vrlPrivileges.CheckPrivilege("DOC_DELETE"));
            Assert.Equal(("DOC_DELETE", Jan), (vrlError.PrivilegeSymbol, vrlError.UserId));
        }

        [Fact]
        public void Inactive_grants_and_privileges_of_other_programs_give_nothing()
        {
            var vrlPrivileges = new JobPrivileges(724, "DOC_EDIT");
            vrlPrivileges.ReloadPrivileges();
            // Program 725 declares the same symbol but has no grant, so the grant on program 724
            // must not reach it.
            var vrlOther = new JobPrivileges(725, "DOC_EDIT");
            var vrlGrant = new ClE_UserPrivilege { UserId = Jan, PrivilegeId = PrivilegeId(vrlPrivileges, "DOC_EDIT"), ProgramId = 724 };
            new ClM_UserPrivilege().UserPrivilegeUpdate(vrlGrant);
            Assert.True(vrlPrivileges.HasPrivilege("DOC_EDIT"));
            Assert.False(vrlOther.HasPrivilege("DOC_EDIT"));

            // The same grant object is saved again with Active false, which is expected to update
            // its row in place.
            vrlGrant.Active = false;
            new ClM_UserPrivilege().UserPrivilegeUpdate(vrlGrant);

            Assert.False(vrlPrivileges.HasPrivilege("DOC_EDIT"));
            // A symbol never declared in Init throws ArgumentException rather than returning
            // false.
            Assert.Throws<ArgumentException>(() => vrlPrivileges.HasPrivilege("NOT_INITED"));
        }

        [Fact]
        public void Roles_are_turned_into_user_privileges_and_deactivated()
        {
            var vrlPrivileges = new JobPrivileges(726, "DOC_EDIT", "DOC_DELETE");
            vrlPrivileges.ReloadPrivileges();
            int vrlEdit = PrivilegeId(vrlPrivileges, "DOC_EDIT"), vrlDelete = PrivilegeId(vrlPrivileges, "DOC_DELETE");
            // The grants overlap on purpose: DOC_DELETE comes through two roles, and DOC_EDIT
            // through a role and a direct grant.
            GiveRole(726, 7, vrlEdit, vrlDelete);
            GiveRole(726, 7, vrlDelete);
            new ClM_UserPrivilege().UserPrivilegeUpdate(new ClE_UserPrivilege { UserId = 7, PrivilegeId = vrlEdit, ProgramId = 726 });

            new Cl_RoleToPrivilegeMover(726).MoveRolesToPrivileges();

            var vrlGranted = new ClM_UserPrivilege().UserPrivilegeLoad(726).Where(p => p.Active && p.UserId == 7).Select(p => p.PrivilegeId).OrderBy(i => i);
            // Exactly one active grant per privilege is expected after the move, with no
            // duplicates from the overlapping roles.
            Assert.Equal(new[] { vrlEdit, vrlDelete }.OrderBy(i => i), vrlGranted);
            Assert.All(new ClM_Role().RoleLoad(726), r => Assert.False(r.Active));
            // The two roles wrote three role-privilege rows (two and one), and all of them end up
            // inactive.
            Assert.Equal(new[] { false, false, false }, new ClM_RolePrivilege().RolePrivilegeLoad(726).Select(r => r.Active));
            Assert.All(new ClM_UserRole().UserRoleLoad(726), r => Assert.False(r.Active));
            Assert.True(vrlPrivileges.HasPrivilege("DOC_DELETE", 7));
            // With every role deactivated, IsAdvanced is expected to be false again.
            Assert.False(vrlPrivileges.IsAdvanced());
        }

        [Fact]
        public void Roles_and_groups_are_saved_updated_and_removed()
        {
            var vrlRoles = new ClM_Role();
            var vrlRole = new ClE_Role { Symbol = "MAG", Name = "Magazynier", ProgramId = 727, Active = true };
            vrlRoles.RoleUpdate(vrlRole);
            vrlRole.Name = "Magazynier główny";
            // The second RoleUpdate on the same object changes the stored row rather than adding
            // one.
            vrlRoles.RoleUpdate(vrlRole);

            ClE_Role vrlSaved = vrlRoles.RoleGet(vrlRole.Id);
            // The insert user name and the update user id are both recorded for the fixture user.
            Assert.Equal(("Magazynier główny", JanName, Jan), (vrlSaved.Name, vrlSaved.UserNameInsert, vrlSaved.UserIdUpdate));
            Assert.Equal(vrlRole.Id, vrlRoles.RoleGet(727, "MAG").Id);
            vrlRole.Active = false;
            vrlRoles.RoleUpdate(vrlRole);
            // Looking up by program and symbol is expected to return null for an inactive role.
            Assert.Null(vrlRoles.RoleGet(727, "MAG"));

            var vrlGroups = new ClM_PrivilegeGroup();
            var vrlGroup = new ClE_PrivilegeGroup { Name = "Raporty", ProgramId = 727 };
            vrlGroups.PrivilegeGroupSave(vrlGroup);
            var vrlLoaded = vrlGroups.PrivilegeGroupLoad(727).Single();
            vrlLoaded.Name = "Raporty sprzedaży";
            vrlGroups.PrivilegeGroupSave(vrlLoaded);
            Assert.Equal(new[] { "Raporty sprzedaży" }, vrlGroups.PrivilegeGroupLoad(727).Select(g => g.Name));
            // PrivilegeGroupGet returns a sequence, so the asserts use Single here and Empty after
            // the delete.
            Assert.Equal(vrlGroup.Id, vrlGroups.PrivilegeGroupGet(vrlGroup.Id).Single().Id);
            vrlGroups.PrivilegeGroupDelete(vrlGroup);
            Assert.Empty(vrlGroups.PrivilegeGroupGet(vrlGroup.Id));
        }
    }

    [Collection("database")]
    public class DatabaseUserTests
    {
        readonly DatabaseFixture vrcDb;
        public DatabaseUserTests(DatabaseFixture vrpDb) => vrcDb = vrpDb;

        [Fact]
        public void ERP_users_are_copied_into_elmeTia_users_and_read_by_system_id_id_and_barcode()
        {
            // One user row is inserted into each of the two source tables that the synchronisers
            // read.
            vrcDb.Execute(@"INSERT INTO pd_Uzytkownik (uz_Id, uz_Identyfikator, uz_Imie, uz_Nazwisko, uz_Status) VALUES (901, 'AK', 'Adam', 'Kowal', 1)
INSERT INTO nx_Uzytkownik (Id, Symbol, Imie, Nazwisko, Aktywny) VALUES (951, 'BN', 'Beata', 'Nowa', 1)");

            new Cl_SubiektNaviSynchronizer(E_SystemType.Subiekt).SynchronizeUsers();
            new Cl_NexoSynchronizer().SynchronizeUsers();

            var vrlUsers = new ClM_ElmeTiaUser();
            var vrlSubiekt = vrlUsers.UserGet(901, E_SystemType.Subiekt);
            Assert.Equal(("AK", "Adam", "Kowal", true), (vrlSubiekt.Symbol, vrlSubiekt.FirstName, vrlSubiekt.LastName, vrlSubiekt.Active));
            var vrlNexo = vrlUsers.UserGet(951, E_SystemType.Nexo);
            Assert.Equal(("BN", "Beata", "Nowa", E_SystemType.Nexo), (vrlNexo.Symbol, vrlNexo.FirstName, vrlNexo.LastName, vrlNexo.SystemType));
            // Source user ids are matched within one system type, so the same number asked for
            // under another type gives null.
            Assert.Null(vrlUsers.UserGet(951, E_SystemType.Subiekt));
            // The single-argument UserGet looks up the internal id, while the two-argument form
            // looks up the source id.
            Assert.Equal(901, vrlUsers.UserGet(vrlSubiekt.Id).SystemUserId);
            // The barcode is set with raw SQL so the lookup by barcode can be checked.
            vrcDb.Execute($"UPDATE tb_usr_User SET us_barcode = '5901234123457' WHERE us_id = {vrlSubiekt.Id}");
            Assert.Equal(vrlSubiekt.Id, vrlUsers.UserGet("5901234123457").Id);
            Assert.Null(vrlUsers.UserGet("0000000000000"));
        }

        [Fact]
        public void Synchronising_again_updates_and_deactivates_without_copying_twice()
        {
            vrcDb.Execute("INSERT INTO pd_Uzytkownik (uz_Id, uz_Identyfikator, uz_Imie, uz_Nazwisko, uz_Status) VALUES (911, 'CW', 'Cezary', 'Wolny', 1)" +
                          " INSERT INTO pd_Uzytkownik (uz_Id, uz_Identyfikator, uz_Imie, uz_Nazwisko, uz_Status) VALUES (912, 'DZ', 'Dorota', 'Zima', 1)");
            // This synchroniser reads the same source table as the one in the previous test, so
            // these ids differ from 901.
            var vrlSynchronizer = new Cl_SubiektNaviSynchronizer(E_SystemType.Navireo);
            vrlSynchronizer.SynchronizeUsers();
            // Between the two runs one source user is renamed and the other is deleted.
            vrcDb.Execute("UPDATE pd_Uzytkownik SET uz_Nazwisko = 'Wolny-Nowak' WHERE uz_Id = 911 DELETE FROM pd_Uzytkownik WHERE uz_Id = 912");

            vrlSynchronizer.SynchronizeUsers();

            var vrlUsers = new ClM_ElmeTiaUser();
            Assert.Equal("Wolny-Nowak", vrlUsers.UserGet(911, E_SystemType.Navireo).LastName);
            // The deleted source user stays in the table but is marked inactive.
            Assert.False(vrlUsers.UserGet(912, E_SystemType.Navireo).Active);
            // Synchronising again must not add a second copy of the same source user.
            Assert.Equal(1, vrlUsers.UserLoad().Count(u => u.SystemUserId == 911 && u.SystemType == E_SystemType.Navireo));
        }

        [Fact]
        public void ERP_users_are_read_by_connection_string_and_by_connection()
        {
            // A status of 0 and a remote-work flag of 1 are expected to come back as false and
            // true.
            vrcDb.Execute(@"INSERT INTO pd_Uzytkownik (uz_Id, uz_Identyfikator, uz_Imie, uz_Nazwisko, uz_Login, uz_Status, uz_IdMagazynu, uz_PracaZdalna, uz_EMail)
VALUES (931, 'FG', 'Filip', 'Gaj', 'fgaj', 0, 2, 1, 'f.gaj@firma.pl')");
            // ClM_User reads the source table directly, not the copies made by synchronisation.
            var vrlUsers = new ClM_User();

            var vrlByString = vrlUsers.UserLoad(vrcDb.ConnectionString).Single(u => u.Id == 931);
            var vrlByConnection = vrlUsers.UserGet(Cl_Connection.Connection, 931);

            Assert.Equal(("FG", "Filip", "Gaj", "fgaj"), (vrlByString.Identyfikator, vrlByString.Name, vrlByString.Surname, vrlByString.Login));
            Assert.Equal((false, 2, true, "f.gaj@firma.pl"), (vrlByConnection.Status, vrlByConnection.WarhouseId, vrlByConnection.RemoteWork, vrlByConnection.EMail));
            // An id with no source row gives null rather than an exception.
            Assert.Null(vrlUsers.UserGet(Cl_Connection.Connection, 939));
        }
    }
}
