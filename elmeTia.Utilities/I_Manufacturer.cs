/*
 * Read-only manufacturer contact details: name, address, two phone numbers, fax, email and web
 * address.
 */
namespace elmeTia.Utilities
{
    public interface I_Manufacturer
    {

        string Address { get; }

        string Email { get; }

        string WWW { get; }

        string Phone2 { get; }

        string Phone1 { get; }

        string Name { get; }

        string Fax { get; }
    }
}
