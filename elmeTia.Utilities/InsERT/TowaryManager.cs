/*
 * Declares a COM-imported interface that adds no members to _GTA.
 */
using System.Runtime.InteropServices;

namespace InsERT
{
    [Guid("C16B1621-2970-496E-BE8C-8CA0F79A7E2B")]
	[ComImport]
    public interface TowaryManager : _GTA
    {
    }
}
