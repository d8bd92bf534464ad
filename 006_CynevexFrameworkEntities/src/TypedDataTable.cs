using System;
using System.Data;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Base of the tables of the typed data sets: a table whose rows are <typeparamref name="TRow"/>.
    /// </summary>
    /// <typeparam name="TRow">Row type of the table.</typeparam>
    public abstract class TypedDataTable<TRow> : DataTable where TRow : DataRow
    {
        private readonly Func<DataRowBuilder, TRow> _createRow;

        /// <summary>
        /// Creates the table with its columns.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="createRow">Creates a row of the table.</param>
        /// <param name="columns">Names and types of the columns.</param>
        protected TypedDataTable(string tableName, Func<DataRowBuilder, TRow> createRow, params Tuple<string, Type>[] columns)
            : base(tableName)
        {
            _createRow = createRow;
            foreach (var column in columns)
            {
                Columns.Add(column.Item1, column.Item2);
            }
        }

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        public int Count
        {
            get { return Rows.Count; }
        }

        /// <summary>
        /// Gets the row at the specified index.
        /// </summary>
        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return _createRow(builder);
        }
    }
}
