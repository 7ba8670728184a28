/*
 * Read-only user details: integer id, first and last name, description, group name, symbol and
 * barcode.
 */
namespace elmeTia.Utilities.User.Interface
{
    public interface I_User
    {
        int Id { get; }

        string FirstName { get; }

        string LastName { get; }

        string Description { get; }

        string GroupName { get; }

        string Symbol { get; }

        string Barcode { get; }
    }
}
