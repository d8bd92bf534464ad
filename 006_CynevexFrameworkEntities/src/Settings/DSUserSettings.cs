using System;
using System.Data;

namespace Cynevex.Framework.Entities.Settings
{
    /// <summary>
    /// Typed data set of the user settings.
    /// </summary>
    public class DSUserSettings : DataSet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DSUserSettings"/> class.
        /// </summary>
        public DSUserSettings()
        {
            DataSetName = "DSUserSettings";
            GO_UserSettings = new GO_UserSettingsDataTable();
            Tables.Add(GO_UserSettings);
        }

        public GO_UserSettingsDataTable GO_UserSettings { get; private set; }

        /// <summary>
        /// Settings XML of each user by ID.
        /// </summary>
        public class GO_UserSettingsDataTable : TypedDataTable<GO_UserSettingsRow>
        {
            public GO_UserSettingsDataTable()
                : base("GO_UserSettings", builder => new GO_UserSettingsRow(builder),
                    Tuple.Create("ID_User", typeof(Guid)),
                    Tuple.Create("Settings", typeof(string)))
            {
            }

            public GO_UserSettingsRow NewGO_UserSettingsRow()
            {
                return (GO_UserSettingsRow)NewRow();
            }

            public void AddGO_UserSettingsRow(GO_UserSettingsRow row)
            {
                Rows.Add(row);
            }
        }

        public class GO_UserSettingsRow : DataRow
        {
            internal GO_UserSettingsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public Guid ID_User { get { return (Guid)this["ID_User"]; } set { this["ID_User"] = value; } }

            public string Settings { get { return (string)this["Settings"]; } set { this["Settings"] = value; } }

            public bool IsSettingsNull()
            {
                return IsNull("Settings");
            }
        }
    }
}
