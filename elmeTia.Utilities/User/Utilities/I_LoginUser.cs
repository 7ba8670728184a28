/*
 * Read-only login view of a user: id, full name, password and login.
 */
namespace elmeTia.Utilities.User.Utilities
{
    public interface I_LoginUser
    {
        int Id { get; }
        string FullName { get; }
        string Password { get; }
        string Login { get; }
    }
}
