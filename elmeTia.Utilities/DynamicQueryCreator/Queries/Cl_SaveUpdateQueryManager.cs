/*
 * Generates the SQL text and parameters shared by the insert and update queries, and copies
 * database-generated values back onto the object. Both query builders declare @date from GETDATE()
 * and use it for the columns registered through AddDateColumn. Every other non-identity column
 * gets a parameter named after itself. AddCommandParameters fills those parameters and also writes
 * the current user's id and name onto the object. UpdateColumns reads ID and Date from the single
 * result row into the identity and date properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using elmeTia.Utilities.User.Interface;

namespace elmeTia.Utilities.DynamicQueryCreator.Queries
{
    class Cl_SaveUpdateQueryManager<T>
    {
        readonly List<Cl_Column> vrcDateColumns = new List<Cl_Column>();
        readonly IEnumerable<Cl_Column> vrcColumns;
        readonly Cl_TypicalColumnManager<T> vrcColumnManager;

        public Cl_SaveUpdateQueryManager(string vrpColumnPrefix, IEnumerable<Cl_Column> vrpColumns)
        {
            vrcColumnManager = new Cl_TypicalColumnManager<T>(vrpColumnPrefix);
            vrcColumns = vrpColumns;
        }

        public void AddDateColumn(Cl_Column vrpColumn)
        {
            vrcDateColumns.Add(vrpColumn);
        }

        public string CreateSaveQuery(string vrpTableName)
        {
            var lclStringBuilder = new StringBuilder("DECLARE @date datetime\r\nSET @date = GETDATE()\r\n");
            // Example for table T with columns a and b, where b is a date column: INSERT INTO T
            // (a, b) VALUES (@a, @date), followed by SELECT SCOPE_IDENTITY() as ID, @date as Date.
            lclStringBuilder
                .AppendFormat("INSERT INTO {0}\r\n", vrpTableName)
                .AppendFormat("({0}) VALUES ", String.Join(",\r\n", vrcColumns.Where(p => !p.IsIdentity).Select(c => c.Name)))
                .Append("(");
            foreach (var lpItem in vrcColumns.Where(p => !p.IsIdentity))
            {
                if (vrcDateColumns.Contains(lpItem))
                {
                    lclStringBuilder.Append("@date,\r\n");
                }
                else
                {
                    lclStringBuilder.AppendFormat("@{0},\r\n", lpItem.Name);
                }
            }
            // Removes the three characters of the trailing comma and line break after the last
            // value.
            lclStringBuilder.Remove(lclStringBuilder.Length - 3, 3);
            lclStringBuilder.Append(")\r\n");
            lclStringBuilder.Append("SELECT SCOPE_IDENTITY() as ID, @date as Date");
            return lclStringBuilder.ToString();
        }

        public string CreateUpdateQuery(string vrpTableName)
        {
            var lclStringBuilder = new StringBuilder("DECLARE @date datetime\r\nSET @date = GETDATE()\r\n");
            lclStringBuilder.AppendFormat("UPDATE {0}\r\nSET\r\n", vrpTableName);

            foreach (var lpItem in vrcColumns.Where(p => !p.IsIdentity))
            {
                lclStringBuilder.AppendFormat("{0} = ", lpItem.Name);
                if (vrcDateColumns.Contains(lpItem))
                {
                    lclStringBuilder.Append("@date,\r\n");
                }
                else
                {
                    lclStringBuilder.AppendFormat("@{0},\r\n", lpItem.Name);
                }
            }
            // Same trim as in the insert query. The WHERE clause lists every primary key column as
            // (name = @name), joined with AND.
            lclStringBuilder.Remove(lclStringBuilder.Length - 3, 3);

            lclStringBuilder.Append("\r\nWHERE ");
            lclStringBuilder.Append(String.Join(" AND\r\n", vrcColumns.Where(p => p.IsPrimaryKey).Select(c => String.Format("({0} = @{0})", c.Name))));
            lclStringBuilder.Append("\r\nSELECT @date as Date");

            return lclStringBuilder.ToString();
        }

        public void AddCommandParameters(SqlCommand vrpCommand, object vrpObject, I_User vrpUser)
        {
            foreach (var lpItem in vrcColumns)
            {
                // User id columns get the current user's id both as a parameter and on the object.
                // The value is converted to the property's underlying type so that nullable
                // properties also work.
                if (vrcColumnManager.IsUserIdInsertColumn(lpItem) || vrcColumnManager.IsUserIdUpdateColumn(lpItem))
                {
                    var lclType = Nullable.GetUnderlyingType(lpItem.Property.PropertyType) ?? lpItem.Property.PropertyType;
                    lpItem.Property.SetValue(vrpObject, Convert.ChangeType(vrpUser.Id, lclType), null);
                    vrpCommand.Parameters.AddWithValue("@" + lpItem.Name, vrpUser.Id);
                }
                else if (vrcColumnManager.IsUserNameInsertColumn(lpItem) || vrcColumnManager.IsUserNameUpdateColumn(lpItem))
                {
                    var lclType = Nullable.GetUnderlyingType(lpItem.Property.PropertyType) ?? lpItem.Property.PropertyType;
                    // For example, first name A and last name B give "A B".
                    var lclValue = String.Format("{0} {1}", vrpUser.FirstName, vrpUser.LastName);
                    lpItem.Property.SetValue(vrpObject, Convert.ChangeType(lclValue, lclType), null);
                    vrpCommand.Parameters.AddWithValue("@" + lpItem.Name, lclValue);
                }
                else if (vrcColumnManager.IsDateInsertColumn(lpItem) || vrcColumnManager.IsDateUpdateColumn(lpItem) || vrcColumnManager.IsTimestampColumn(lpItem))
                {
                    // Date and timestamp columns get the literal text "@date" as their value. For
                    // columns in the date list, the SQL uses the @date variable instead of this
                    // parameter.
                    vrpCommand.Parameters.AddWithValue("@" + lpItem.Name, "@date");
                }
                else
                {
                    var lclValue = lpItem.Property.GetValue(vrpObject, null);
                    if (lclValue == null)
                    {
                        // Null property values are sent as DBNull.Value, because SqlClient needs
                        // it to send SQL NULL.
                        lclValue = DBNull.Value;
                    }

                    vrpCommand.Parameters.AddWithValue("@" + lpItem.Name, lclValue);
                }
            }
        }

        public void UpdateColumns(IDataReader vrpDataReader, object vrpObject)
        {
            foreach (var lpItem in vrcColumns)
            {
                // The identity property is set from ID only when the row has that column. The
                // update query returns only Date, so the identity is left unchanged there.
                if (lpItem.IsIdentity)
                {
                    if (HasColumn(vrpDataReader, "ID"))
                    {
                        var lclType = Nullable.GetUnderlyingType(lpItem.Property.PropertyType) ?? lpItem.Property.PropertyType;
                        lpItem.Property.SetValue(vrpObject, Convert.ChangeType(vrpDataReader["ID"], lclType), null);
                    }
                }
                else if (vrcColumnManager.IsDateInsertColumn(lpItem) || vrcColumnManager.IsDateUpdateColumn(lpItem))
                {
                    // Both the insert and the update date properties take the Date column,
                    // whichever of them is in the column list.
                    var lclType = Nullable.GetUnderlyingType(lpItem.Property.PropertyType) ?? lpItem.Property.PropertyType;
                    lpItem.Property.SetValue(vrpObject, Convert.ChangeType(vrpDataReader["Date"], lclType), null);
                }
            }
        }

        /// <summary>
        /// Compares names case-insensitively using the invariant culture. A result with no fields
        /// gives false.
        /// </summary>
        bool HasColumn(IDataReader vrpDataReader, string vrpColumnName)
        {
            for (int i = 0; i < vrpDataReader.FieldCount; i++)
            {
                if (vrpDataReader.GetName(i).Equals(vrpColumnName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
