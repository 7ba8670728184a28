/*
 * Checks the exact SQL text the dynamic query builder produces for a sample Product table: the
 * select, insert, update-by-key and delete-by-key statements, and how load-query filters become
 * WHERE conditions. Most tests take a fresh builder through the Builder property, so each starts
 * from the same column declarations. The delete test builds its own table, whose key is not an
 * identity. Expected strings are compared in full, including CRLF breaks and trailing spaces, so
 * any change in the builder's formatting fails here.
 */
using System;
using elmeTia.Utilities.DynamicQueryCreator;
using elmeTia.Utilities.DynamicQueryCreator.BaseManager;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class DynamicQueryCreatorTests
    {
        /// <summary>
        /// Implements both user-stamp interfaces; its six user and date properties appear as the
        /// pr_us_idins through pr_dateupd columns in the expected SQL, while Note never becomes a
        /// column.
        /// </summary>
        public class Product : I_UserInsert, I_UserUpdate
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public decimal? Price { get; set; }
            public string Note { get; set; }
            public int UserIdInsert { get; set; }
            public string UserNameInsert { get; set; }
            public DateTime DateInsert { get; set; }
            public int? UserIdUpdate { get; set; }
            public string UserNameUpdate { get; set; }
            public DateTime? DateUpdate { get; set; }
        }

        // An add-on manager declaring its table; Note is deliberately not a column.
        class ProductManager : ClM_DynamicQueryBaseManager<Product>
        {
            /// <summary>
            /// Id is the identity and primary key, Name gets an explicit column name, and Price
            /// takes the default name, which the expected SQL shows as the alias, an underscore and
            /// the lower-cased property name (Price gives pr_price).
            /// </summary>
            protected override Cl_DynamicQueryBuilder<Product> GetDynamicQueryBuilder()
            {
                return new Cl_DynamicQueryCreator<Product>("dbo.Products", "pr", true)
                    .AddColumn(p => p.Id).AsIdentity().AsPrimaryKey().EndCreateColumn()
                    .AddColumn(p => p.Name, "pr_full_name").EndCreateColumn()
                    .AddColumn(p => p.Price).EndCreateColumn()
                    .AddUserInsertColumns()
                    .AddUserUpdateColumns()
                    .GetDynamicQuery();
            }
        }

        /// <summary>
        /// A new manager is built on each read, so filters added in one test never reach another
        /// through a shared builder.
        /// </summary>
        static Cl_DynamicQueryBuilder<Product> Builder => new ProductManager().DynamicQueryBuilder;

        const string DateHeader = "DECLARE @date datetime\r\nSET @date = GETDATE()\r\n";

        [Fact]
        public void Load_query_selects_declared_and_user_columns()
        {
            // All nine declared and user columns are selected in declaration order, one per line;
            // Note is absent.
            Assert.Equal(
                "SELECT pr_id,\r\npr_full_name,\r\npr_price,\r\npr_us_idins,\r\npr_usnameins,\r\npr_dateins,\r\n" +
                "pr_us_idupd,\r\npr_usnameupd,\r\npr_dateupd FROM dbo.Products ",
                Builder.CreateLoadQuery().CreateQuery());
        }

        [Fact]
        public void Save_query_inserts_all_but_identity_and_stamps_dates()
        {
            // The identity pr_id and the update-stamp columns are left out of the insert;
            // pr_dateins and pr_timestamp both take @date, and the final SELECT returns the new
            // identity with that date.
            Assert.Equal(
                DateHeader + "INSERT INTO dbo.Products\r\n" +
                "(pr_full_name,\r\npr_price,\r\npr_us_idins,\r\npr_usnameins,\r\npr_dateins,\r\npr_timestamp) VALUES " +
                "(@pr_full_name,\r\n@pr_price,\r\n@pr_us_idins,\r\n@pr_usnameins,\r\n@date,\r\n@date)\r\n" +
                "SELECT SCOPE_IDENTITY() as ID, @date as Date",
                Builder.CreateSaveQuery().CreateQuery());
        }

        [Fact]
        public void Update_query_sets_all_but_identity_by_primary_key()
        {
            // Only the update-stamp user columns are set, not the insert ones, and the primary key
            // appears only in the WHERE clause.
            Assert.Equal(
                DateHeader + "UPDATE dbo.Products\r\nSET\r\n" +
                "pr_full_name = @pr_full_name,\r\npr_price = @pr_price,\r\npr_us_idupd = @pr_us_idupd,\r\n" +
                "pr_usnameupd = @pr_usnameupd,\r\npr_dateupd = @date,\r\npr_timestamp = @date\r\n" +
                "WHERE (pr_id = @pr_id)\r\nSELECT @date as Date",
                Builder.CreateUpdateByPrimaryQuery().CreateQuery());
        }

        [Fact]
        public void Delete_query_deletes_by_primary_key_that_is_not_an_identity()
        {
            // a table keyed by the ERP's product id: its key is no identity
            var vrlBuilder = new Cl_DynamicQueryCreator<Product>("dbo.ProductNotes", "pn")
                .AddColumn(p => p.Id, "pn_tw_id").AsPrimaryKey().EndCreateColumn()
                .AddColumn(p => p.Note).EndCreateColumn()
                .GetDynamicQuery();

            // With no identity declared, the explicit key column pn_tw_id still drives the WHERE
            // clause.
            Assert.Equal("DELETE FROM dbo.ProductNotes WHERE (pn_tw_id = @pn_tw_id)", vrlBuilder.CreateDeleteByPrimaryQuery().CreateQuery());
        }

        [Fact]
        public void Load_query_filters_become_parameterised_conditions()
        {
            // Values become numbered parameters in order of use: the name is @p0, the two ids are
            // @p1 and @p2, and the excluded user id is @p3. The null price takes no parameter and
            // becomes IS NULL.
            var sql = Builder.CreateLoadQuery()
                .Where(p => p.Name, "Śruba")
                .Where(p => p.Price, (decimal?)null)
                .Where(p => p.Id, new[] { 1, 2 })
                .Except(p => p.UserIdInsert, new[] { 3 })
                .CreateQuery();

            Assert.EndsWith(
                "FROM dbo.Products WHERE (pr_full_name = @p0) AND (pr_price IS NULL) AND " +
                "(pr_id IN (@p1,@p2)) AND (pr_us_idins NOT IN (@p3)) ", sql);
        }

        [Fact]
        public void Empty_in_list_adds_no_condition()
        {
            // An empty list adds no condition, so the query ends at the table name with no WHERE.
            var sql = Builder.CreateLoadQuery().Where(p => p.Id, new int[0]).CreateQuery();

            Assert.EndsWith("FROM dbo.Products ", sql);
        }

        [Fact]
        public void Filter_on_undeclared_column_throws()
        {
            // Where itself does not throw; the error comes only when CreateQuery resolves Note and
            // finds no column for it.
            var query = Builder.CreateLoadQuery().Where(p => p.Note, "x");

            Assert.Throws<ArgumentException>(() => query.CreateQuery());
        }
    }
}
