/*
 * Fluent step that describes one column of a dynamic query. AsIdentity and AsPrimaryKey set flags
 * and return the same creator, so calls can be chained. EndCreateColumn adds a Cl_Column built
 * from the name, property and flags to the parent creator's Columns, then returns the parent so
 * the chain can continue.
 */
using System.Reflection;
using elmeTia.Utilities.DynamicQueryCreator.Queries;

namespace elmeTia.Utilities.DynamicQueryCreator.Fluent
{
    public class Cl_DynamicColumnCreator<T>
    {
        readonly string vrcColumnName;
        readonly Cl_DynamicQueryCreator<T> vrcQueryCreator;
        readonly PropertyInfo vrcProperty;

        bool vrcIsIdentity;
        bool vrcIsPrimaryKey;

        public Cl_DynamicColumnCreator(Cl_DynamicQueryCreator<T> vrpQueryCreator, PropertyInfo vrpProperty, string vrpColumnName)
        {
            vrcProperty = vrpProperty;
            vrcQueryCreator = vrpQueryCreator;
            vrcColumnName = vrpColumnName;
        }

        public Cl_DynamicColumnCreator<T> AsIdentity()
        {
            vrcIsIdentity = true;
            return this;
        }

        public Cl_DynamicColumnCreator<T> AsPrimaryKey()
        {
            vrcIsPrimaryKey = true;
            return this;
        }

        /// <summary>
        /// Each call adds a new column, so calling it twice adds the column twice.
        /// </summary>
        public Cl_DynamicQueryCreator<T> EndCreateColumn()
        {
            vrcQueryCreator.Columns.Add(new Cl_Column
            {
                IsIdentity = vrcIsIdentity,
                Name = vrcColumnName,
                Property = vrcProperty,
                IsPrimaryKey = vrcIsPrimaryKey
            });

            return vrcQueryCreator;
        }
    }
}
