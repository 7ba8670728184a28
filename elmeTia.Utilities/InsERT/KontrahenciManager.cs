/*
 * Declares a COM-imported interface that adds no members to _GTA.
 */
using System.Runtime.InteropServices;

namespace InsERT
{
    [Guid("F145DA30-7CBE-4997-899D-6477BA064395")]
	[ComImport]
    public interface KontrahenciManager : _GTA
    {
    }
}
