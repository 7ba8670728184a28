/*
 * Turns an entity's int key into a choice between an insert and an update stored procedure, and
 * fills in matching audit parameters. The constructor finds the key property from a selector
 * lambda, and every later call reads or writes that property on the one entity it holds. A caller
 * is expected to call GetCommand, then SetUserInfo on the returned command, run it, and then call
 * AfterSave. AfterSave stores the new key on the entity, so a later GetCommand picks the update
 * procedure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Privilege.Business;

internal class Cl_ManagerUtils<T> where T : class
{
    private readonly T vrcEntity;
    private readonly System.Reflection.PropertyInfo vrcPropertyInfo;

    /// <summary>
    /// The selector must be a plain member access such as e =&gt; e.Id. An expression like e =&gt;
    /// e.Id + 1 throws InvalidOperationException, and a field member fails the cast to
    /// PropertyInfo.
    /// </summary>
    public Cl_ManagerUtils(T vrpEntity, Expression<Func<T, int>> vrpFieldSelector)
    {
        vrcEntity = vrpEntity;
        Expression vrlSelector = vrpFieldSelector;
        if (vrlSelector is LambdaExpression lambda)
            vrlSelector = lambda.Body;
        if (vrlSelector.NodeType == ExpressionType.MemberAccess)
            vrcPropertyInfo = (System.Reflection.PropertyInfo)((MemberExpression)vrlSelector).Member;
        else
            throw new InvalidOperationException();
    }
    
    public SqlCommand GetCommand(string vrpSaveProcedure, string vrpUpdateProcedure)
    {
        // A key of zero or below means the entity has not been stored yet. For example, 0 selects
        // vrpSaveProcedure and 15 selects vrpUpdateProcedure.
        var vrlCode = Convert.ToInt32(vrcPropertyInfo.GetValue(vrcEntity, null));
        return vrlCode <= 0 ? new SqlCommand(vrpSaveProcedure) : new SqlCommand(vrpUpdateProcedure);
    }

    /// <summary>
    /// Uses the same key test as GetCommand, so the parameter names match the chosen procedure.
    /// With the prefix "ro" and key 15 it adds ro_us_idupd, ro_usnameupd and ro_dateupd, and with
    /// key 0 it adds the ins variants. The user values come from Cl_ProgramProperties.User.
    /// </summary>
    public void SetUserInfo(string vrpColumnPrefix, SqlCommand vrpCommand)
    {
        var vrlCode = Convert.ToInt32(vrcPropertyInfo.GetValue(vrcEntity, null));
        if (vrlCode > 0)
        {
            SqlParameter vrlUserIdPar = new SqlParameter($"{vrpColumnPrefix}_us_idupd", SqlDbType.Int)
                { Direction = ParameterDirection.Input };
            SqlParameter vrlUserNamePar = new SqlParameter($"{vrpColumnPrefix}_usnameupd", SqlDbType.VarChar)
                { Direction = ParameterDirection.Input };
            SqlParameter vrlDatePar = new SqlParameter($"{vrpColumnPrefix}_dateupd", SqlDbType.DateTime)
                { Direction = ParameterDirection.Input };
            vrlUserIdPar.Value = Cl_ProgramProperties.User.Id;
            vrlUserNamePar.Value = Cl_ProgramProperties.User.FullName;
            vrlDatePar.Value = new DateTime(2100, 1, 1);
            vrpCommand.Parameters.Add(vrlUserIdPar);
            vrpCommand.Parameters.Add(vrlUserNamePar);
            vrpCommand.Parameters.Add(vrlDatePar);
        }
        else
        {
            var vrlUserIdPar = new SqlParameter(vrpColumnPrefix + "_us_idins", SqlDbType.Int)
                { Direction = ParameterDirection.Input };
            SqlParameter vrlUserNamePar = new SqlParameter($"{vrpColumnPrefix}_usnameins", SqlDbType.VarChar)
                { Direction = ParameterDirection.Input };
            SqlParameter vrlDatePar = new SqlParameter($"{vrpColumnPrefix}_dateins", SqlDbType.DateTime)
                { Direction = ParameterDirection.Input };
            vrlUserIdPar.Value = Cl_ProgramProperties.User.Id;
            vrlUserNamePar.Value = Cl_ProgramProperties.User.FullName;
            vrlDatePar.Value = new DateTime(2100, 1, 1);
            vrpCommand.Parameters.Add(vrlUserIdPar);
            vrpCommand.Parameters.Add(vrlUserNamePar);
            vrpCommand.Parameters.Add(vrlDatePar);
        }
    }

    /// <summary>
    /// Copies the id parameter, filled in by the save procedure, into the key property. The
    /// parameter must hold a value Convert.ToInt32 accepts.
    /// </summary>
    public void AfterSave(SqlParameter vrpIdParam) => vrcPropertyInfo.SetValue(vrcEntity, Convert.ToInt32(vrpIdParam.Value), null);
}
