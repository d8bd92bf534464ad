using System;
using System.Collections;

namespace Cynevex.Framework.Entities
{
	/// <summary>
    /// Represents table.
    /// </summary>
    [Serializable]
    public class CodeTable
	{
        #region Private variables
		/// <summary>
		/// Stays null until Columns is first read, so a table whose columns were never touched is
		/// serialized with a null list.
		/// </summary>
		SortedList _columns;
		#endregion

		/// <summary>
        /// Creates a new instance of a CodeTable class.
        /// </summary>
		/// <param name="name">Table name</param>
		public CodeTable (string name)
		{
			// Only the name is set; SchemaName stays null until assigned.
			_name = name;
		}

		/// <summary>
        /// Gets table columns.
        /// </summary>
		public SortedList Columns
        {
            get
            {
                if(_columns==null)
                {
                    // SortedList keeps entries ordered by key and throws on a null or duplicate
                    // key.
                    _columns = new SortedList();
                }
                return _columns;
            }
        }

        #region Proporties
        /// <summary>
        /// Gets or sets table name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        string _name;
        #endregion

        /// <summary>
        /// Gets or sets table schema name.
        /// </summary>
        public string SchemaName
        {
            get { return _schemaName; }
            set { _schemaName = value; }
        }
        string _schemaName;
    }
}
