using System.Collections.Generic;

namespace elmeTia.Utilities.DynamicQueryCreator.Queries
{
    /// <summary>
    /// Standard audit column names are the prefix, the kind and then ins or upd. With prefix "doc_"
    /// they are doc_us_idins, doc_usnameins, doc_dateins and doc_timestamp.
    /// </summary>
    public class Cl_TypicalColumnManager<T>
    {
        readonly string vrcColumnPrefix;

        const string vrsUserId = "us_id";
        const string vrsUserName = "usname";
        const string vrsUserDate = "date";
        const string vrsInsert = "ins";
        const string vrsUpdate = "upd";
        const string vrsTimestamp = "timestamp";

        public Cl_TypicalColumnManager(string vrpColumnPrefix)
        {
            vrcColumnPrefix = vrpColumnPrefix;
        }

        /// <summary>
        /// Iterator, so every enumeration creates new Cl_Column objects.
        /// </summary>
        public IEnumerable<Cl_Column> CreateUserInsertColumns()
        {
            // GetProperty returns null when T lacks UserIdInsert, UserNameInsert or DateInsert.
            yield return new Cl_Column { Name = vrcColumnPrefix + vrsUserId + vrsInsert, Property = typeof(T).GetProperty("UserIdInsert") };
            yield return new Cl_Column { Name = vrcColumnPrefix + vrsUserName + vrsInsert, Property = typeof(T).GetProperty("UserNameInsert") };
            yield return new Cl_Column { Name = vrcColumnPrefix + vrsUserDate + vrsInsert, Property = typeof(T).GetProperty("DateInsert") };
        }

        public IEnumerable<Cl_Column> CreateUserUpdateColumns()
        {
            // With prefix "doc_" these are doc_us_idupd, doc_usnameupd and doc_dateupd.
            yield return new Cl_Column { Name = vrcColumnPrefix + vrsUserId + vrsUpdate, Property = typeof(T).GetProperty("UserIdUpdate") };
            yield return new Cl_Column { Name = vrcColumnPrefix + vrsUserName + vrsUpdate, Property = typeof(T).GetProperty("UserNameUpdate") };
            yield return new Cl_Column { Name = vrcColumnPrefix + vrsUserDate + vrsUpdate, Property = typeof(T).GetProperty("DateUpdate") };
        }

        public Cl_Column CreateTimestampColumn()
        {
            // No Property is set. The value always comes from @date in the query and never from
            // the object.
            return new Cl_Column { Name = vrcColumnPrefix + vrsTimestamp };
        }

        //zwraca true jeżeli kolumna jest kolumną zawierajacą Id użytkownika, w której powinno się dodać Id aktualnie zalogowanego użytkownika
        public bool IsUserIdInsertColumn(Cl_Column vrpColumn)
        {
            // Matching is exact and case-sensitive on the full name, so the column must be named
            // with the same prefix.
            return vrpColumn.Name == (vrcColumnPrefix + vrsUserId + vrsInsert);
        }

        //zwraca true jeżeli kolumna jest kolumną zawierajacą Id użytkownika, w której powinno się dodać Id aktualnie zalogowanego użytkownika
        public bool IsUserIdUpdateColumn(Cl_Column vrpColumn)
        {
            return vrpColumn.Name == (vrcColumnPrefix + vrsUserId + vrsUpdate);
        }

        //zwraca true jeżeli kolumna jest kolumną zwierającą login użytkownika, w której powinno się dodać login aktualnie zalogowanego użytkownika
        public bool IsUserNameInsertColumn(Cl_Column vrpColumn)
        {
            return vrpColumn.Name == (vrcColumnPrefix + vrsUserName + vrsInsert);
        }

        //zwraca true jeżeli kolumna jest kolumną zwierającą login użytkownika, w której powinno się dodać login aktualnie zalogowanego użytkownika
        public bool IsUserNameUpdateColumn(Cl_Column vrpColumn)
        {
            return vrpColumn.Name == (vrcColumnPrefix + vrsUserName + vrsUpdate);
        }

        //zwraca true jeżeli kolumna jest kolumną zwierającą datę, w której powinno się dodać aktualną datę
        public bool IsDateInsertColumn(Cl_Column vrpColumn)
        {
            return vrpColumn.Name == (vrcColumnPrefix + vrsUserDate + vrsInsert);
        }

        //zwraca true jeżeli kolumna jest kolumną zwierającą datę, w której powinno się dodać aktualną datę
        public bool IsDateUpdateColumn(Cl_Column vrpColumn)
        {
            return vrpColumn.Name == (vrcColumnPrefix + vrsUserDate + vrsUpdate);
        }

        public bool IsTimestampColumn(Cl_Column vrpColumn)
        {
            // Timestamp has no ins or upd suffix, so it matches in both inserts and updates.
            return vrpColumn.Name == (vrcColumnPrefix + vrsTimestamp);
        }
    }
}
