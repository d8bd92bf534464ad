namespace Cynevex.Framework.DataAccess.Settings
{
    partial class ApplicationSettingsSQL
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.connection = new System.Data.SqlClient.SqlConnection();
            this.daGO_ApplicationSettings = new System.Data.SqlClient.SqlDataAdapter();
            this.cmdGO_ApplicationSettingsSelect = new System.Data.SqlClient.SqlCommand();
            this.cmdGO_ApplicationSettingsUpdate = new System.Data.SqlClient.SqlCommand();
            this.connection.ConnectionString = "packet size=4096;user id=isf5;data source=dev-db.example;persist security info=Tr" +
                "ue;initial catalog=ISFramework5;password=YOUR_PASSWORD";
            this.connection.FireInfoMessageEventOnUserErrors = false;
            // 
            // daGO_ApplicationSettings
            // 
            this.daGO_ApplicationSettings.SelectCommand = this.cmdGO_ApplicationSettingsSelect;
            this.daGO_ApplicationSettings.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "GO_Application", new System.Data.Common.DataColumnMapping[] {
                        new System.Data.Common.DataColumnMapping("Name", "Name"),
                        new System.Data.Common.DataColumnMapping("Settings", "Settings")})});
            this.daGO_ApplicationSettings.UpdateCommand = this.cmdGO_ApplicationSettingsUpdate;
            // 
            // cmdGO_ApplicationSettingsSelect
            // 
            this.cmdGO_ApplicationSettingsSelect.CommandText = "SELECT     Name, Settings\r\nFROM         dbo.GO_Application\r\nWHERE     (Active " +
                "= 1) AND (Name = @Name)\r\nORDER BY Name";
            this.cmdGO_ApplicationSettingsSelect.Connection = this.connection;
            this.cmdGO_ApplicationSettingsSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
            new System.Data.SqlClient.SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 128, "Name")});
            // 
            // cmdGO_ApplicationSettingsUpdate
            // 
            this.cmdGO_ApplicationSettingsUpdate.CommandText = "UPDATE GO_Application \r\n    SET Settings = @Settings, \r\n        LastChanged" +
                " = GETDATE() \r\n    WHERE (Name = @Name)";
            this.cmdGO_ApplicationSettingsUpdate.Connection = this.connection;
            this.cmdGO_ApplicationSettingsUpdate.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
            new System.Data.SqlClient.SqlParameter("@Settings", System.Data.SqlDbType.NText, 0, "Settings"),
            new System.Data.SqlClient.SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 128, System.Data.ParameterDirection.Input, false, ((byte)(0)), ((byte)(0)), "Name", System.Data.DataRowVersion.Original, null)});
        }

        #endregion

        private System.ComponentModel.Container components = null;
        private System.Data.SqlClient.SqlDataAdapter daGO_ApplicationSettings;
        private System.Data.SqlClient.SqlCommand cmdGO_ApplicationSettingsUpdate;
        private System.Data.SqlClient.SqlCommand cmdGO_ApplicationSettingsSelect;
        private System.Data.SqlClient.SqlConnection connection;

        private bool _disposed = false;
    }
}
