/*
 * Blocks and unblocks an object identified by both an integer id and an integer type code.
 */
namespace elmeTia.Utilities.Session.Interface
{
    public interface I_ObjectBlocker
    {
        void BlockObject(int vrpObjectId, int vrpObjectType);

        void UnblockObject(int vrpObjectId, int vrpObjectType);
    }
}
