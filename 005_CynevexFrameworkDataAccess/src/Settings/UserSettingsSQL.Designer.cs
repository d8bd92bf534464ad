namespace Cynevex.Framework.DataAccess.Settings
{
    partial class UserSettingsSQL
    {
        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.daGO_UserSettings = new System.Data.SqlClient.SqlDataAdapter();
            this.cmdGO_UserSettingsSelect = new System.Data.SqlClient.SqlCommand();
            this.connection = new System.Data.SqlClient.SqlConnection();
            this.cmdGO_UserSettingsUpdate = new System.Data.SqlClient.SqlCommand();

            // 
            // daGO_UserSettings
            // 
            this.daGO_UserSettings.SelectCommand = this.cmdGO_UserSettingsSelect;
            this.daGO_UserSettings.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                            new System.Data.Common.DataTableMapping("Table", "GO_UserSettings", new System.Data.Common.DataColumnMapping[] {
                                                                                                        new System.Data.Common.DataColumnMapping("ID_User", "ID_User"),
                                                                                                        new System.Data.Common.DataColumnMapping("Settings", "Settings")})});
            this.daGO_UserSettings.UpdateCommand = this.cmdGO_UserSettingsUpdate;
            // 
            // cmdGO_UserSettingsSelect
            // 
            this.cmdGO_UserSettingsSelect.CommandText = "SELECT     ID_User, Settings\r\n    FROM         dbo.GO_User\r\n    WHERE     (ID_User =" +
                " @ID_User) AND (Active = 1)";
            this.cmdGO_UserSettingsSelect.Connection = this.connection;
            this.cmdGO_UserSettingsSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                            new System.Data.SqlClient.SqlParameter("@ID_User", System.Data.SqlDbType.UniqueIdentifier, 16, "ID_User")});
            // 
            // connection
            // 
            this.connection.ConnectionString = "packet size=4096;user id=isf5;data source=dev-db.example;persist security info=Tr" +
                "ue;initial catalog=ISFramework5;password=YOUR_PASSWORD";
            this.connection.FireInfoMessageEventOnUserErrors = false;
            // 
            // cmdGO_UserSettingsUpdate
            // 
            this.cmdGO_UserSettingsUpdate.CommandText = "UPDATE    dbo.GO_User\r\n    SET Settings = @Settings, \r\n        LastChanged" +
                " = GETDATE()\r\n    WHERE (ID_User = @Original_ID_User)";
            this.cmdGO_UserSettingsUpdate.Connection = this.connection;
            this.cmdGO_UserSettingsUpdate.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                            new System.Data.SqlClient.SqlParameter("@Settings", System.Data.SqlDbType.NText, 1073741823, "Settings"),
                                                                                                            new System.Data.SqlClient.SqlParameter("@Original_ID_User", System.Data.SqlDbType.UniqueIdentifier, 16, System.Data.ParameterDirection.Input, false, ((byte)(0)), ((byte)(0)), "ID_User", System.Data.DataRowVersion.Original, null)});
        }

        #endregion

        private System.Data.SqlClient.SqlDataAdapter daGO_UserSettings;
        private System.Data.SqlClient.SqlCommand cmdGO_UserSettingsSelect;
        private System.Data.SqlClient.SqlCommand cmdGO_UserSettingsUpdate;
        private System.Data.SqlClient.SqlConnection connection;
        private System.ComponentModel.Container components = null;

        private bool _disposed = false;
    }
}
