namespace elmeTia.Utilities.DynamicQueryCreator
{
    /// <summary>
    /// Executer
    /// </summary>
    public class Cl_QueryExecuter
    {
    }
}
