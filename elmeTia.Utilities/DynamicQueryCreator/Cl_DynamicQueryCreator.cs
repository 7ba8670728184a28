/*
 * Collects column definitions for type T against one table and exposes them through
 * I_QueryCreatorProperties to the queries built later. A caller creates it with a table name and
 * column prefix, maps properties with AddColumn, can turn on the user insert and update columns or
 * replace the user, and then calls GetDynamicQuery. The builder keeps a reference to this object,
 * and queries read the flags and columns when they are created, so flags set after GetDynamicQuery
 * still reach queries created afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DynamicQueryCreator = elmeTia.Utilities.DynamicQueryCreator;
using Interface = elmeTia.Utilities.User.Interface;

namespace elmeTia.Utilities.DynamicQueryCreator
{
    /// <summary>
    /// Główna klasa do definiowania kolumn i tworzenia zapytań do bazy.
    /// Metody klasy można łączyć w łańcuch.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Cl_DynamicQueryCreator<T> : I_QueryCreatorProperties
    {
        #region fields
        /// <summary>
        /// Starts as the program-wide user when one is initialized and vrpIgnoreUserData is false,
        /// and stays null otherwise until SetCustomUser is called.
        /// </summary>
        private Interface.I_User vrcCustomUser;

        private readonly string vrcTableName;
        private readonly string vrcColumnPrefix;

        private bool vrcGenerateInsertColumns;
        private bool vrcGenerateUpdateColumns;
        #endregion

        #region properties
        internal List<Cl_Column> Columns { get; private set; }
        IEnumerable<Cl_Column> I_QueryCreatorProperties.Columns => Columns;
        string I_QueryCreatorProperties.TableName => vrcTableName;
        string I_QueryCreatorProperties.ColumnPrefix => vrcColumnPrefix;
        bool I_QueryCreatorProperties.GenerateInsertColumns => vrcGenerateInsertColumns;
        bool I_QueryCreatorProperties.GenerateUpdateColumns => vrcGenerateUpdateColumns;
        #endregion

        #region constructors
        /// <summary>
        /// vrpPrefix must not be null because its Length is read; a non-empty prefix gets a
        /// trailing underscore, so 'kl' becomes 'kl_', while 'kl_' and an empty prefix are kept as
        /// given.
        /// </summary>
        public Cl_DynamicQueryCreator(string vrpTableName, string vrpPrefix, bool vrpIgnoreUserData = false)
        {
            vrcTableName = vrpTableName;
            Columns = new List<Cl_Column>();

            vrcColumnPrefix = vrpPrefix;
            if (vrcColumnPrefix.Length > 0 && vrcColumnPrefix.Last() != '_')
                vrcColumnPrefix = vrcColumnPrefix + "_";
            
            if (!vrpIgnoreUserData && Cl_ProgramProperties.IsUserInitialized())
                vrcCustomUser = Cl_ProgramProperties.User;
        }
        #endregion

        #region methods
        public DynamicQueryCreator.Fluent.Cl_DynamicColumnCreator<T> AddColumn<U>(Expression<Func<T, U>> vrpFieldSelector, string vrpColumnName)
        {
            Expression vrlMember = vrpFieldSelector;
            // Accepts only a lambda whose body is a plain member access such as x => x.Name; a
            // boxing conversion like x => (object)x.Id makes the body a Convert node and throws
            // InvalidOperationException, and a field member fails the PropertyInfo cast.
            if (vrlMember is LambdaExpression let)
            {
                vrlMember = let.Body;
            }
            PropertyInfo vrlPropertyInfo = null;
            switch (vrlMember.NodeType)
            {
                case ExpressionType.MemberAccess:
                    vrlPropertyInfo = (PropertyInfo)((MemberExpression)vrlMember).Member;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // Nothing is added to Columns here; the property and the explicit column name are
            // passed, together with this creator, to Cl_DynamicColumnCreator.
            return new DynamicQueryCreator.Fluent.Cl_DynamicColumnCreator<T>(this, vrlPropertyInfo, vrpColumnName);
        }

        public DynamicQueryCreator.Fluent.Cl_DynamicColumnCreator<T> AddColumn<U>(Expression<Func<T, U>> vrpFieldSelector)
        {
            Expression vrlMember = vrpFieldSelector;
            
            if (vrlMember is LambdaExpression let)
                vrlMember = let.Body;

            PropertyInfo vrlPropertyInfo = null;
            switch (vrlMember.NodeType)
            {
                case ExpressionType.MemberAccess:
                    vrlPropertyInfo = (PropertyInfo)((MemberExpression)vrlMember).Member;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // The default column name is the normalized prefix plus the lower-cased property name,
            // so prefix 'kl' and property FirstName give 'kl_firstname'.
            return new DynamicQueryCreator.Fluent.Cl_DynamicColumnCreator<T>(this, vrlPropertyInfo, vrcColumnPrefix + vrlPropertyInfo.Name.ToLower());
        }

        public Cl_DynamicQueryCreator<T> AddUserInsertColumns()
        {
            vrcGenerateInsertColumns = true; 
            return this;
        }

        public Cl_DynamicQueryCreator<T> AddUserUpdateColumns()
        {
            vrcGenerateUpdateColumns = true; 
            return this;
        }

        public Cl_DynamicQueryCreator<T> SetCustomUser(Interface.I_User vrpUser)
        {
            vrcCustomUser = vrpUser; 
            return this;
        }

        /// <summary>
        /// The builder receives whichever user is current at this call; a later SetCustomUser does
        /// not reach a builder that already exists.
        /// </summary>
        public Cl_DynamicQueryBuilder<T> GetDynamicQuery()
        {
            return new Cl_DynamicQueryBuilder<T>(this, vrcCustomUser);
        }
        #endregion
    }
}
