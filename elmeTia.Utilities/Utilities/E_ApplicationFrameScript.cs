/*
 * Script group selector in which ApplicationFrame is explicitly 0 and the others follow
 * implicitly, in alphabetical declaration order.
 */
namespace elmeTia.Utilities.Utilities
{
    public enum E_ApplicationFrameScript
    {
        ApplicationFrame = 0,
        /// <summary>
        /// Implicit numbering runs from Attributes at 1 to Warehouse at 16, so inserting a member
        /// shifts every later value.
        /// </summary>
        Attributes,        
        Controls,
        Currency,
        Customer,
        Department,
        Dictionary,
        Document,
        FilesLibrary,
        ObjectCatalog,
        PeriodEditTypeAccounting,
        Product,
        Subgroup,
        Supergroup,
        Translation,
        Utilities,
        Warehouse
    }
}
