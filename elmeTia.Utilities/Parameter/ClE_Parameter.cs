/*
 * Holds one parameter record as ClM_Parameter reads it from and writes it to the database: a name,
 * a raw value, a description, the owning PrId, and audit fields for who inserted and updated it
 * and when. An Id of 0 marks a record that is not stored yet.
 */
using System;


namespace elmeTia.Utilities.Parameter.Obsolete
{

    [Obsolete("1.0.1.3 - korzystać z elmeTia.Utilities.Cl_ParameterBase")]
    public class ClE_Parameter
    {
        public ClE_Parameter() { }

        public ClE_Parameter(string vrpName, string vrpValue, string vrpDescription, int vrpProgramId)
        {
            Name = vrpName;
            Value = vrpValue;
            Description = vrpDescription;
            PrId = vrpProgramId;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Loaders store the reader's column value here without conversion, so its runtime type
        /// follows the column, while the constructor stores a string.
        /// </summary>
        public object Value { get; set; }

        public string Description { get; set; }

        public int PrId { get; set; }

        public int? UserIdInsert { get; set; }

        public string UserNameInsert { get; set; }

        public DateTime? DataInsert { get; set; }

        public int? UserIdUpdate { get; set; }

        public string UserNameUpdate { get; set; }

        public DateTime? DataUpdate { get; set; }

        public DateTime? Timestamp { get; set; }

    }

}
