/*
 * Supplies the scripts for Subiekt and Navireo. They are read from the InsERTScripts resources and
 * run by the launcher in the order yielded.
 */
using System.Collections.Generic;
using elmeTia.Utilities.MultiSystem.Utilities;

namespace elmeTia.Utilities.Scripts
{
    public class Cl_InsERTScriptList : I_ScriptList
    {
        /// <summary>
        /// Order matters because the launcher executes these strings one after another. The first
        /// three match the Nexo list, and the module scripts follow. A resource that GetString
        /// cannot find comes back as null and is passed on as the command text.
        /// </summary>
        public IEnumerable<string> CommandList()
        {
            yield return InsERTScripts.elmeTia_ApplicationFrame;
            yield return InsERTScripts.elmeTia_Utilities;
            yield return InsERTScripts.elmeTia_Controls;
            yield return InsERTScripts.elmeTia_Attributes;
            yield return InsERTScripts.elmeTia_Currency;
            yield return InsERTScripts.elmeTia_Customer;
            yield return InsERTScripts.elmeTia_Department;
            yield return InsERTScripts.elmeTia_Dictionary;
            yield return InsERTScripts.elmeTia_Document;
            yield return InsERTScripts.elmeTia_FilesLibrary;
            yield return InsERTScripts.elmeTia_ObjectCatalog;
            yield return InsERTScripts.elmeTia_Product;
            yield return InsERTScripts.elmeTia_Subgroup;
            yield return InsERTScripts.elmeTia_Supergroup;
            yield return InsERTScripts.elmeTia_Translation;
            yield return InsERTScripts.elmeTia_Warehouse;
        }

        /// <summary>
        /// No other list may claim these types, because the launcher expects exactly one match.
        /// </summary>
        public IEnumerable<E_SystemType> SystemTypes
        {
            get
            {
                yield return E_SystemType.Subiekt;
                yield return E_SystemType.Navireo;
            }
        }
    }
}
