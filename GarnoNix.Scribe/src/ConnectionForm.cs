/*
 * Shows a modal dialog that collects a server name and either Windows or SQL Server credentials.
 * On OK it turns them into a new SqlConnectionStringBuilder, exposed through
 * ConnectionStringBuilder. The authentication combo decides which credential boxes can be edited,
 * and Cancel closes the dialog leaving that property null.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using GarnoNix.Scribe.Business.Html;

namespace GarnoNix.Scribe
{
    /// <summary>
    /// Asks for the server and the login to connect with.
    /// </summary>
    public partial class ConnectionForm : Form
    {
        /// <summary>
        /// A null builder leaves the fields empty; otherwise its values prefill them.
        /// </summary>
        public ConnectionForm(SqlConnectionStringBuilder connectionStringBuilder)
        {
            InitializeComponent();
            cboAuthentication.Items.Add(SqlServerAuthenticationMode.NTAuthentication);
            cboAuthentication.Items.Add(SqlServerAuthenticationMode.SqlServer);
            // Selecting an item raises SelectedIndexChanged, already wired by InitializeComponent,
            // so the login and password boxes start disabled.
            cboAuthentication.SelectedItem = SqlServerAuthenticationMode.NTAuthentication;
            if (connectionStringBuilder != null)
            {
                txtServer.Text = connectionStringBuilder.DataSource;
                // With integrated security off, the given connection used a SQL Server login, so
                // the combo switches and the credentials are restored.
                if (!connectionStringBuilder.IntegratedSecurity)
                {
                    cboAuthentication.SelectedItem = SqlServerAuthenticationMode.SqlServer;
                    txtLogin.Text = connectionStringBuilder.UserID;
                    txtPassword.Text = connectionStringBuilder.Password;
                }
            }
        }

        /// <summary>
        /// Built from the fields when OK is pressed.
        /// </summary>
        public SqlConnectionStringBuilder ConnectionStringBuilder { get; private set; }

        private SqlServerAuthenticationMode AuthenticationMode
        {
            get { return (SqlServerAuthenticationMode)cboAuthentication.SelectedItem; }
        }

        private void cboAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Login and password belong to SQL Server authentication only.
            txtLogin.Enabled = AuthenticationMode == SqlServerAuthenticationMode.SqlServer;
            txtPassword.Enabled = txtLogin.Enabled;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = txtServer.Text;
            // Under Windows authentication the login and password text is left out, even when the
            // boxes still hold prefilled values.
            if (AuthenticationMode == SqlServerAuthenticationMode.NTAuthentication)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = txtLogin.Text;
                builder.Password = txtPassword.Text;
            }
            ConnectionStringBuilder = builder;
            // btnOK has no DialogResult of its own, so setting it here closes the modal dialog
            // with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
