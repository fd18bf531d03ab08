/*
 * Shows the SQL Server logins saved in the host configuration and lets the user add, edit or
 * remove them through ConfigureApplicationLoginDialog. Construction finds the local SQL instances
 * and makes one candidate login for each, with empty credentials. It then fills the list view with
 * the saved logins that report success. The attempted-logins list gathers those saved logins plus
 * any candidate whose server is not already in it, and every child dialog receives that list.
 * Closing with an empty list asks for confirmation first, and the installer path shows a notice
 * when the form appears.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Windows.Forms;
using System.Configuration.Install;
using DraleLin;

namespace Mivenor.Dp.Install
{
    public partial class ConfigureApplicationLoginsListDialog : Form
    {
        /// <summary>
        /// Default only; ConstructDialog always overwrites it with the constructor argument.
        /// </summary>
        private ApplicationLoginType m_loginType = ApplicationLoginType.SqlServer;
        /// <summary>
        /// Passed to every child dialog; filled only by LoadDialogLogins(true) and the candidate
        /// merge, and nothing in this class clears it.
        /// </summary>
        private List<ApplicationLogin> m_attemptedLogins = new List<ApplicationLogin>();
        /// <summary>
        /// One entry per enumerated SQL instance, each with empty user name and password and
        /// AUTHTYPE_ERROR authentication.
        /// </summary>
        private List<ApplicationLogin> m_possibleLogins = new List<ApplicationLogin>();
        /// <summary>
        /// Stays empty for the single-argument constructor, so the Shown handler's "install" notice
        /// appears only on the installer path.
        /// </summary>
        private string eventType = string.Empty;
        private Dictionary<string, string> stateSaver;
        private InstallContext installContext;

        /// <summary>
        /// Exceptions from ConstructDialog, including the NotSupportedException raised when no
        /// instance is found, reach the caller.
        /// </summary>
        public ConfigureApplicationLoginsListDialog(ApplicationLoginType loginType)
        {
            ConstructDialog(loginType);
        }
        /// <summary>
        /// Installer entry point; it stores its arguments before ConstructDialog so the Shown
        /// handler can read eventType.
        /// </summary>
        public ConfigureApplicationLoginsListDialog(ApplicationLoginType applicationLoginType,string eventType, Dictionary<string, string> stateSaver, InstallContext installContext)
        {
            this.eventType = eventType;
            this.stateSaver = stateSaver;
            this.installContext = installContext;
            try
            {
                ConstructDialog(applicationLoginType);
            }
            catch (Exception e)
            {
                // ConstructDialog has already shown its own message before rethrowing, so a
                // failure here produces two message boxes.
                MessageBox.Show(this, e.Message, InstallConstants.MSGCAPTION);
            }
        }

        /// <summary>
        /// Calls InitializeComponent, so it must run exactly once per form instance, from a
        /// constructor.
        /// </summary>
        public void ConstructDialog(ApplicationLoginType loginType)
        {
            InitializeComponent();

            m_loginType = loginType;
            // Only the SqlServer type sets the label and caption here; other types keep the text
            // set by the designer.
            if (m_loginType == ApplicationLoginType.SqlServer)
            {
                labelApplicationLogin.Text = "Please configure your Microsft SQL Server login for better storage enumeration:";
                this.Text = "Configure Microsoft SQL Server Logins";
            }

            try
            {
                List<string> serverInstances = DraleLin.TApplicationMsSql.EnumerateSqlInstanceNames(false,false);
                ApplicationLogin possibleLogin = new ApplicationLogin();
                // A null or empty result throws, is caught below and becomes a
                // NotSupportedException.
                if (serverInstances == null || serverInstances.Count <= 0)
                    throw new Exception("No SAN clustered MS SQL Server 2014 or above instances detected");
                foreach (string serverInstance in serverInstances)
                {
                    possibleLogin = new ApplicationLogin(serverInstance, new NetworkCredential(string.Empty, string.Empty), m_loginType, AuthenticationType.AUTHTYPE_ERROR, null);
                    m_possibleLogins.Add(possibleLogin);
                }
            }
            catch (Exception e)
            { 
                MessageBox.Show(this, string.Format("This feature is disabled currently. reason: {0}", e.Message), InstallConstants.MSGCAPTION); 
                // Rethrowing skips LoadDialogLogins, so the list view stays empty whenever
                // enumeration fails.
                throw new NotSupportedException(e.Message);
            }
            // Passes true so the attempted list receives both the saved logins and the candidates.
            LoadDialogLogins(true);
        }

        /// <summary>
        /// Returns true only when enumeration yields at least one instance; a
        /// VersionNotFoundException, any other exception, or a null or empty list all give false.
        /// </summary>
        public static bool IsMsSqlLoginConfigurationNeeded()
        {
            bool retVal = false;
            try
            {
                List<string> serverInstances = DraleLin.TApplicationMsSql.EnumerateSqlInstanceNames(false,false);
                ApplicationLogin possibleLogin = new ApplicationLogin();
                if (serverInstances == null || serverInstances.Count <= 0)
                return false;
                retVal = true;
            }
            catch (System.Data.VersionNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
            }
            return retVal;
        }
        
        /// <summary>
        /// Adds each candidate whose server name matches no attempted login, ignoring case. For
        /// example, a saved "SQL01\INST" blocks a candidate "sql01\inst".
        /// </summary>
        private void AddPossibleLoginsToAttempted()
        {
            bool found;
            foreach (ApplicationLogin possLogin in m_possibleLogins)
            {
                found = false;
                foreach (ApplicationLogin al in m_attemptedLogins)
                {
                    if (string.Compare(al.ServerName, possLogin.ServerName, true) == 0)
                    {
                        found = true;
                        break;
                    }//end if
                }//end foreach inner
                if (!found)
                    m_attemptedLogins.Add(possLogin);
            }//end foreach outer
        }

        /// <summary>
        /// Runs only while the list is empty: Yes closes the form with OK, and No sets None so the
        /// form stays open.
        /// </summary>
        private void ProcessNoLoginsConfiguredYet()
        {
            // if it had values before, don't show the message.
            if (this.lvConfiguredApplicationLogins.Items.Count > 0)
                return;

            if (DialogResult.Yes ==
               MessageBox.Show(this, "There are no logins configured. Are you sure you want to cancel this configuration?",
                 InstallConstants.MSGCAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                DialogResult = System.Windows.Forms.DialogResult.None;
            }
        }

        /// <summary>
        /// Rebuilds the list view from HostConfiguration on every call; setAttempted also adds what
        /// it loads to the attempted list.
        /// </summary>
        private void LoadDialogLogins(bool setAttempted)
        {
            //Clear the list view
            lvConfiguredApplicationLogins.Items.Clear();
            HostConfiguration hc = new HostConfiguration();
            //Get the Application Logins and foreach login in the list, add a new item to listview
            List<ApplicationLogin> logins = hc.GetApplicationLogins(this.m_loginType, new string[] {".*"});
            foreach (ApplicationLogin login in logins)
            {
                // Logins that fail IsSuccess are neither displayed nor added to the attempted
                // list.
                if (!login.IsSuccess())
                    continue;
                ListViewItem item = new ListViewItem(login.ServerName);
                item.SubItems.Add(login.Credentials.UserName);
                // Any authentication other than MS SQL or Windows, including AUTHTYPE_ERROR, shows
                // as "Unknown".
                switch (login.Authentication)
                {
                    case AuthenticationType.AUTHTYPE_MSSQL:
                        item.SubItems.Add(@"MS SQL");
                        break;
                    case AuthenticationType.AUTHTYPE_WINDOWS:
                        item.SubItems.Add(@"Windows");
                        break;
                    default:
                        item.SubItems.Add(@"Unknown");
                        break;
                }
                item.SubItems.Add(login.LoginType.ToString());
                // The Tag keeps the login object so GetSelectedLogin can return it without a
                // lookup.
                item.Tag = login;
                lvConfiguredApplicationLogins.Items.Add(item);
                if (setAttempted)
                    m_attemptedLogins.Add(login);
            }
            if (setAttempted)
                AddPossibleLoginsToAttempted();
        }

        /// <summary>
        /// Leaves login null and returns false when TGuiHelper reports no usable selection.
        /// </summary>
        private bool GetSelectedLogin(out ApplicationLogin login)
        {
            login = null;
            ListViewItem selItem = null;
            if (TGuiHelper.GetSelectedItem(out selItem, lvConfiguredApplicationLogins, @"login"))
            {
                login = (ApplicationLogin)selItem.Tag;
                return true;
            }
            return false;
        }

        
        /****************************** HANDLERS **********************************************/
        private void buttonAddLogin_Click(object sender, EventArgs e)
        {
            string currentUser = Environment.UserDomainName + @"\" + Environment.UserName;
            ApplicationLogin login = new ApplicationLogin(string.Empty,
                 new NetworkCredential(currentUser, string.Empty), m_loginType, AuthenticationType.AUTHTYPE_WINDOWS, null);

            using (ConfigureApplicationLoginDialog dlg = new ConfigureApplicationLoginDialog(TListboxOperation.Add, login, m_attemptedLogins))
            {
                DialogResult dr = dlg.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    // Only Add reloads with true, so a login saved in the child dialog joins the
                    // attempted list; Edit and Remove reload with false.
                    LoadDialogLogins(true);
                }
            }
        }//end buttonAddLogin()

        private void buttonEditLogin_Click(object sender, EventArgs e)
        {
            ApplicationLogin login = null;
            if (!GetSelectedLogin(out login))
                return;
            using(ConfigureApplicationLoginDialog dlg = new ConfigureApplicationLoginDialog(TListboxOperation.Edit, login,  m_attemptedLogins))
            {
                DialogResult dr = dlg.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    LoadDialogLogins(false);
                }
            }
        }//end buttonEditLogin()


        private void buttonRemoveLogin_Click(object sender, EventArgs e)
        {
            ApplicationLogin login = null;
            if (!GetSelectedLogin(out login))
                return;
            using (ConfigureApplicationLoginDialog dlg = new ConfigureApplicationLoginDialog(TListboxOperation.Remove, login, m_attemptedLogins))
            {
                DialogResult dr = dlg.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    LoadDialogLogins(false);
                }
            }
        }//end buttonRemoveLogin()

        private void buttonCloseLoginList_Click(object sender, EventArgs e)
        {
            // An empty list hands the decision to ProcessNoLoginsConfiguredYet instead of closing
            // with OK.
            if (this.lvConfiguredApplicationLogins.Items.Count <= 0)
            {
                ProcessNoLoginsConfiguredYet();
                return;
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }//end buttonCloseLoginList_Click()
        #region custom action code
        private void ConfigureApplicationLoginsListDialog_Shown(object sender, EventArgs e)
        {
            // The comparison is case-sensitive, so "Install" would not show the notice.
            if (eventType.Equals("install"))
            {
                MessageBox.Show(this, "Microsoft Clustered SQL Server has been detected. To best detect the layout of your MS SQL storage it recommended you configure your MS SQL Server login(s).");
            }
        }
        #endregion
    }//end class
}//end namespace
