using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.UI;
using FolderMonitor.Infrastructure.UI;
using System;
using System.Linq;
using System.Windows.Forms;

namespace FolderMonitor.Login
{
	/// <summary>
	/// The sign-in dialog. Program.LoginDialog holds it while it is open.
	/// </summary>
	public partial class View : Form, ILoginDialog
	{
		private readonly ViewModel _model;

		public View()
		{
			InitializeComponent();
		}

		public View(ViewModel model) : this()
		{
			_model = model;
			ServiceUrl.BindProperty(() => ServiceUrl.Text, _model, () => _model.ServiceUrl);
			UserName.BindProperty(() => UserName.Text, _model, () => _model.UserName);
			Password.BindProperty(() => Password.Text, _model, () => _model.Password);
		}

		public Engine.UI.DialogResult ShowDialog(string serverUrl, AuthenticationMethods authenticationMethod)
		{
			_model.ServiceUrl = serverUrl;
			// The items are in the order of the enum values.
			AuthenticationMethod.SelectedIndex = (int)authenticationMethod;
			// The Windows Forms values of OK and Cancel are those of the engine's DialogResult.
			return (Engine.UI.DialogResult)ShowDialog();
		}

		public void ShowErrorMessage()
		{
			MessageBox.Show(Resources.AuthenticationExpired, Resources.ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// The dialog opens at once; the server list fills the URL box's list when it arrives.
		/// </summary>
		private async void View_Load(object sender, EventArgs e)
		{
			Program.LoginDialog = this;
			try
			{
				await _model.LoadServerList();
				ServiceUrl.Items.AddRange(_model.Servers.Select(s => string.Format("{0} ({1})", s.ServerURL, s.ServerDescription)).ToArray<object>());
			}
			catch (Exception exc)
			{
				ExceptionHelpers.ReportLoginException(exc);
			}
		}

		private void View_FormClosed(object sender, FormClosedEventArgs e)
		{
			Program.LoginDialog = null;
		}

		/// <summary>
		/// The box takes only the chosen server's URL. It is set after the combo box has put the
		/// item's text in.
		/// </summary>
		private void ServiceUrl_SelectionChangeCommitted(object sender, EventArgs e)
		{
			var url = _model.Servers[ServiceUrl.SelectedIndex].ServerURL;
			BeginInvoke(new MethodInvoker(() => ServiceUrl.Text = url));
		}

		private void AuthenticationMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			_model.AuthenticationMethod = (AuthenticationMethods)AuthenticationMethod.SelectedIndex;
			// A password token comes from the browser sign-in, which asks for the user itself.
			UserName.Enabled = Password.Enabled = (_model.AuthenticationMethod == AuthenticationMethods.AuthenticationMethodDirect);
		}

		private async void SignIn_Click(object sender, EventArgs e)
		{
			if (String.IsNullOrEmpty(_model.ServiceUrl))
			{
				MessageBox.Show("Please correct the following errors:\r\n- Service URL can't be empty.", "Errors in form", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			try
			{
				if (await _model.SignIn())
				{
					DialogResult = System.Windows.Forms.DialogResult.OK;
				}
			}
			catch (ApplicationException exc)
			{
				// The sign-in page's own error text.
				MessageBox.Show(exc.Message, Resources.ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (Exception exc)
			{
				ExceptionHelpers.ReportLoginException(exc);
			}
		}
	}
}
