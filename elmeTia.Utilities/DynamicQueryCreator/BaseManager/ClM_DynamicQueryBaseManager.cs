/*
 * Base class for managers that save and delete objects of type T through a query builder supplied
 * by the subclass. Save reads the primary key property and runs an update for a positive value, or
 * an insert otherwise. The overloads without a connection argument use the shared
 * Cl_Connection.Connection.
 */
using System.Data.SqlClient;
using System.Linq;

namespace elmeTia.Utilities.DynamicQueryCreator.BaseManager
{
    public abstract class ClM_DynamicQueryBaseManager<T>
    {
        public ClM_DynamicQueryBaseManager()
        {
            // The abstract factory is called from the base constructor, so the override runs
            // before the subclass's own constructor body.
            DynamicQueryBuilder = GetDynamicQueryBuilder();
        }

        protected abstract Cl_DynamicQueryBuilder<T> GetDynamicQueryBuilder();

        public void Save(T vrpObject)
        {
            Save(Cl_Connection.Connection, vrpObject);
        }

        public virtual void Save(SqlConnection vrpConnection, T vrpObject)
        {
            var lclValue = System.Convert.ToInt32(DynamicQueryBuilder.GetColumns().Where(c => c.IsPrimaryKey).FirstOrDefault().Property.GetValue(vrpObject, null));
            if (lclValue > 0)
            {
                DynamicQueryBuilder.CreateUpdateByPrimaryQuery().ExecuteScript(vrpConnection, vrpObject);
            }
            else
            {
                DynamicQueryBuilder.CreateSaveQuery().ExecuteScript(vrpConnection, vrpObject);
            }
        }

        public void Delete(T vrpObject)
        {
            Delete(Cl_Connection.Connection, vrpObject);
        }

        public virtual void Delete(SqlConnection vrpConnection, T vrpObject)
        {
            DynamicQueryBuilder.CreateDeleteByPrimaryQuery().ExecuteScript(vrpConnection, vrpObject);
        }

        public virtual Cl_DynamicQueryBuilder<T> DynamicQueryBuilder { get; private set; }
    }
}
