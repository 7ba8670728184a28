/*
 * Bundles the column definitions and the user chosen by Cl_DynamicQueryCreator and hands them to
 * each query type it creates. Load and delete queries receive only the column definitions, while
 * save and update-by-primary-key queries also receive the user. Every call builds a new query
 * object over the same shared definitions, so a condition added to one load query does not carry
 * into the next.
 */
using System.Collections.Generic;
using DynamicQueryCreator = elmeTia.Utilities.DynamicQueryCreator;
using Interface = elmeTia.Utilities.User.Interface;

namespace elmeTia.Utilities.DynamicQueryCreator
{
    /// <summary>
    /// Tworzy zapytania na podstawie zdefiniowanych kolumn.
    /// </summary>
    public class Cl_DynamicQueryBuilder<T>
    {
        #region zmienne
        /// <summary>
        /// The creator that built this builder; GetColumns returns its Columns directly rather than
        /// a copy.
        /// </summary>
        private readonly I_QueryCreatorProperties vrcQueryCreatorProperties;
        private readonly Interface.I_User vrcUser;
        #endregion

        #region konstruktory
        public Cl_DynamicQueryBuilder(I_QueryCreatorProperties vrpQueryCreatorProperties,Interface.I_User vrpUser)
        {
            vrcQueryCreatorProperties = vrpQueryCreatorProperties;
            vrcUser = vrpUser;
        }
        #endregion

        #region methods
        internal IEnumerable<Cl_Column> GetColumns()
        {
            return vrcQueryCreatorProperties.Columns;
        }

        public DynamicQueryCreator.Queries.Cl_LoadQuery<T> CreateLoadQuery()
        {
            return new DynamicQueryCreator.Queries.Cl_LoadQuery<T>(vrcQueryCreatorProperties);
        }

        public DynamicQueryCreator.Queries.Cl_SaveQuery<T> CreateSaveQuery()
        {
            return new DynamicQueryCreator.Queries.Cl_SaveQuery<T>(vrcQueryCreatorProperties, vrcUser);
        }

        public DynamicQueryCreator.Queries.Cl_UpdateByPrimaryQuery<T> CreateUpdateByPrimaryQuery()
        {
            return new DynamicQueryCreator.Queries.Cl_UpdateByPrimaryQuery<T>(vrcQueryCreatorProperties, vrcUser);
        }

        public DynamicQueryCreator.Queries.Cl_DeleteByPrimaryQuery<T> CreateDeleteByPrimaryQuery()
        {
            return new DynamicQueryCreator.Queries.Cl_DeleteByPrimaryQuery<T>(vrcQueryCreatorProperties);
        }
        #endregion
    }
}
