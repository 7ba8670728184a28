/*
 * Declares a COM-imported interface that has no members and is identified only by its GUID.
 */
using System.Runtime.InteropServices;

namespace InsERT
{
    [Guid("3F86A590-A1AB-4CFA-A3D8-93EBE4D1CD83")]
	[ComImport]
    public interface _GTA
    {
    }
}
