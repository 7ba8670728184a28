/*
 * Declares an empty class that has no fields, properties or methods.
 */
namespace elmeTia.PurchasesOrders.Application.Shared
{
    public class SelectedProducerDto
    {
    }
}
