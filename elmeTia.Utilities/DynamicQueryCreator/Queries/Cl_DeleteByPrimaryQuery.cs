/*
 * Deletes one row of T's table by its primary-key columns. CreateQuery builds a DELETE whose WHERE
 * clause ANDs one equality per column flagged IsPrimaryKey. It uses the column name both as the
 * SQL column and as the parameter name. ExecuteScript binds each of those parameters from the
 * matching property of the given object and then runs the command. Only the columns declared on
 * the creator are used; the typical user columns that load queries can add are not considered
 * here.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using DynamicQueryCreator = elmeTia.Utilities.DynamicQueryCreator;

namespace elmeTia.Utilities.DynamicQueryCreator.Queries
{
    /// <summary>
    /// Generuje zapytanie typu DeleteBy primary key.
    /// </summary>
    public class Cl_DeleteByPrimaryQuery<T>
    {
        #region zmienne
        private readonly I_QueryCreatorProperties vrcQueryCreatorProperties;
        private readonly IEnumerable<Cl_Column> vrcColumns;
        #endregion

        #region konstruktory
        public Cl_DeleteByPrimaryQuery(I_QueryCreatorProperties vrpQueryCreatorProperties)
        {
            vrcQueryCreatorProperties = vrpQueryCreatorProperties;
            vrcColumns = vrcQueryCreatorProperties.Columns;
        }
        #endregion

        #region metody
        public IEnumerable<T> ExecuteScript(SqlConnection vrpConnection, T vrpObject)
        {
            List<T> vrlList = new List<T>();
                using (var vrlCommand = new SqlCommand())
                {
                    vrlCommand.CommandType = System.Data.CommandType.Text;
                    // The connection must already be open; the command is only attached to it and
                    // is never opened here.
                    vrlCommand.Connection = vrpConnection;
                    vrlCommand.CommandText = CreateQuery();

                    var vrlTypeChecker = new Cl_NumericTypeChecker();
                    foreach (var vrlColumn in vrcColumns.Where(c => c.IsPrimaryKey))
                    {
                        if (vrlTypeChecker.IsNumericType(vrlColumn.Property.PropertyType))
                        {
                            vrlCommand.Parameters.AddWithValue("@" + vrlColumn.Name, vrlColumn.Property.GetValue(vrpObject, null));
                        }
                        else
                        {
                            vrlCommand.Parameters.AddWithValue("@" + vrlColumn.Name, vrlColumn.Property.GetValue(vrpObject, null));
                        }
                    }

                    vrlCommand.ExecuteNonQuery();
                }

            return vrlList;
        }

        public string CreateQuery()
        {
            var vrlStringBuilder = new StringBuilder();
            
            vrlStringBuilder.AppendFormat("DELETE FROM {0} WHERE ", vrcQueryCreatorProperties.TableName);

            // For key columns Id and Year on table T, this yields 'DELETE FROM T WHERE (Id = @Id)
            // AND', a line break, and then '(Year = @Year)'.
            vrlStringBuilder.Append(String.Join(" AND\r\n", vrcColumns.Where(c => c.IsPrimaryKey).Select(c => $"({c.Name} = @{c.Name})")));

            return vrlStringBuilder.ToString();
        }
        #endregion
    }
}
