/*
 * Integer codes for kinds of business objects; None is 0, so a default value carries no object
 * type.
 */
namespace elmeTia.Utilities
{
    public enum E_ObjectType
    {
        None = 0,
        Product = 1,
        Customer = 2,
        Document = 3,
        ProductCategory = 4,
        ProductCustomField = 5,
        Warehouse = 6,
        CustomerWorker = 7,
        DocumentLine = 8,
        /// <summary>
        /// From 100 on, codes form separate blocks: 100–104, then complaints grouped by tens as
        /// 111–114 and 121–123.
        /// </summary>
        Model = 100,
        Variant = 101,
        Type = 102,
        Attribute = 103,
        DictionaryValue = 104,
        Complaint = 111,
        ComplaintPosition = 112,
        ComplaintOrder = 113,
        ComplaintPrintImage = 114,
        SupplierComplaint = 121,
        SupplierComplaintPosition = 122,
        SupplierComplaintPrintImage = 123,
        /// <summary>
        /// Service codes occupy 1001–1005, although later members fall back to 201, 301 and 302.
        /// </summary>
        ServiceNotification = 1001,
        ServiceOrder = 1002,
        ServiceRepair = 1003,
        ServiceShipment = 1004,
        ServiceDevice = 1005,
        /// <summary>
        /// Declared after the 1000s block but numerically lower, so code must rely on each member's
        /// value, never on declaration order.
        /// </summary>
        ProductDescription = 201,
        Role = 301,
        Privilege = 302
    }
}
