using System;
using System.Collections;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Represents list that keeps information of a detail list.
    /// </summary>
    [Serializable]

    public class CodeList
    {
        #region Private variables

        SortedList _tables;
        /// <summary>
        /// New lists start with "R" as their rights until Rights is assigned.
        /// </summary>
        string _rights = "R";
        /// <summary>
        /// Starts as an empty string, not null, unlike Name and Table, which stay null until set.
        /// </summary>
        string _sortClause = String.Empty;
        #endregion

        /// <summary>
        /// Creates a new instance of a CodeList class.
        /// </summary>
        public CodeList() { }

        /// <summary>
        /// Gets or sets a list of detail's tables.
        /// </summary>
        public SortedList Tables
        {
            get
            {
                // Created on first read, so the getter never returns null. There is no setter;
                // tables are added to the list it returns, and SortedList rejects null and
                // duplicate keys.
                if (_tables == null)
                {
                    _tables = new SortedList();
                }
                return _tables;
            }
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the name of the list.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        string _name;
        #endregion

        /// <summary>
        /// Gets or sets the name of the table from which is the list fed.
        /// </summary>
        public string Table
        {
            get { return _table; }
            set { _table = value; }
        }
        string _table;

        /// <summary>
        /// Gets or sets detail list access rights.
        /// </summary>
        public string Rights
        {
            get { return _rights; }
            set { _rights = value; }
        }

        public string SortClause
        {
            get { return _sortClause; }
            set { _sortClause = value; }
        }
    }
}
