/*
 * Drives a modal dialog that adds, edits or removes one SQL Server login for the install
 * configuration. The constructor takes the operation, the login object to work on and a shared
 * list of earlier attempts, then fills the controls and locks the ones the operation must not
 * change. For Add and Edit, the Ok button runs ProcessAddModify: it validates the form, copies the
 * form into the login, asks before overwriting on Add, tests the connection and then saves it
 * through HostConfiguration. For Remove, the Shown event runs ProcessRemove, which asks once,
 * removes the server's login and closes the dialog. The result goes back to the caller through
 * DialogResult, and the shared attempt list grows with each login tested.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Configuration.Install;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using DraleLin;
#endregion

namespace Mivenor.Dp.Install
{
    public class ConfigureApplicationLoginDialog : Form
    {
        #region Class Data
        /// <summary>
        /// Chooses the captions, the locked controls and the path the dialog takes, and is read by
        /// nearly every step below.
        /// </summary>
        private TListboxOperation       m_listboxOperation = TListboxOperation.Add;
        /// <summary>
        /// Replaced in the constructor by the caller's own object, so LoadLoginFromGuiDialog writes
        /// the form values straight into the caller's login.
        /// </summary>
        private ApplicationLogin        m_login = new ApplicationLogin();
        /// <summary>
        /// Refers to the caller's list rather than a copy, so logins added by RecordAttempted are
        /// still there after the dialog closes.
        /// </summary>
        private List<ApplicationLogin>  m_attemptedLogins = new List<ApplicationLogin>();

        /// <summary>
        /// Product name used in the validation and error messages; the constructor sets it and
        /// throws for any login type other than SqlServer.
        /// </summary>
        private String                  m_applicationName  = String.Empty;
        /// <summary>
        /// Picks the prompt text and the type passed to RemoveApplicationLogins; the Remove path
        /// never assigns it, so there it keeps this SqlServer default.
        /// </summary>
        private ApplicationLoginType    m_loginType        = ApplicationLoginType.SqlServer;

        /// <summary>
        /// The two authentication labels are the combo box items and the keys of both maps below,
        /// so a label must be changed in one place only.
        /// </summary>
        private static readonly String TXT_AUTHENTICATION_WIN = "Windows Authentication";
        private static readonly String TXT_AUTHENTICATION_SQL = "SQL Server Authentication";
        /// <summary>
        /// Turns the selected combo text back into an AuthenticationType; a lookup with any other
        /// text, an empty one included, throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, AuthenticationType> stringToAuthenticationMap =
            new Dictionary<string, AuthenticationType>()
        {
            { TXT_AUTHENTICATION_WIN, AuthenticationType.AUTHTYPE_WINDOWS },
            { TXT_AUTHENTICATION_SQL, AuthenticationType.AUTHTYPE_MSSQL },
        };
        /// <summary>
        /// Reverse of the map above, used to preselect the combo entry that matches a login's
        /// Authentication value.
        /// </summary>
        private Dictionary<AuthenticationType, string> authenticationToStringMap =
            new Dictionary<AuthenticationType, string>()
        {
            { AuthenticationType.AUTHTYPE_WINDOWS, TXT_AUTHENTICATION_WIN },
            { AuthenticationType.AUTHTYPE_MSSQL, TXT_AUTHENTICATION_SQL },
        };
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gboxApplicationServer;
        private System.Windows.Forms.TextBox txboxApplicationServerName;
        private System.Windows.Forms.ComboBox cboxServerName;
        private System.Windows.Forms.GroupBox credentialsGroupBox;
        private System.Windows.Forms.TextBox txtboxPasswordConfirm;
        private System.Windows.Forms.TextBox txtboxPassword;
        private System.Windows.Forms.Label labelConfirmPassword;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.ComboBox cboxUserName;
        private System.Windows.Forms.Button btnCancelLogin;
        private System.Windows.Forms.Button btnOkLogin;
        private System.Windows.Forms.Label labelEnterLogin;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboxAuthentication;
        #endregion

        /// <summary>
        /// Builds the dialog for one operation; any operation other than Add, Edit or Remove throws
        /// before the dialog is shown.
        /// </summary>
        public ConfigureApplicationLoginDialog(
                TListboxOperation       eOperation, 
                ApplicationLogin        loginIn,
                List<ApplicationLogin>  attemptedLogins
                )
        {
            // Must run first, because every line after it touches controls that
            // InitializeComponent creates.
            InitializeComponent();

            m_listboxOperation  = eOperation;
            m_login             = new ApplicationLogin();
            m_attemptedLogins   = attemptedLogins;

            switch (m_listboxOperation)
            {
                case TListboxOperation.Add:
                    this.Text = "Add Login";
                    labelEnterLogin.Text = "Please enter a new login:";
                    m_login = loginIn;
                    m_loginType  = m_login.LoginType;
                    PopulateDialogFromLogin(loginIn);
                    break;
                case TListboxOperation.Edit:
                    this.Text = "Edit Login";
                    labelEnterLogin.Text = "Please edit the existing login:";
                    m_login = loginIn;
                    m_loginType  = m_login.LoginType;
                    PopulateDialogFromLogin(loginIn);
                    // On Edit the server name is the key of the stored login, so only the
                    // credentials may change.
                    cboxServerName.Enabled = false;
                    break;
                case TListboxOperation.Remove:
                    this.Text = "Remove Login";
                    labelEnterLogin.Text = "Remove the existing login:";
                    m_login = loginIn;
                    PopulateDialogFromLogin(loginIn);
                    // Remove only shows the login for confirmation, so every input is locked.
                    cboxServerName.Enabled = false;
                    cboxAuthentication.Enabled = false;
                    cboxUserName.Enabled = false;
                    txtboxPasswordConfirm.Enabled = false;
                    txtboxPassword.Enabled = false;
                    break;
                default:
                    throw new Exception(String.Concat("Invalid parameter or operation type passed: ", m_listboxOperation.ToString()));
            }

            // Fills the drop-downs from earlier attempts with each server name once, and each
            // non-empty user name once.
            foreach (ApplicationLogin login in m_attemptedLogins)
            {
                if (!cboxServerName.Items.Contains(login.ServerName))
                {
                    cboxServerName.Items.Add(login.ServerName);
                }
                if (!cboxUserName.Items.Contains(login.Credentials.UserName)
                    && !String.IsNullOrEmpty(login.Credentials.UserName))
                {
                    cboxUserName.Items.Add(login.Credentials.UserName);
                }
            }

            //
            //Setup the visible labels.
            //
            switch (m_login.LoginType)
            {
            // Only SqlServer logins are supported; any other LoginType throws here, after the
            // controls are already filled.
            case ApplicationLoginType.SqlServer:
                m_applicationName = "Microsoft SQL Server";
                break;
            default:
                throw new Exception("Invalid Application type detected");
            }

            // Relies on m_loginType and m_listboxOperation, which are set above.
            this.txboxApplicationServerName.Text = GetServerNameComboBoxPrompt();

            switch (m_listboxOperation)
            {
            case TListboxOperation.Add:
                txboxApplicationServerName.Enabled = true;
                break;
            case TListboxOperation.Edit:
                txboxApplicationServerName.Enabled  = false;
                break;
            case TListboxOperation.Remove:
                txboxApplicationServerName.Enabled  = false;
                break;
            default:
                throw new Exception(String.Concat("Invalid parameter or operation type passed: ", m_listboxOperation.ToString()));
            }
        }

        /// <summary>
        /// Reads the chosen authentication back from the combo box's text; it throws if that text
        /// is not one of the two labels.
        /// </summary>
        private AuthenticationType GetAuthenticationFromComboBox()
        {
            return stringToAuthenticationMap[cboxAuthentication.Text];
        }

        /// <summary>
        /// Setting the combo text can raise TextChanged, and cboxAuthentication_TextChanged then
        /// clears both password boxes and resets the user name.
        /// </summary>
        private void PopulateAthenticationFormLogin(ApplicationLogin login)
        {
            cboxAuthentication.Items.Clear();
            cboxAuthentication.Items.Add(TXT_AUTHENTICATION_WIN);
            cboxAuthentication.Items.Add(TXT_AUTHENTICATION_SQL);
            cboxAuthentication.Text = authenticationToStringMap[login.Authentication];
            // The combo is a DropDownList, so the Text assignment above is what selects the
            // matching item.
            cboxAuthentication.SelectedText = authenticationToStringMap[login.Authentication];
        }
        
        private void PopulateDialogFromLogin(ApplicationLogin login)
        {
            // Must come before the user name and password are set, because the TextChanged handler
            // started here would wipe values written earlier.
            this.PopulateAthenticationFormLogin(login);
            cboxServerName.Text = login.ServerName;

            // Both branches copy the same user name, so it is set for Windows and SQL Server
            // logins alike; any other value leaves the combo as the handler left it.
            switch (login.Authentication)
            {
                case AuthenticationType.AUTHTYPE_WINDOWS:
                    cboxUserName.Text = login.Credentials.UserName;
                    break;
                case AuthenticationType.AUTHTYPE_MSSQL:
                    cboxUserName.Text = login.Credentials.UserName;
                    break;
            }
            // Both boxes get the same stored password, so an unchanged login passes the match
            // check in IsLoginValid.
            txtboxPassword.Text = login.Credentials.Password;
            txtboxPasswordConfirm.Text = login.Credentials.Password;
        }

        #region Dialog support methods
        //
        // Gets the prompt for the server name, for different application types.
        //
        private String GetServerNameComboBoxPrompt()
        {
            String sResult = String.Empty;

            switch (m_loginType)
            {
            case ApplicationLoginType.SqlServer:
                switch (m_listboxOperation)
                {
                    case TListboxOperation.Add:
                        sResult = "Enter a Microsoft SQL Server Instance name to configure (e.g. SERVER\\SQLINSTANCE1):";
                        break;
                    case TListboxOperation.Edit:
                        sResult = "Microsoft SQL Server Instance name to configure:";
                        break;
                    case TListboxOperation.Remove:
                        sResult = "Microsoft SQL Server Instance name to configure:";
                        break;
                    default:
                        throw new Exception("Unsupported operation passed: " + m_listboxOperation.ToString());
                }
                break;
            default:    //Don't need to distinguish the different types of logins.
                sResult = "Enter the server name to configure:";
                break;
            }

            return sResult;
        }

        /// <summary>
        /// Returns a fixed label from m_loginType: SqlServer gives the SQL Server text, and every
        /// other type falls back to "Windows login".
        /// </summary>
        private String GetLoginDescription()
        {
            String sResult = String.Empty;
            switch (m_loginType)
            {
            case ApplicationLoginType.SqlServer:
                sResult = "Microsoft SQL Server login";
                break;
            default:
                sResult = "Windows login";
                break;
            }

            return sResult;
        }

        /// <summary>
        /// Reads m_login rather than the combo box, so it matches the form only after
        /// LoadLoginFromGuiDialog has run, which is the case in ProcessAddModify.
        /// </summary>
        private string GetAuthenticationDescription()
        {
            String sResult = String.Empty;
            switch (m_login.Authentication)
            {
                case AuthenticationType.AUTHTYPE_WINDOWS:
                    sResult = "Windows Account";
                    break;
                case AuthenticationType.AUTHTYPE_MSSQL:
                    sResult = "SQL Server Account";
                    break;
                default:
                    sResult = "Standard";
                    break;
            }
            return sResult;
        }
        #endregion

        #region Dialog Behaviors
        /// <summary>
        /// Checks run in order and stop at the first failure, which is shown in a message box; it
        /// returns true only when all of them pass.
        /// </summary>
        private bool IsLoginValid()
        {
            if (String.IsNullOrEmpty(cboxServerName.Text))
            {
                MessageBox.Show(this, String.Format("Please enter a valid {0} Server Name.", m_applicationName));
                return false;
            }

            if (String.IsNullOrEmpty(cboxUserName.Text))
            {
                MessageBox.Show(this, "Please enter a valid user name.");
                return false;
            }

            // A password is required only for SQL Server authentication; with Windows
            // authentication both boxes may stay empty.
            if (GetAuthenticationFromComboBox() != AuthenticationType.AUTHTYPE_WINDOWS)
            {
                if (String.IsNullOrEmpty(txtboxPassword.Text))
                {
                    MessageBox.Show(this, "Please enter a password.");
                    return false;
                }

                if (String.IsNullOrEmpty(txtboxPasswordConfirm.Text))
                {
                    MessageBox.Show(this, "Please confirm the password you entered.");
                    return false;
                }
            }

            // Runs for every authentication type and compares case-sensitively: "abc" against
            // "ABC" fails, while two empty boxes pass.
            if (0 != String.Compare(txtboxPassword.Text, txtboxPasswordConfirm.Text, false))
            {
                MessageBox.Show(this, "The passwords entered do not match. Please enter matching passwords");
                return false;
            }

            return true;
        }

        //
        //returns true if the user doesn't exist, or if the user does exist and the user wants
        //to overwrite it.
        //
        private bool IsOverwriteExistingLoginOk()
        {
            // Stays false when reading the stored logins throws, so a read error blocks the save
            // just as a "No" answer does.
            bool bResult = false;
            try
            {
                // Only Add can create a duplicate; Edit and Remove carry on without asking.
                if (m_listboxOperation != TListboxOperation.Add)
                    return true;

                HostConfiguration       config      = new HostConfiguration();
                // Uses m_login, so LoadLoginFromGuiDialog must run before this method for the
                // typed server name to be the one checked.
                String                  sServerName = m_login.ServerName;
                List<ApplicationLogin>  results     = config.GetApplicationLogins(
                            m_login.LoginType, 
                            new String[] { sServerName });

                // A lookup with no failed entries is taken to mean the login already exists for
                // this server; any failure means it does not, and no question is asked.
                if (config.CountFailedLogins(results) <= 0 )
                {
                    DialogResult eResult = System.Windows.Forms.MessageBox.Show(
                            this,
                            String.Format("The login you entered already exists for {0}. Do you want to overwrite those settings?", sServerName),
                            InstallConstants.MSGCAPTION,
                            System.Windows.Forms.MessageBoxButtons.YesNo,
                            System.Windows.Forms.MessageBoxIcon.Question,
                            System.Windows.Forms.MessageBoxDefaultButton.Button2);
               
                    if (DialogResult.Yes != eResult)
                        return false;
                }
                bResult = true;
            }
            catch (Exception except)
            {
                MessageBox.Show(this, String.Format("Error detected while reading the {0} logins. Details:{1}", this.m_applicationName, except.Message));
            }

            return bResult;
        }

        /// <summary>
        /// Returns true only when TestServerAccess succeeds; each failure or exception is reported
        /// in a message box and gives false.
        /// </summary>
        private bool DoesLoginWork()
        {
            bool bResult = false;
            try
            {
                // Records the attempt before testing, so a login that fails still appears in the
                // drop-downs the next time the dialog opens.
                RecordAttempted(m_login);

                String sErrorMsg;

                if ( !TApplicationMsSql.TestServerAccess(m_login.ServerName, m_login.Credentials, m_login.Authentication) )
                {
                    sErrorMsg = String.Format("Failed to verify {0} access with the current user, password, sql instance name.", m_applicationName);
                    // Throws its own exception on a failed test so that the general handler below
                    // shows the message for it.
                    throw new Exception(sErrorMsg);
                } 
                else 
                {
                    bResult = true;
                }
            }
            catch (ZebiSystemException zEx)
            {
                // ZebiSystemException is caught first and shows its message, details and code;
                // every other exception falls to the next handler.
                MessageBox.Show(this, String.Format(
                        "Error detected validating the login. Please try again. \n\nDetails: {0} {1} \ncode: {2}", 
                        zEx.m_zebiException.message,
                        zEx.m_zebiException.details,
                        zEx.m_zebiException.code));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, 
                    String.Format("Error detected validating the login. Please try again. \n\nDetails: {0} {1}", 
                            ex.Message, 
                            TMarshal.GetExceptionInnerMessage(ex)));
            }

            return bResult;
        }

        /// <summary>
        /// Adds the login object itself, not a copy, unless an entry with the same server name is
        /// already listed; "SRV\\A" and "srv\\a" count as the same server.
        /// </summary>
        private void RecordAttempted(ApplicationLogin loginIn)
        {
            foreach (ApplicationLogin login in m_attemptedLogins)
            {
                if (0 == String.Compare(login.ServerName, loginIn.ServerName, true))
                {
                    return; //Don't add if the server name already exists.
                }
            }
                
            m_attemptedLogins.Add(loginIn);
        }

        /// <summary>
        /// Saves the single login as a one-element list and returns false, after a message, when
        /// the save throws or reports a failed entry.
        /// </summary>
        private bool SaveLogin()
        {
            bool bResult = false;

            try
            {
                HostConfiguration hostConfig = new HostConfiguration();
                List<ApplicationLogin> logins = new List<ApplicationLogin>();
                logins.Add(m_login);
                // The list goes by ref, so the failure checks below look at whatever list
                // SetApplicationLogins leaves in that variable.
                hostConfig.SetApplicationLogins(ApplicationLoginType.SqlServer, ref logins);

                if (hostConfig.CountFailedLogins(logins) > 0)
                {
                    // Rethrows the exception stored on the failed entry so that the catch below
                    // reports it like any other save error.
                    throw hostConfig.GetFailedLogin(logins).m_exception;
                }

                bResult = true;
            }
            catch (Exception except)
            {
                MessageBox.Show(String.Format("Error detected while saving the logins. Details:{0}", except.Message));
            }

            return bResult;
        }
        #endregion

        #region Form Controls and Button Events
        /// <summary>
        /// Copies the controls into the caller's login object, so that object changes even when a
        /// later step fails.
        /// </summary>
        private void LoadLoginFromGuiDialog()
        {
            m_login.ServerName = cboxServerName.Text;
            m_login.Authentication = GetAuthenticationFromComboBox();
            m_login.Credentials.UserName = cboxUserName.Text;
            m_login.Credentials.Password = txtboxPassword.Text;

            // Clears the exception field on the login before it is tested and saved.
            m_login.m_exception = null;
        }

        /// <summary>
        /// Runs validate, load, overwrite check, connection test and save in that order, stopping
        /// at the first failure.
        /// </summary>
        private void ProcessAddModify()
        {
            if (!IsLoginValid())
            {
                // Setting DialogResult to None keeps the modal dialog open so the user can correct
                // the input and press Ok again.
                DialogResult = DialogResult.None;
                return;
            }

            LoadLoginFromGuiDialog();

            if (!IsOverwriteExistingLoginOk())
            {
                DialogResult = DialogResult.None;
                return;
            }

            if (!DoesLoginWork())
            {
                DialogResult = DialogResult.None;
                return;
            }

            if (!SaveLogin())
            {
                DialogResult = DialogResult.None;
                return;
            }

            // Remove never reaches this point, so only Add and Edit have a success message.
            switch (m_listboxOperation)
            {
            case TListboxOperation.Add:
                MessageBox.Show(this, String.Format("Successfully added the login [{0}-{1}] for the Microsoft SQL Server: {2}",
                        GetAuthenticationDescription(), 
                        m_login.Credentials.UserName, 
                        m_login.ServerName));
                break;
            case TListboxOperation.Edit:
                MessageBox.Show(this, String.Format("Successfully modified the login [{0}-{1}] for the Microsoft SQL Server: {2}",
                        GetAuthenticationDescription(), 
                        m_login.Credentials.UserName, 
                        m_login.ServerName));
                break;
            }

            // A value other than None closes the modal dialog and hands OK back to the caller.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs on every Shown event but does nothing unless the dialog was opened for Remove.
        /// </summary>
        private void ProcessRemove()
        {
            if (m_listboxOperation != TListboxOperation.Remove)
                return;
            // Lets the dialog finish painting before the modal question box appears on top of it.
            Application.DoEvents();

            String sServerName = m_login.ServerName;
            String sMsg = String.Format("Are you sure you want to remove this '{0}' {1} login?",
                        sServerName, 
                        this.m_applicationName );

            // The default button is "No", so pressing Enter leaves the login in place.
            if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show(
                    this,
                    sMsg,
                    InstallConstants.MSGCAPTION, 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Hand, 
                    MessageBoxDefaultButton.Button2))
            {
                try
                {
                    HostConfiguration config = new HostConfiguration();
                    List<ApplicationLogin> results = config.RemoveApplicationLogins(m_loginType, new String[] { sServerName });
                    // A failed entry is turned into an exception so the catch below reports it and
                    // sets Cancel.
                    if (config.CountFailedLogins(results) > 0)
                    {
                        throw config.GetFailedLogin(results).m_exception;
                    }
                    DialogResult = DialogResult.OK;
                }
                catch (Exception except)
                {
                    MessageBox.Show(this, 
                        String.Format("Error detected while removing the setting. Details:{0}", except.Message));
                    DialogResult = DialogResult.Cancel;
                }
            }

            // Closes the dialog whatever the answer was; on "No" the DialogResult stays unset, so
            // it is not OK.
            this.Close();
        }

        #region GUI Methods
        /// <summary>
        /// Wired to the form's Shown event in InitializeComponent; Remove mode uses it in place of
        /// the Ok button.
        /// </summary>
        private void ModifyOneApplicationLoginDialog_Shown(object sender, EventArgs e)
        {
            ProcessRemove();
        }

        /// <summary>
        /// Wired to btnOkLogin.Click, so every press runs the whole add/modify sequence again.
        /// </summary>
        private void btnOkLogin_Click(object sender, EventArgs e)
        {
            ProcessAddModify();
        }

        /// <summary>
        /// Sets Cancel before closing, so the caller sees Cancel however far the add or modify
        /// steps had got.
        /// </summary>
        private void btnCancelLogin_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Clears both passwords on every change of authentication, and on every programmatic
        /// change as well, then sets a user name to suit the new mode.
        /// </summary>
        private void cboxAuthentication_TextChanged(object sender, EventArgs e)
        {
            txtboxPassword.Text = string.Empty;
            txtboxPasswordConfirm.Text = string.Empty;

            switch(stringToAuthenticationMap[cboxAuthentication.Text])
            {
                case AuthenticationType.AUTHTYPE_MSSQL:
                    {
                        cboxUserName.Enabled = true;
                        txtboxPassword.Enabled = true;
                        txtboxPasswordConfirm.Enabled = true;
                        cboxUserName.Text = string.Empty;
                    }
                    break;
                case AuthenticationType.AUTHTYPE_WINDOWS:
                    {
                        cboxUserName.Enabled = true;
                        txtboxPassword.Enabled = true;
                        txtboxPasswordConfirm.Enabled = true;
                        cboxUserName.Text = Environment.UserDomainName + "\\" + Environment.UserName;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout; cboxAuthentication is a DropDownList, so its Text can only be one of
        /// the items added in PopulateAthenticationFormLogin, and txtboxPasswordConfirm is placed
        /// on the form itself rather than inside credentialsGroupBox.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureApplicationLoginDialog));
            this.gboxApplicationServer = new System.Windows.Forms.GroupBox();
            this.txboxApplicationServerName = new System.Windows.Forms.TextBox();
            this.cboxServerName = new System.Windows.Forms.ComboBox();
            this.credentialsGroupBox = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboxAuthentication = new System.Windows.Forms.ComboBox();
            this.txtboxPassword = new System.Windows.Forms.TextBox();
            this.labelConfirmPassword = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.cboxUserName = new System.Windows.Forms.ComboBox();
            this.txtboxPasswordConfirm = new System.Windows.Forms.TextBox();
            this.btnCancelLogin = new System.Windows.Forms.Button();
            this.btnOkLogin = new System.Windows.Forms.Button();
            this.labelEnterLogin = new System.Windows.Forms.Label();
            this.gboxApplicationServer.SuspendLayout();
            this.credentialsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // gboxApplicationServer
            // 
            this.gboxApplicationServer.Controls.Add(this.txboxApplicationServerName);
            this.gboxApplicationServer.Controls.Add(this.cboxServerName);
            this.gboxApplicationServer.Location = new System.Drawing.Point(12, 50);
            this.gboxApplicationServer.Name = "gboxApplicationServer";
            this.gboxApplicationServer.Size = new System.Drawing.Size(360, 78);
            this.gboxApplicationServer.TabIndex = 151;
            this.gboxApplicationServer.TabStop = false;
            // 
            // txboxApplicationServerName
            // 
            this.txboxApplicationServerName.BackColor = System.Drawing.SystemColors.Control;
            this.txboxApplicationServerName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txboxApplicationServerName.Location = new System.Drawing.Point(13, 10);
            this.txboxApplicationServerName.Multiline = true;
            this.txboxApplicationServerName.Name = "txboxApplicationServerName";
            this.txboxApplicationServerName.ReadOnly = true;
            this.txboxApplicationServerName.Size = new System.Drawing.Size(334, 26);
            this.txboxApplicationServerName.TabIndex = 0;
            this.txboxApplicationServerName.TabStop = false;
            this.txboxApplicationServerName.Text = "Enter the Microsoft SQL Server Instance name to configure (e.g. SERVER\\SQLINSTANCE1):";
            // 
            // cboxServerName
            // 
            this.cboxServerName.FormattingEnabled = true;
            this.cboxServerName.Location = new System.Drawing.Point(13, 42);
            this.cboxServerName.Name = "cboxServerName";
            this.cboxServerName.Size = new System.Drawing.Size(334, 21);
            this.cboxServerName.Sorted = true;
            this.cboxServerName.TabIndex = 40;
            // 
            // credentialsGroupBox
            // 
            this.credentialsGroupBox.Controls.Add(this.label1);
            this.credentialsGroupBox.Controls.Add(this.cboxAuthentication);
            this.credentialsGroupBox.Controls.Add(this.txtboxPassword);
            this.credentialsGroupBox.Controls.Add(this.labelConfirmPassword);
            this.credentialsGroupBox.Controls.Add(this.labelPassword);
            this.credentialsGroupBox.Controls.Add(this.labelUserName);
            this.credentialsGroupBox.Controls.Add(this.cboxUserName);
            this.credentialsGroupBox.Location = new System.Drawing.Point(12, 134);
            this.credentialsGroupBox.Name = "credentialsGroupBox";
            this.credentialsGroupBox.Size = new System.Drawing.Size(360, 245);
            this.credentialsGroupBox.TabIndex = 0;
            this.credentialsGroupBox.TabStop = false;
            this.credentialsGroupBox.Text = "Server Credentials:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Authentication:";
            // 
            // cboxAuthentication
            // 
            this.cboxAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxAuthentication.FormattingEnabled = true;
            this.cboxAuthentication.Location = new System.Drawing.Point(13, 42);
            this.cboxAuthentication.Name = "cboxAuthentication";
            this.cboxAuthentication.Size = new System.Drawing.Size(334, 21);
            this.cboxAuthentication.Sorted = true;
            this.cboxAuthentication.TabIndex = 50;
            this.cboxAuthentication.TextChanged += new System.EventHandler(this.cboxAuthentication_TextChanged);
            // 
            // txtboxPassword
            // 
            this.txtboxPassword.Location = new System.Drawing.Point(13, 151);
            this.txtboxPassword.Name = "txtboxPassword";
            this.txtboxPassword.PasswordChar = '*';
            this.txtboxPassword.Size = new System.Drawing.Size(334, 20);
            this.txtboxPassword.TabIndex = 70;
            this.txtboxPassword.UseSystemPasswordChar = true;
            // 
            // labelConfirmPassword
            // 
            this.labelConfirmPassword.AutoSize = true;
            this.labelConfirmPassword.CausesValidation = false;
            this.labelConfirmPassword.Location = new System.Drawing.Point(10, 188);
            this.labelConfirmPassword.Name = "labelConfirmPassword";
            this.labelConfirmPassword.Size = new System.Drawing.Size(94, 13);
            this.labelConfirmPassword.TabIndex = 0;
            this.labelConfirmPassword.Text = "Confirm Password:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(10, 135);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(56, 13);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Password:";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(10, 82);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(63, 13);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "User Name:";
            // 
            // cboxUserName
            // 
            this.cboxUserName.FormattingEnabled = true;
            this.cboxUserName.Location = new System.Drawing.Point(13, 98);
            this.cboxUserName.Name = "cboxUserName";
            this.cboxUserName.Size = new System.Drawing.Size(334, 21);
            this.cboxUserName.Sorted = true;
            this.cboxUserName.TabIndex = 60;
            // 
            // txtboxPasswordConfirm
            // 
            this.txtboxPasswordConfirm.Location = new System.Drawing.Point(25, 338);
            this.txtboxPasswordConfirm.Name = "txtboxPasswordConfirm";
            this.txtboxPasswordConfirm.PasswordChar = '*';
            this.txtboxPasswordConfirm.Size = new System.Drawing.Size(334, 20);
            this.txtboxPasswordConfirm.TabIndex = 80;
            this.txtboxPasswordConfirm.UseSystemPasswordChar = true;
            // 
            // btnCancelLogin
            // 
            this.btnCancelLogin.Location = new System.Drawing.Point(297, 385);
            this.btnCancelLogin.Name = "btnCancelLogin";
            this.btnCancelLogin.Size = new System.Drawing.Size(75, 23);
            this.btnCancelLogin.TabIndex = 100;
            this.btnCancelLogin.Text = "Cancel";
            this.btnCancelLogin.UseVisualStyleBackColor = true;
            this.btnCancelLogin.Click += new System.EventHandler(this.btnCancelLogin_Click);
            // 
            // btnOkLogin
            // 
            this.btnOkLogin.Location = new System.Drawing.Point(214, 385);
            this.btnOkLogin.Name = "btnOkLogin";
            this.btnOkLogin.Size = new System.Drawing.Size(75, 23);
            this.btnOkLogin.TabIndex = 90;
            this.btnOkLogin.Text = "Ok";
            this.btnOkLogin.UseVisualStyleBackColor = true;
            this.btnOkLogin.Click += new System.EventHandler(this.btnOkLogin_Click);
            // 
            // labelEnterLogin
            // 
            this.labelEnterLogin.AutoSize = true;
            this.labelEnterLogin.Location = new System.Drawing.Point(9, 19);
            this.labelEnterLogin.Name = "labelEnterLogin";
            this.labelEnterLogin.Size = new System.Drawing.Size(140, 13);
            this.labelEnterLogin.TabIndex = 155;
            this.labelEnterLogin.Text = "Please edit an existing login:";
            // 
            // ConfigureApplicationLoginDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(389, 430);
            this.Controls.Add(this.txtboxPasswordConfirm);
            this.Controls.Add(this.labelEnterLogin);
            this.Controls.Add(this.gboxApplicationServer);
            this.Controls.Add(this.credentialsGroupBox);
            this.Controls.Add(this.btnCancelLogin);
            this.Controls.Add(this.btnOkLogin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConfigureApplicationLoginDialog";
            this.Text = "Modify Microsoft SQL Server Login";
            this.Shown += new System.EventHandler(this.ModifyOneApplicationLoginDialog_Shown);
            this.gboxApplicationServer.ResumeLayout(false);
            this.gboxApplicationServer.PerformLayout();
            this.credentialsGroupBox.ResumeLayout(false);
            this.credentialsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
