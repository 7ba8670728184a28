/*
 * Exercises the session and blockade managers, the dynamic query builder and the license
 * VAT-number lookup against the database prepared by the shared fixture. Every class joins the
 * database collection and so runs on the fixture's open Cl_Connection.Connection with its user
 * installed. Each session and blockade test works under its own program ids (731, 732 and 733,
 * 741, 742), and its counts filter on them. The dynamic query tests save Order entities in a table
 * that the test class creates, and read them back through load queries.
 */
using System;
using System.Linq;
using elmeTia.Utilities.DynamicQueryCreator;
using elmeTia.Utilities.DynamicQueryCreator.BaseManager;
using elmeTia.Utilities.DynamicQueryCreator.Queries;
using elmeTia.Utilities.Session.Manager;
using elmeTia.Utilities.Utilities;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    [Collection("database")]
    public class DatabaseSessionTests
    {
        const int Jan = DatabaseFixture.UserId;
        const string JanName = DatabaseFixture.UserFullName;
        readonly DatabaseFixture vrcDb;
        public DatabaseSessionTests(DatabaseFixture vrpDb) => vrcDb = vrpDb;

        /// <summary>
        /// Moves the timestamp back by the given minutes for the program's rows that match the
        /// extra condition. For example, Age("tb_sys_Session", "se", 731, 30) runs UPDATE
        /// tb_sys_Session SET se_timestamp = DATEADD(minute, -30, GETDATE()) WHERE se_prid = 731
        /// AND 1 = 1. The default "1 = 1" keeps the AND valid when no extra filter is given.
        /// </summary>
        void Age(string vrpTable, string vrpPrefix, int vrpProgramId, int vrpMinutes, string vrpWhere = "1 = 1") =>
            vrcDb.Execute($"UPDATE {vrpTable} SET {vrpPrefix}_timestamp = DATEADD(minute, -{vrpMinutes}, GETDATE()) WHERE {vrpPrefix}_prid = {vrpProgramId} AND {vrpWhere}");

        [Fact]
        public void A_session_is_saved_found_refreshed_and_deleted()
        {
            var vrlSessions = new ClM_Session(Cl_Connection.Connection);
            string vrlMachine = Cl_WorkstationGetter.GetWorkstationName();

            Guid vrlGuid = vrlSessions.SaveSession(Jan, JanName, 731);

            var vrlSession = vrlSessions.GetSession(vrlGuid, Jan, 731);
            Assert.Equal((vrlGuid, JanName, vrlMachine), (vrlSession.Guid, vrlSession.UserName, vrlSession.Computer));
            Assert.InRange(vrlSession.Date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            // Looking the session up by user and workstation instead of by guid must find the same
            // session.
            Assert.Equal(vrlGuid, vrlSessions.GetSession(Jan, vrlMachine, 731).Guid);
            Assert.Equal(1, vrlSessions.GetActiveSessionsCount(731));
            // After the timestamp is aged 30 minutes, UpdateTimestamp must bring it back to within
            // a minute of now, so no row of program 731 is older than one minute.
            Age("tb_sys_Session", "se", 731, 30);
            vrlSessions.UpdateTimestamp(vrlGuid);
            Assert.Equal(0, vrcDb.Count("tb_sys_Session WHERE se_prid = 731 AND DATEDIFF(minute, se_timestamp, GETDATE()) > 1"));
            vrlSessions.DeleteSessions(vrlGuid);
            Assert.Null(vrlSessions.GetSession(vrlGuid, Jan, 731));
            Assert.Equal(0, vrlSessions.GetActiveSessionsCount(731));
        }

        [Fact]
        public void Only_old_sessions_and_blockades_of_the_program_are_deleted()
        {
            var vrlSessions = new ClM_Session(Cl_Connection.Connection);
            var vrlBlockades = new ClM_Blockade(Cl_Connection.Connection);
            Guid vrlOld = vrlSessions.SaveSession(Jan, JanName, 732);
            Guid vrlCurrent = vrlSessions.SaveSession(6, "Anna Nowak", 732);
            vrlBlockades.Block(vrlOld, 1, (int)E_ObjectType.Document, 732, Jan, JanName);
            vrlBlockades.Block(vrlCurrent, 2, (int)E_ObjectType.Document, 732, 6, "Anna Nowak");
            vrlBlockades.Block(vrlOld, 1, (int)E_ObjectType.Document, 733, Jan, JanName);
            // Only the fixture user's session and the blockade of object 1 in program 732 are aged
            // 120 minutes, past the 60-minute limit passed below. User 6's session and object 2
            // stay fresh. The aged blockade of program 733 checks that another program's rows are
            // kept.
            Age("tb_sys_Session", "se", 732, 120, $"se_us_id = {Jan}");
            Age("tb_sys_Blockade", "bl", 732, 120, "bl_obid = 1");
            Age("tb_sys_Blockade", "bl", 733, 120);

            vrlSessions.DeleteOldSessionsAndBlockades(732, 60);

            // The session aged past the limit is gone, while the fresh one of the other user
            // survives.
            Assert.Null(vrlSessions.GetSession(vrlOld, 0, 732));
            Assert.NotNull(vrlSessions.GetSession(vrlCurrent, 0, 732));
            Assert.Equal(0, vrcDb.Count("tb_sys_Blockade WHERE bl_prid = 732 AND bl_obid = 1"));
            Assert.Equal(1, vrcDb.Count("tb_sys_Blockade WHERE bl_prid = 732 AND bl_obid = 2"));
            Assert.Equal(1, vrcDb.Count("tb_sys_Blockade WHERE bl_prid = 733"));
        }

        [Fact]
        public void An_object_is_blocked_read_unblocked_and_a_session_blockades_deleted()
        {
            var vrlBlockades = new ClM_Blockade(Cl_Connection.Connection);
            Guid vrlSession = new ClM_Session(Cl_Connection.Connection).SaveSession(Jan, JanName, 741);
            int vrlDocument = (int)E_ObjectType.Document;

            vrlBlockades.Block(vrlSession, 10, vrlDocument, 741, Jan, JanName);

            // The blockade records the owner, the workstation and the session guid given to Block.
            var vrlBlockade = vrlBlockades.GetBlockade(10, vrlDocument, 741);
            Assert.Equal((Jan, JanName, Cl_WorkstationGetter.GetWorkstationName(), vrlSession),
                (vrlBlockade.UserId, vrlBlockade.UserName, vrlBlockade.MachineName, vrlBlockade.Guid));
            Assert.InRange(vrlBlockade.Date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            // The same object id with another object type finds nothing, so a blockade is matched
            // by object id, object type and program together.
            Assert.Null(vrlBlockades.GetBlockade(10, (int)E_ObjectType.Product, 741));
            vrlBlockades.Unblock(10, vrlDocument, 741);
            Assert.Null(vrlBlockades.GetBlockade(10, vrlDocument, 741));
            vrlBlockades.Block(vrlSession, 11, vrlDocument, 741, Jan, JanName);
            vrlBlockades.Block(vrlSession, 12, vrlDocument, 741, Jan, JanName);
            // Deleting by session guid removes every blockade that session holds, here objects 11
            // and 12.
            vrlBlockades.Delete(vrlSession);
            Assert.Equal(0, vrcDb.Count("tb_sys_Blockade WHERE bl_prid = 741"));
        }

        [Fact]
        public void A_blockade_expires_after_five_minutes_unless_its_owner_refreshes_it()
        {
            var vrlBlockades = new ClM_Blockade(Cl_Connection.Connection);
            vrlBlockades.Block(Guid.NewGuid(), 20, (int)E_ObjectType.Customer, 742, Jan, JanName);
            // Aged ten minutes, beyond the five-minute limit that the test name states, so
            // GetBlockade no longer returns it.
            Age("tb_sys_Blockade", "bl", 742, 10);
            Assert.Null(vrlBlockades.GetBlockade(20, (int)E_ObjectType.Customer, 742));

            // A refresh by user 6, who does not own the blockade, leaves it expired. The owner's
            // refresh then makes it visible again, which shows that the expired row was hidden
            // rather than deleted.
            vrlBlockades.UpdateTimestamp(20, (int)E_ObjectType.Customer, 742, 6);
            Assert.Null(vrlBlockades.GetBlockade(20, (int)E_ObjectType.Customer, 742));
            vrlBlockades.UpdateTimestamp(20, (int)E_ObjectType.Customer, 742, Jan);
            Assert.NotNull(vrlBlockades.GetBlockade(20, (int)E_ObjectType.Customer, 742));
        }
    }

    [Collection("database")]
    public class DatabaseDynamicQueryTests
    {
        const int Jan = DatabaseFixture.UserId;
        const string JanName = DatabaseFixture.UserFullName;
        readonly DatabaseFixture vrcDb;

        public DatabaseDynamicQueryTests(DatabaseFixture vrpDb)
        {
            vrcDb = vrpDb;
            // xUnit builds a new instance for each test, so this runs before every test; IF NOT
            // EXISTS makes later runs do nothing. Every column starts with the or prefix that
            // OrderManager gives the query creator.
            vrcDb.Execute(@"IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = 'tb_tst_Order' AND type = 'U')
CREATE TABLE tb_tst_Order (
    or_id int IDENTITY(1,1) PRIMARY KEY,
    or_number varchar(50) NOT NULL,
    or_amount decimal(18, 2) NULL,
    or_status int NOT NULL,
    or_us_idins int NULL, or_usnameins varchar(100) NULL, or_dateins datetime NULL,
    or_us_idupd int NULL, or_usnameupd varchar(100) NULL, or_dateupd datetime NULL,
    or_timestamp datetime NULL)");
        }

        /// <summary>
        /// Insert audit fields are non-nullable and update fields nullable, so a row that was only
        /// inserted loads with UserIdUpdate null.
        /// </summary>
        public class Order : I_UserInsert, I_UserUpdate
        {
            public int Id { get; set; }
            public string Number { get; set; }
            public decimal? Amount { get; set; }
            public int Status { get; set; }
            public int UserIdInsert { get; set; }
            public string UserNameInsert { get; set; }
            public DateTime DateInsert { get; set; }
            public int? UserIdUpdate { get; set; }
            public string UserNameUpdate { get; set; }
            public DateTime? DateUpdate { get; set; }
        }

        class OrderManager : ClM_DynamicQueryBaseManager<Order>
        {
            protected override Cl_DynamicQueryBuilder<Order> GetDynamicQueryBuilder()
            {
                // Id is mapped as identity and primary key, so a save writes the generated key
                // back to the entity, as the saving test checks with Id greater than 0.
                return new Cl_DynamicQueryCreator<Order>("tb_tst_Order", "or")
                    .AddColumn(o => o.Id).AsIdentity().AsPrimaryKey().EndCreateColumn()
                    .AddColumn(o => o.Number).EndCreateColumn()
                    .AddColumn(o => o.Amount).EndCreateColumn()
                    .AddColumn(o => o.Status).EndCreateColumn()
                    .AddUserInsertColumns()
                    .AddUserUpdateColumns()
                    .GetDynamicQuery();
            }
        }

        /// <summary>
        /// SingleOrDefault gives null once the row is deleted, and throws if the id matches more
        /// than one row.
        /// </summary>
        Order Load(int vrpId) => new OrderManager().DynamicQueryBuilder.CreateLoadQuery().Where(o => o.Id, vrpId).ExecuteScript(Cl_Connection.Connection).SingleOrDefault();

        [Fact]
        public void An_entity_is_saved_loaded_updated_and_deleted()
        {
            var vrlManager = new OrderManager();
            var vrlOrder = new Order { Number = "ZAM/1/2024", Amount = 120.50m, Status = 1 };

            vrlManager.Save(vrlOrder);

            Assert.True(vrlOrder.Id > 0);
            // The insert audit columns come from the program user that the fixture installed, not
            // from the entity.
            Assert.Equal((Jan, JanName), (vrlOrder.UserIdInsert, vrlOrder.UserNameInsert));
            Assert.InRange(vrlOrder.DateInsert, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            var vrlLoaded = vrlManager.DynamicQueryBuilder.CreateLoadQuery().Where(o => o.Number, "ZAM/1/2024").ExecuteScript(Cl_Connection.Connection).Single();
            Assert.Equal((vrlOrder.Id, 120.50m, 1, JanName, (int?)null), (vrlLoaded.Id, vrlLoaded.Amount, vrlLoaded.Status, vrlLoaded.UserNameInsert, vrlLoaded.UserIdUpdate));

            vrlLoaded.Amount = 99m;
            vrlManager.Save(vrlLoaded);

            var vrlUpdated = Load(vrlOrder.Id);
            Assert.Equal((99m, Jan, JanName), (vrlUpdated.Amount, vrlUpdated.UserIdUpdate, vrlUpdated.UserNameUpdate));
            Assert.NotNull(vrlUpdated.DateUpdate);
            // Updating must leave DateInsert unchanged. The one-second tolerance absorbs the
            // rounding of the SQL Server datetime column, which stores times in steps of about 3
            // ms.
            Assert.Equal(vrlOrder.DateInsert, vrlUpdated.DateInsert, TimeSpan.FromSeconds(1));
            // The manager also fills or_timestamp, although Order has no property for that column.
            Assert.Equal(0, vrcDb.Count($"tb_tst_Order WHERE or_id = {vrlOrder.Id} AND or_timestamp IS NULL"));
            vrlManager.Delete(vrlUpdated);
            Assert.Null(Load(vrlOrder.Id));
        }

        [Fact]
        public void Where_lists_except_and_null_filters_select_the_rows()
        {
            var vrlManager = new OrderManager();
            var vrlOrders = new[] { new Order { Number = "F/1", Status = 7 }, new Order { Number = "F/2", Status = 7, Amount = 5m }, new Order { Number = "F/3", Status = 7 } };
            foreach (var vrlOrder in vrlOrders)
                vrlManager.Save(vrlOrder);
            int[] vrlIds = vrlOrders.Select(o => o.Id).ToArray();

            // Sorting makes each comparison independent of the order in which the database returns
            // the rows.
            string[] Numbers(Cl_LoadQuery<Order> vrpQuery) => vrpQuery.ExecuteScript(Cl_Connection.Connection).Select(o => o.Number).OrderBy(n => n).ToArray();
            Cl_LoadQuery<Order> Query() => vrlManager.DynamicQueryBuilder.CreateLoadQuery();

            // An id array selects only the rows whose ids it lists, here the first and third
            // orders.
            Assert.Equal(new[] { "F/1", "F/3" }, Numbers(Query().Where(o => o.Id, new[] { vrlIds[0], vrlIds[2] })));
            Assert.Equal(new[] { "F/2", "F/3" }, Numbers(Query().Where(o => o.Status, 7).Except(o => o.Id, new[] { vrlIds[0] })));
            // Filtering on a null Amount selects rows whose Amount is NULL, so F/2, whose Amount
            // is 5, is left out.
            Assert.Equal(new[] { "F/1", "F/3" }, Numbers(Query().Where(o => o.Status, 7).Where(o => o.Amount, (decimal?)null)));
            // The expected result shows that an empty id list adds no condition, so all three
            // orders with status 7 are returned.
            Assert.Equal(new[] { "F/1", "F/2", "F/3" }, Numbers(Query().Where(o => o.Status, 7).Where(o => o.Id, new int[0])));
        }
    }
}

namespace elmeTia.Utilities.Tests
{
    [Collection("database")]
    public class DatabaseLicenseTests
    {
        readonly DatabaseFixture vrcDb;
        public DatabaseLicenseTests(DatabaseFixture vrpDb) => vrcDb = vrpDb;

        [Fact]
        public void Vat_number_is_the_companys_from_the_erp_database()
        {
            // The table is emptied first so that exactly one row has address type 1. The type 2
            // row carries a different number, which checks that it is not the one returned.
            vrcDb.Execute("DELETE FROM adr__Ewid INSERT INTO adr__Ewid (adr_IdObiektu, adr_TypAdresu, adr_Nazwa, adr_NIP) VALUES (1, 2, 'Kontrahent', '999-999-99-99') " +
                          "INSERT INTO adr__Ewid (adr_IdObiektu, adr_TypAdresu, adr_Nazwa, adr_NIP) VALUES (1, 1, 'Firma', '123-456-78-90')");

            Assert.Equal("123-456-78-90", new Cl_License(null, new Utilities.I_LicenseDetails[0]).GetVatNumber());
        }
    }
}
