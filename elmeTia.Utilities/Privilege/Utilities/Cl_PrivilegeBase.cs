/*
 * Lets a derived class declare a program's privileges and answers whether a user holds one, either
 * directly or through a role. The first ReloadPrivileges call creates the privilege list and runs
 * the derived Init, which fills the list through CreateGroup and InitPrivilege. It then passes the
 * list to the sync object. Every call, the first included, then reloads the checker's data.
 * HasPrivilege and IsAdvanced call ReloadPrivileges before answering, so each check works from
 * freshly loaded rows. CheckPrivilege turns a false answer into a Cl_PrivilegeException for the
 * current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elmeTia.Utilities.Privilege.Interface;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Privilege.Utilities
{
    public abstract class Cl_PrivilegeBase : I_PrivilegeManager
    {
        private readonly int vrcProgramId;
        /// <summary>
        /// Stays null until the first ReloadPrivileges call. InitPrivilege therefore works only
        /// when called from Init during that call, and GetPrivileges returns null before it.
        /// </summary>
        private List<Cl_PrivilegeContainer> vrcInitedPrivileges;
        private readonly Cl_PrivilegeSync vrcSync;
        private readonly Cl_PrivilegeChecker vrcPrivilegeChecker;

        public Cl_PrivilegeBase(I_LicenseDetails vrpLicense) : this(vrpLicense.ProgramId)
        {
        }

        public Cl_PrivilegeBase(int vrpProgramId)
        {
            vrcProgramId = vrpProgramId;
            vrcSync = new Cl_PrivilegeSync(vrpProgramId);
            vrcPrivilegeChecker = new Cl_PrivilegeChecker(vrpProgramId);
        }

        protected abstract void Init();

        protected void InitPrivilege(Cl_PrivilegeGroupContainer vrpGroup, string vrpPrivilegeSymbol, string vrpPrivilegeDisplayName, string vrpDescription)
        {
            vrpPrivilegeSymbol = vrpPrivilegeSymbol.Trim();
            vrpPrivilegeDisplayName = vrpPrivilegeDisplayName.Trim();
            vrpDescription = vrpDescription.Trim();

            // Symbols are compared after trimming, so " A " and "A" count as the same symbol and
            // the second call throws.
            if (vrcInitedPrivileges.Any(p => p.Symbol == vrpPrivilegeSymbol))
                throw new ArgumentException(string.Format("Uprawnienie o symbolu {0} jest dodane więcej niż jeden raz.", vrpPrivilegeSymbol));

            // Groups are matched by reference because the group class keeps the default Equals.
            // Reusing one group object is fine, but two objects with the same name throw; for
            // example, two separate CreateDefaultGroup calls both yield "Brak".
            if (vrcInitedPrivileges.Any(p => !Equals(p.Group, vrpGroup) && p.Group.Name == vrpGroup.Name))
                throw new ArgumentException(string.Format("Istnieją dwie grupy uprawnień o tej samej nazwie ({0}).", vrpGroup.Name));

            // Each new container starts with Id 0, and the checker matches loaded rows against Id.
            vrcInitedPrivileges.Add(new Cl_PrivilegeContainer(0, vrpGroup, vrpPrivilegeSymbol, vrpPrivilegeDisplayName, vrpDescription));
        }

        protected Cl_PrivilegeGroupContainer CreateGroup(string vrpGroupName, string vrpDescription = "")
        {
            return new Cl_PrivilegeGroupContainer(vrpGroupName, vrpDescription);
        }

        protected Cl_PrivilegeGroupContainer CreateDefaultGroup()
        {
            return CreateGroup("Brak", "");
        }

        public void ReloadPrivileges()
        {
            // The null test makes Init and the sync run once per instance; later calls go straight
            // to the checker reload.
            if (vrcInitedPrivileges == null)
            {
                vrcInitedPrivileges = new List<Cl_PrivilegeContainer>();
                Init();
                vrcSync.SyncPrivileges(vrcInitedPrivileges);
            }

            vrcPrivilegeChecker.Reload();
        }

        public virtual bool HasPrivilege(string vrpPrivilegeSymbol)
        {
            return HasPrivilege(vrpPrivilegeSymbol, Cl_ProgramProperties.User.Id);
        }

        public virtual bool HasPrivilege(string vrpPrivilegeSymbol, int vrpUserId)
        {
            ReloadPrivileges();

            // InitPrivilege rejects duplicate symbols, so at most one container matches. The
            // symbol is not trimmed here, so the caller must pass the trimmed form.
            Cl_PrivilegeContainer vrlPrivilegeContainer = vrcInitedPrivileges.SingleOrDefault(p => p.Symbol == vrpPrivilegeSymbol);
            if (vrlPrivilegeContainer == null)
            {
                throw new ArgumentException(string.Format("Uprawnienie o symbolu {0} nie zostało zainicjowane. Wywołaj metodę InitPrivilege dla tego uprawnienia.", vrpPrivilegeSymbol));
            }

            return vrcPrivilegeChecker.HasPrivilege(vrlPrivilegeContainer, vrpUserId);
        }

        public virtual void CheckPrivilege(string vrpPrivilegeSymbol)
        {
            if (!HasPrivilege(vrpPrivilegeSymbol))
            {
                // HasPrivilege has already thrown for an unknown symbol, so this lookup always
                // finds the container.
                Cl_PrivilegeContainer vrlPrivilegeContainer = vrcInitedPrivileges.Single(p => p.Symbol == vrpPrivilegeSymbol);
                throw new Cl_PrivilegeException(Cl_ProgramProperties.User.Id, Cl_ProgramProperties.User.FullName, vrlPrivilegeContainer.Symbol, vrlPrivilegeContainer.Name);
            }
        }

        public bool IsAdvanced()
        {
            ReloadPrivileges();
            // True when any active user-role row exists for the program, whichever user it belongs
            // to.
            return vrcPrivilegeChecker.HasRoles();
        }

        public IEnumerable<Cl_PrivilegeContainer> GetPrivileges()
        {
            return vrcInitedPrivileges;
        }

    }
}
