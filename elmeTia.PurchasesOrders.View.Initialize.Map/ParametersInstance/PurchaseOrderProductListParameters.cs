/*
 * Declares an empty class that has no fields, properties or methods.
 */
namespace elmeTia.PurchasesOrders.View.ParametersInstance
{
    public class PurchaseOrderProductListParameters
    {
    }
}
