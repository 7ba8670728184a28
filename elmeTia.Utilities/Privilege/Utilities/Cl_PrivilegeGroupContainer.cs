/*
 * Names a privilege group; the internal constructor trims both values, so a null for either one
 * throws.
 */
namespace elmeTia.Utilities.Privilege.Utilities
{
    public class Cl_PrivilegeGroupContainer
    {
        internal Cl_PrivilegeGroupContainer(string vrpName, string vrpDescription)
        {
            Name = vrpName.Trim();
            Description = vrpDescription.Trim();
        }

        public string Name { get; set; }
        public string Description { get; set; }
    }
}
