/*
 * Builds and runs a parameterized SELECT for type T and maps each result row back into a new T.
 * The column list is fixed in the constructor from the declared columns plus, when enabled, the
 * typical user insert and update columns. Where and Except then record equality, IN and NOT IN
 * conditions keyed by property, and CreateQuery turns them into SQL with numbered parameters.
 * ExecuteScript builds the query text and its parameters in one pass, so the parameter names in
 * the text match those attached to the command.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using DynamicQueryCreator = elmeTia.Utilities.DynamicQueryCreator;

namespace elmeTia.Utilities.DynamicQueryCreator.Queries
{
    /// <summary>
    /// Wszechstronna klasa do inicjalizowania zapytań typu Select za pomocą wyrażeń lambda.
    /// </summary>
    public class Cl_LoadQuery<T>
    {
        #region zmienne
        private readonly I_QueryCreatorProperties vrcQueryCreatorProperties;

        /// <summary>
        /// Set once by CreateColumns and read back by ExecuteScript, so every selected column must
        /// have a property on T and a matching column name in the result set.
        /// </summary>
        private IEnumerable<Cl_Column> vrcColumns;

        /// <summary>
        /// Conditions are keyed by PropertyInfo; Dictionary.Add throws ArgumentException when the
        /// same property is passed twice to the same kind of condition, so a property gets at most
        /// one equality, one IN and one NOT IN.
        /// </summary>
        private readonly Dictionary<PropertyInfo, object> vrcWhereContainer = new Dictionary<PropertyInfo, object>();
        private readonly Dictionary<PropertyInfo, IEnumerable<object>> vrcWhereInContainer = new Dictionary<PropertyInfo, IEnumerable<object>>();
        private readonly Dictionary<PropertyInfo, IEnumerable<object>> vrcExceptInContainer = new Dictionary<PropertyInfo, IEnumerable<object>>();
        #endregion

        #region konstruktory
        public Cl_LoadQuery(I_QueryCreatorProperties vrpQueryCreatorProperties)
        {
            vrcQueryCreatorProperties = vrpQueryCreatorProperties;
            CreateColumns();
        }
        #endregion

        #region metody
        private void CreateColumns()
        {
            // The typical column manager gets the same normalized prefix as the declared columns.
            var vrlTypicalColumnManager = new Cl_TypicalColumnManager<T>(vrcQueryCreatorProperties.ColumnPrefix);

            // Copies the declared columns at construction, so columns declared on the creator
            // after this query exists are not selected.
            IEnumerable<Cl_Column> vrlColumns = vrcQueryCreatorProperties.Columns.ToList();

            if (vrcQueryCreatorProperties.GenerateInsertColumns)
            {
                // Union drops only repeated references because Cl_Column has no equality of its
                // own; two column objects with the same name both stay in the list.
                vrlColumns = vrlColumns.Union(vrlTypicalColumnManager.CreateUserInsertColumns());
            }

            if (vrcQueryCreatorProperties.GenerateUpdateColumns)
            {
                vrlColumns = vrlColumns.Union(vrlTypicalColumnManager.CreateUserUpdateColumns());
            }

            vrcColumns = vrlColumns;
        }

        public Cl_LoadQuery<T> Where<U>(Expression<Func<T, U>> vrpFieldSelector, U vrpObject)
        {
            Expression vrlMember = vrpFieldSelector;

            if (vrlMember is LambdaExpression let)
                vrlMember = let.Body;

            PropertyInfo vrlPropertyInfo = null;
            switch (vrlMember.NodeType)
            {
                case ExpressionType.MemberAccess:
                    vrlPropertyInfo = (PropertyInfo)((MemberExpression)vrlMember).Member;
                    // Only single-property selectors are accepted, as in the creator's AddColumn;
                    // a null value is stored here and later becomes IS NULL rather than a
                    // parameter.
                    vrcWhereContainer.Add(vrlPropertyInfo, vrpObject);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return this;
        }

        public Cl_LoadQuery<T> Where<U>(Expression<Func<T, U>> vrpFieldSelector, IEnumerable<U> vrpObjects)
        {
            Expression vrlMember = vrpFieldSelector;

            if (vrlMember is LambdaExpression let)
                vrlMember = let.Body;

            PropertyInfo vrlPropertyInfo = null;
            switch (vrlMember.NodeType)
            {
                case ExpressionType.MemberAccess:
                    vrlPropertyInfo = (PropertyInfo)((MemberExpression)vrlMember).Member;
                    // Cast<object>() is lazy, so the caller's sequence is read only when the query
                    // is built, and again on each CreateQuery call; an empty sequence adds no
                    // condition at all.
                    vrcWhereInContainer.Add(vrlPropertyInfo, vrpObjects.Cast<object>());
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return this;
        }

        public Cl_LoadQuery<T> Except<U>(Expression<Func<T, U>> vrpFieldSelector, IEnumerable<U> vrpObjects)
        {
            Expression vrlMember = vrpFieldSelector;

            if (vrlMember is LambdaExpression let)
                vrlMember = let.Body;

            PropertyInfo vrlPropertyInfo = null;
            switch (vrlMember.NodeType)
            {
                case ExpressionType.MemberAccess:
                    vrlPropertyInfo = (PropertyInfo)((MemberExpression)vrlMember).Member;
                    // Works like the IN condition but is rendered as NOT IN; empty sequences are
                    // likewise skipped, so they exclude nothing.
                    vrcExceptInContainer.Add(vrlPropertyInfo, vrpObjects.Cast<object>());
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return this;
        }

        public IEnumerable<T> ExecuteScript(SqlConnection vrpConnection)
        {
            List<T> vrlList = new List<T>();
                using (var vrlCommand = new SqlCommand())
                {
                    vrlCommand.CommandType = System.Data.CommandType.Text;
                    vrlCommand.Connection = vrpConnection;
                    var vrlParameters = new List<SqlParameter>();
                    vrlCommand.CommandText = CreateQuery(vrlParameters);
                    vrlCommand.Parameters.AddRange(vrlParameters.ToArray());

                    using (var vrlReader = vrlCommand.ExecuteReader())
                    {
                        while (vrlReader.Read())
                        {
                            // T needs a public parameterless constructor for
                            // Activator.CreateInstance.
                            T vrlObject = Activator.CreateInstance<T>();
                            foreach (var vrlColumn in vrcColumns)
                            {
                                // Columns are read by name, so every selected name must appear in
                                // the result; a NULL leaves the property at its default, and a
                                // non-null value must be assignable to the property's type, since
                                // SetValue does no conversion.
                                if (vrlReader[vrlColumn.Name] != DBNull.Value)
                                    vrlColumn.Property.SetValue(vrlObject, vrlReader[vrlColumn.Name], null);
                            }

                            vrlList.Add(vrlObject);
                        }
                    }
                }

            return vrlList;
        }

        /// <summary>
        /// Returns only the SQL text; the parameters it creates are discarded.
        /// </summary>
        public string CreateQuery()
        {
            return CreateQuery(new List<SqlParameter>());
        }

        private static string AddParameter(List<SqlParameter> vrpParameters, object vrpValue)
        {
            // Names follow the list's current count, so the first value gets @p0, the second @p1
            // and so on; a char is sent as a one-character string and null as DBNull.Value.
            string vrlName = "@p" + vrpParameters.Count;
            vrpParameters.Add(new SqlParameter(vrlName, vrpValue is char ? vrpValue.ToString() : (vrpValue ?? DBNull.Value)));
            return vrlName;
        }

        private string CreateQuery(List<SqlParameter> vrpParameters)
        {
            var vrlStringBuilder = new StringBuilder("SELECT ");
            {
                vrlStringBuilder.Append(String.Join(",\r\n", vrcColumns.Select(c => c.Name))).AppendFormat(" FROM {0} ", vrcQueryCreatorProperties.TableName);

                bool vrlIfAppendWhere = false;
                if (vrcWhereContainer.Any())
                {
                    vrlStringBuilder.Append("WHERE ");
                    vrlIfAppendWhere = true;
                    foreach (var vrlKeyValuePairPropertyInfo in vrcWhereContainer)
                    {
                        // A condition's property is matched to a selected column by property name;
                        // SingleOrDefault throws InvalidOperationException if two selected columns
                        // use the same property, and a missing column leads to the
                        // ArgumentException below.
                        var vrlColumn = vrcColumns.SingleOrDefault(c => c.Property.Name == vrlKeyValuePairPropertyInfo.Key.Name);
                        if (vrlColumn == null)
                            throw new ArgumentException("Kolumna nie istnieje w zadeklarowanych kolumnach.");

                        if (vrlKeyValuePairPropertyInfo.Value == null)
                        {
                            vrlStringBuilder.AppendFormat("({0} IS NULL) AND ", vrlColumn.Name);
                        }
                        else
                        {
                            vrlStringBuilder.AppendFormat("({0} = {1}) AND ", vrlColumn.Name, AddParameter(vrpParameters, vrlKeyValuePairPropertyInfo.Value));
                        }
                    }
                }

                // Only IN lists with at least one value count; WHERE is written here only when no
                // equality condition has already written it.
                if (vrcWhereInContainer.Any(kvp => kvp.Value.Any()))
                {
                    if (!vrlIfAppendWhere)
                    {
                        if (vrcWhereInContainer.Any(w => w.Value.Any()))
                        {
                            vrlStringBuilder.Append("WHERE ");
                            vrlIfAppendWhere = true;
                        }
                    }

                    foreach (var vrlKeyValuePairPropertyInfo in vrcWhereInContainer.Where(w => w.Value.Any()))
                    {
                        var vrlColumn = vrcColumns.SingleOrDefault(c => c.Property.Name == vrlKeyValuePairPropertyInfo.Key.Name);
                        if (vrlColumn == null)
                            throw new ArgumentException("Kolumna nie istnieje w zadeklarowanych kolumnach.");

                        // Each value becomes its own parameter and continues the numbering, so
                        // with one equality already at @p0, a list of three values gives
                        // '@p1,@p2,@p3'.
                        string vrlValues = String.Join(",", vrlKeyValuePairPropertyInfo.Value.Select(c => AddParameter(vrpParameters, c)).ToList());
                        
                        vrlStringBuilder.AppendFormat("({0} IN ({1})) AND ", vrlColumn.Name, vrlValues);
                    }
                }

                if (vrcExceptInContainer.Any(kvp => kvp.Value.Any()))
                {
                    if (!vrlIfAppendWhere)
                    {
                        if (vrcExceptInContainer.Any(w => w.Value.Any()))
                        {
                            vrlStringBuilder.Append("WHERE ");
                            vrlIfAppendWhere = true;
                        }
                    }

                    foreach (var vrlKeyValuePairPropertyInfo in vrcExceptInContainer.Where(w => w.Value.Any()))
                    {
                        var vrlColumn = vrcColumns.SingleOrDefault(c => c.Property.Name == vrlKeyValuePairPropertyInfo.Key.Name);
                        if (vrlColumn == null)
                            throw new ArgumentException("Kolumna nie istnieje w zadeklarowanych kolumnach.");

                        string vrlValues = String.Join(",", vrlKeyValuePairPropertyInfo.Value.Select(c => AddParameter(vrpParameters, c)).ToList());

                        vrlStringBuilder.AppendFormat("({0} NOT IN ({1})) AND ", vrlColumn.Name, vrlValues);
                    }
                }

                // Every condition ends with ' AND ', so the last four characters 'AND ' are cut:
                // '(a = @p0) AND ' becomes '(a = @p0) ', leaving one trailing space.
                if (vrlIfAppendWhere)
                {
                    vrlStringBuilder.Remove(vrlStringBuilder.Length - 4, 4);
                }

                return vrlStringBuilder.ToString();
            }
        }
        #endregion
    }
}
