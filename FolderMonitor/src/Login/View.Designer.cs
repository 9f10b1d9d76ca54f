namespace FolderMonitor.Login
{
	partial class View
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.Windows.Forms.Label ServiceUrlLabel;
			System.Windows.Forms.Label AuthenticationMethodLabel;
			System.Windows.Forms.Label UserNameLabel;
			System.Windows.Forms.Label PasswordLabel;
			this.ServiceUrl = new System.Windows.Forms.ComboBox();
			this.AuthenticationMethod = new System.Windows.Forms.ComboBox();
			this.UserName = new System.Windows.Forms.TextBox();
			this.Password = new System.Windows.Forms.TextBox();
			this.SignIn = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			ServiceUrlLabel = new System.Windows.Forms.Label();
			AuthenticationMethodLabel = new System.Windows.Forms.Label();
			UserNameLabel = new System.Windows.Forms.Label();
			PasswordLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ServiceUrlLabel
			// 
			ServiceUrlLabel.AutoSize = true;
			ServiceUrlLabel.Location = new System.Drawing.Point(12, 15);
			ServiceUrlLabel.Name = "ServiceUrlLabel";
			ServiceUrlLabel.Size = new System.Drawing.Size(71, 15);
			ServiceUrlLabel.Text = "Service URL:";
			// 
			// ServiceUrl
			// 
			this.ServiceUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.ServiceUrl.FormattingEnabled = true;
			this.ServiceUrl.Location = new System.Drawing.Point(130, 12);
			this.ServiceUrl.MaxDropDownItems = 10;
			this.ServiceUrl.Name = "ServiceUrl";
			this.ServiceUrl.Size = new System.Drawing.Size(342, 23);
			this.ServiceUrl.TabIndex = 0;
			this.ServiceUrl.SelectionChangeCommitted += new System.EventHandler(this.ServiceUrl_SelectionChangeCommitted);
			// 
			// AuthenticationMethodLabel
			// 
			AuthenticationMethodLabel.AutoSize = true;
			AuthenticationMethodLabel.Location = new System.Drawing.Point(12, 44);
			AuthenticationMethodLabel.Name = "AuthenticationMethodLabel";
			AuthenticationMethodLabel.Size = new System.Drawing.Size(89, 15);
			AuthenticationMethodLabel.Text = "Authentication:";
			// 
			// AuthenticationMethod
			// 
			this.AuthenticationMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.AuthenticationMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AuthenticationMethod.FormattingEnabled = true;
			this.AuthenticationMethod.Items.AddRange(new object[] {
			"Login or e-mail and password",
			"Password token (sign in with the browser)"});
			this.AuthenticationMethod.Location = new System.Drawing.Point(130, 41);
			this.AuthenticationMethod.Name = "AuthenticationMethod";
			this.AuthenticationMethod.Size = new System.Drawing.Size(342, 23);
			this.AuthenticationMethod.TabIndex = 1;
			this.AuthenticationMethod.SelectedIndexChanged += new System.EventHandler(this.AuthenticationMethod_SelectedIndexChanged);
			// 
			// UserNameLabel
			// 
			UserNameLabel.AutoSize = true;
			UserNameLabel.Location = new System.Drawing.Point(12, 73);
			UserNameLabel.Name = "UserNameLabel";
			UserNameLabel.Size = new System.Drawing.Size(92, 15);
			UserNameLabel.Text = "Login or e-mail:";
			// 
			// UserName
			// 
			this.UserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.UserName.Location = new System.Drawing.Point(130, 70);
			this.UserName.Name = "UserName";
			this.UserName.Size = new System.Drawing.Size(342, 23);
			this.UserName.TabIndex = 2;
			// 
			// PasswordLabel
			// 
			PasswordLabel.AutoSize = true;
			PasswordLabel.Location = new System.Drawing.Point(12, 102);
			PasswordLabel.Name = "PasswordLabel";
			PasswordLabel.Size = new System.Drawing.Size(60, 15);
			PasswordLabel.Text = "Password:";
			// 
			// Password
			// 
			this.Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.Password.Location = new System.Drawing.Point(130, 99);
			this.Password.Name = "Password";
			this.Password.Size = new System.Drawing.Size(342, 23);
			this.Password.TabIndex = 3;
			this.Password.UseSystemPasswordChar = true;
			// 
			// SignIn
			// 
			this.SignIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.SignIn.Location = new System.Drawing.Point(316, 138);
			this.SignIn.Name = "SignIn";
			this.SignIn.Size = new System.Drawing.Size(75, 26);
			this.SignIn.TabIndex = 4;
			this.SignIn.Text = "Sign In";
			this.SignIn.UseVisualStyleBackColor = true;
			this.SignIn.Click += new System.EventHandler(this.SignIn_Click);
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(397, 138);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 26);
			this.Cancel.TabIndex = 5;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AcceptButton = this.SignIn;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(484, 176);
			this.Controls.Add(ServiceUrlLabel);
			this.Controls.Add(this.ServiceUrl);
			this.Controls.Add(AuthenticationMethodLabel);
			this.Controls.Add(this.AuthenticationMethod);
			this.Controls.Add(UserNameLabel);
			this.Controls.Add(this.UserName);
			this.Controls.Add(PasswordLabel);
			this.Controls.Add(this.Password);
			this.Controls.Add(this.SignIn);
			this.Controls.Add(this.Cancel);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = Resources.FolderMonitor;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "View";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FentaVik Folder Monitor - Sign In";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.View_FormClosed);
			this.Load += new System.EventHandler(this.View_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ComboBox ServiceUrl;
		private System.Windows.Forms.ComboBox AuthenticationMethod;
		private System.Windows.Forms.TextBox UserName;
		private System.Windows.Forms.TextBox Password;
		private System.Windows.Forms.Button SignIn;
		private System.Windows.Forms.Button Cancel;
	}
}
