using System;
using System.Data;

namespace Cynevex.Framework.Entities.Settings
{
    /// <summary>
    /// Typed data set of the application settings.
    /// </summary>
    public class DSApplicationSettings : DataSet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DSApplicationSettings"/> class.
        /// </summary>
        public DSApplicationSettings()
        {
            DataSetName = "DSApplicationSettings";
            GO_ApplicationSettings = new GO_ApplicationSettingsDataTable();
            Tables.Add(GO_ApplicationSettings);
        }

        public GO_ApplicationSettingsDataTable GO_ApplicationSettings { get; private set; }

        /// <summary>
        /// Settings XML of each application by name.
        /// </summary>
        public class GO_ApplicationSettingsDataTable : TypedDataTable<GO_ApplicationSettingsRow>
        {
            public GO_ApplicationSettingsDataTable()
                : base("GO_ApplicationSettings", builder => new GO_ApplicationSettingsRow(builder),
                    Tuple.Create("Name", typeof(string)),
                    Tuple.Create("Settings", typeof(string)))
            {
            }

            public GO_ApplicationSettingsRow NewGO_ApplicationSettingsRow()
            {
                return (GO_ApplicationSettingsRow)NewRow();
            }

            public void AddGO_ApplicationSettingsRow(GO_ApplicationSettingsRow row)
            {
                Rows.Add(row);
            }
        }

        public class GO_ApplicationSettingsRow : DataRow
        {
            internal GO_ApplicationSettingsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }

            public string Settings { get { return (string)this["Settings"]; } set { this["Settings"] = value; } }

            public bool IsSettingsNull()
            {
                return IsNull("Settings");
            }
        }
    }
}
