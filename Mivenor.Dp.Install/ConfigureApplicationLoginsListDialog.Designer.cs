using System.ComponentModel;
using System.Windows.Forms;

namespace Mivenor.Dp.Install
{
    partial class ConfigureApplicationLoginsListDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureApplicationLoginsListDialog));
            this.btnCloseLoginConfig = new System.Windows.Forms.Button();
            this.groupBoxConfiguredLogins = new System.Windows.Forms.GroupBox();
            this.lvConfiguredApplicationLogins = new System.Windows.Forms.ListView();
            this.ServerName = new System.Windows.Forms.ColumnHeader();
            this.UserName = new System.Windows.Forms.ColumnHeader();
            this.Type = new System.Windows.Forms.ColumnHeader();
            this.buttonAddLogin = new System.Windows.Forms.Button();
            this.buttonEditLogin = new System.Windows.Forms.Button();
            this.buttonRemoveLogin = new System.Windows.Forms.Button();
            this.labelApplicationLogin = new System.Windows.Forms.Label();
            this.groupBoxConfiguredLogins.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCloseLoginConfig
            // 
            this.btnCloseLoginConfig.Location = new System.Drawing.Point(408, 260);
            this.btnCloseLoginConfig.Name = "btnCloseLoginConfig";
            this.btnCloseLoginConfig.Size = new System.Drawing.Size(75, 23);
            this.btnCloseLoginConfig.TabIndex = 12;
            this.btnCloseLoginConfig.Text = "Close";
            this.btnCloseLoginConfig.UseVisualStyleBackColor = true;
            this.btnCloseLoginConfig.Click += new System.EventHandler(this.buttonCloseLoginList_Click);
            // 
            // groupBoxConfiguredLogins
            // 
            this.groupBoxConfiguredLogins.Controls.Add(this.lvConfiguredApplicationLogins);
            this.groupBoxConfiguredLogins.Controls.Add(this.buttonAddLogin);
            this.groupBoxConfiguredLogins.Controls.Add(this.buttonEditLogin);
            this.groupBoxConfiguredLogins.Controls.Add(this.buttonRemoveLogin);
            this.groupBoxConfiguredLogins.Location = new System.Drawing.Point(12, 36);
            this.groupBoxConfiguredLogins.Name = "groupBoxConfiguredLogins";
            this.groupBoxConfiguredLogins.Size = new System.Drawing.Size(491, 218);
            this.groupBoxConfiguredLogins.TabIndex = 10;
            this.groupBoxConfiguredLogins.TabStop = false;
            this.groupBoxConfiguredLogins.Text = "Configured Logins:";
            // 
            // lvConfiguredApplicationLogins
            // 
            this.lvConfiguredApplicationLogins.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ServerName,
            this.UserName,
            this.Type});
            this.lvConfiguredApplicationLogins.FullRowSelect = true;
            this.lvConfiguredApplicationLogins.GridLines = true;
            this.lvConfiguredApplicationLogins.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.lvConfiguredApplicationLogins.Location = new System.Drawing.Point(6, 19);
            this.lvConfiguredApplicationLogins.Name = "lvConfiguredApplicationLogins";
            this.lvConfiguredApplicationLogins.Size = new System.Drawing.Size(479, 164);
            this.lvConfiguredApplicationLogins.TabIndex = 5;
            this.lvConfiguredApplicationLogins.UseCompatibleStateImageBehavior = false;
            this.lvConfiguredApplicationLogins.View = System.Windows.Forms.View.Details;
            // 
            // ServerName
            // 
            this.ServerName.Text = "Server Name";
            this.ServerName.Width = 210;
            // 
            // UserName
            // 
            this.UserName.Text = "User Name";
            this.UserName.Width = 160;
            // 
            // Type
            // 
            this.Type.Text = "Type";
            this.Type.Width = 99;
            // 
            // buttonAddLogin
            // 
            this.buttonAddLogin.Location = new System.Drawing.Point(234, 189);
            this.buttonAddLogin.Name = "buttonAddLogin";
            this.buttonAddLogin.Size = new System.Drawing.Size(75, 23);
            this.buttonAddLogin.TabIndex = 3;
            this.buttonAddLogin.Text = "Add";
            this.buttonAddLogin.UseVisualStyleBackColor = true;
            this.buttonAddLogin.Click += new System.EventHandler(this.buttonAddLogin_Click);
            // 
            // buttonEditLogin
            // 
            this.buttonEditLogin.Location = new System.Drawing.Point(315, 189);
            this.buttonEditLogin.Name = "buttonEditLogin";
            this.buttonEditLogin.Size = new System.Drawing.Size(75, 23);
            this.buttonEditLogin.TabIndex = 4;
            this.buttonEditLogin.Text = "Edit";
            this.buttonEditLogin.UseVisualStyleBackColor = true;
            this.buttonEditLogin.Click += new System.EventHandler(this.buttonEditLogin_Click);
            // 
            // buttonRemoveLogin
            // 
            this.buttonRemoveLogin.Location = new System.Drawing.Point(396, 189);
            this.buttonRemoveLogin.Name = "buttonRemoveLogin";
            this.buttonRemoveLogin.Size = new System.Drawing.Size(75, 23);
            this.buttonRemoveLogin.TabIndex = 1;
            this.buttonRemoveLogin.Text = "Remove";
            this.buttonRemoveLogin.UseVisualStyleBackColor = true;
            this.buttonRemoveLogin.Click += new System.EventHandler(this.buttonRemoveLogin_Click);
            // 
            // labelApplicationLogin
            // 
            this.labelApplicationLogin.AutoSize = true;
            this.labelApplicationLogin.Location = new System.Drawing.Point(9, 9);
            this.labelApplicationLogin.Name = "labelApplicationLogin";
            this.labelApplicationLogin.Size = new System.Drawing.Size(379, 13);
            this.labelApplicationLogin.TabIndex = 13;
            this.labelApplicationLogin.Text = "Please configure your Microsft SQL Server login for better storage enumeration:";
            // 
            // ConfigureApplicationLoginsListDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(517, 295);
            this.Controls.Add(this.labelApplicationLogin);
            this.Controls.Add(this.btnCloseLoginConfig);
            this.Controls.Add(this.groupBoxConfiguredLogins);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConfigureApplicationLoginsListDialog";
            this.Text = "Configure Microsoft SQL Server Logins";
            this.Shown += new System.EventHandler(this.ConfigureApplicationLoginsListDialog_Shown);
            this.groupBoxConfiguredLogins.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        private Button btnCloseLoginConfig;
        private GroupBox groupBoxConfiguredLogins;
        private ListView lvConfiguredApplicationLogins;
        private ColumnHeader ServerName;
        private ColumnHeader UserName;
        private Button buttonAddLogin;
        private Button buttonEditLogin;
        private Button buttonRemoveLogin;
        private ColumnHeader Type;
        private Label labelApplicationLogin;
    }
}
