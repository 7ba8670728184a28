/*
 * Builds and runs an INSERT for an object of type T. The constructor assembles the column list:
 * the configured columns, optionally the insert-user columns, then a timestamp column. It hands
 * that list to a Cl_SaveUpdateQueryManager. ExecuteScript asks for the SQL, fills the parameters
 * from the object and the user, and writes the returned identity and date back onto the object.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using elmeTia.Utilities.User.Interface;

namespace elmeTia.Utilities.DynamicQueryCreator.Queries
{
    public class Cl_SaveQuery<T>
    {
        readonly I_QueryCreatorProperties vrcQueryCreatorProperties;
        readonly I_User vrcUser;
        IEnumerable<Cl_Column> vrcColumns;
        readonly Cl_SaveUpdateQueryManager<T> vrcSaveUpdateQueryManager;

        public Cl_SaveQuery(I_QueryCreatorProperties vrpQueryCreatorProperties, I_User vrpUser)
        {
            vrcQueryCreatorProperties = vrpQueryCreatorProperties;
            vrcUser = vrpUser;

            CreateColumns();
            vrcSaveUpdateQueryManager = new Cl_SaveUpdateQueryManager<T>(vrcQueryCreatorProperties.ColumnPrefix, vrcColumns);
        }

        void CreateColumns()
        {
            var lclColumnManager = new Cl_TypicalColumnManager<T>(vrcQueryCreatorProperties.ColumnPrefix);

            var lclColumns = vrcQueryCreatorProperties.Columns.ToList();
            if (vrcQueryCreatorProperties.GenerateInsertColumns)
            {
                lclColumns = lclColumns.Union(lclColumnManager.CreateUserInsertColumns()).ToList();
            }
            // The timestamp column is always added, whether or not the insert columns are
            // generated.
            lclColumns.Add(lclColumnManager.CreateTimestampColumn());

            vrcColumns = lclColumns;
        }

        public void ExecuteScript(SqlConnection vrpConnection, T vrpObject)
        {
            using (var lclCommand = new SqlCommand())
            {
                lclCommand.CommandType = System.Data.CommandType.Text;
                lclCommand.Connection = vrpConnection;

                lclCommand.CommandText = CreateQuery();

                vrcSaveUpdateQueryManager.AddCommandParameters(lclCommand, vrpObject, vrcUser);

                using (var lclReader = lclCommand.ExecuteReader())
                {
                    // The query returns one row holding ID and Date. Read moves onto that row
                    // before UpdateColumns reads it.
                    lclReader.Read();
                    vrcSaveUpdateQueryManager.UpdateColumns(lclReader, vrpObject);
                }
            }
        }

        public string CreateQuery()
        {
            var lclColumnManager = new Cl_TypicalColumnManager<T>(vrcQueryCreatorProperties.ColumnPrefix);

            // Marks the insert-date and timestamp columns to take the @date variable. Each call
            // adds them to the manager's list again; the list is only used for Contains checks.
            foreach (var lpItem in vrcColumns.Where(p => !p.IsIdentity))
            {
                if (lclColumnManager.IsDateInsertColumn(lpItem) || lclColumnManager.IsTimestampColumn(lpItem))
                {
                    vrcSaveUpdateQueryManager.AddDateColumn(lpItem);
                }
            }

            return vrcSaveUpdateQueryManager.CreateSaveQuery(vrcQueryCreatorProperties.TableName);
        }
    }
}
