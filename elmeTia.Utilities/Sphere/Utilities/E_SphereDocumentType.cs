/*
 * Document type codes with fixed, non-contiguous values from 2 to 212; each member is identified
 * by its number.
 */
namespace elmeTia.Utilities.Sphere.Utilities
{
    public enum E_SphereDocumentType
    {
        SI = 2,
        WT = 9,
        WR = 10,
        WS = 11,
        GRN = 12,
        GIN = 13,
        SO = 15,
        PO = 16,
        BoS = 21,
        BoSN = 212
    }
}
