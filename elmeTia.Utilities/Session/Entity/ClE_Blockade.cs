/*
 * Holds one blockade row as filled by ClM_Blockade.GetBlockade: holder, creation date, machine and
 * Guid.
 */
using System;

namespace elmeTia.Utilities.Session.Entity
{
    public class ClE_Blockade
    {
        public int UserId { get; set; }

        public string UserName { get; set; }

        public DateTime Date { get; set; }

        public string MachineName { get; set; }

        public Guid Guid { get; set; }
    }
}
