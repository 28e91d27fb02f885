/*
 * A licensing dialog that shows the trial state, registers the product and activates it with a
 * product key, all through the caller's JalleLia object. The caller must set the public fields,
 * jallelia included, before ShowDialog, because the Load handler reads them to fill the captions,
 * the trial line and the saved registration profile. Registering saves the typed profile, sends
 * the request and locks the registration group once it succeeds. Activating sends a cleaned key.
 * Success sets bActivated and closes the dialog with OK, while a trial key restarts the trial and
 * keeps the dialog open.
 */
using System;
using System.Windows.Forms;

namespace QUAVEVEX.Client
{
	/// <summary>
	/// The QUAVEVEX licensing dialog: it shows the trial state, registers the product and activates
	/// it with a product key. The caller sets the public fields, calls ShowDialog, then reads
	/// bTrialExpired and bActivated.
	/// </summary>
	public class ActivationWizard_Form : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelProduct;
		private System.Windows.Forms.Label labelTrialState;
		private System.Windows.Forms.GroupBox groupBoxRegistration;
		private System.Windows.Forms.Label labelFirstName;
		private System.Windows.Forms.TextBox textBoxFirstName;
		private System.Windows.Forms.Label labelLastName;
		private System.Windows.Forms.TextBox textBoxLastName;
		private System.Windows.Forms.Label labelEmailAddress;
		private System.Windows.Forms.TextBox textBoxEmailAddress;
		private System.Windows.Forms.Label labelCompanyName;
		private System.Windows.Forms.TextBox textBoxCompanyName;
		private System.Windows.Forms.Label labelStreetAddress;
		private System.Windows.Forms.TextBox textBoxStreetAddress;
		private System.Windows.Forms.Label labelCity;
		private System.Windows.Forms.TextBox textBoxCity;
		private System.Windows.Forms.Label labelState;
		private System.Windows.Forms.ComboBox comboBoxState;
		private System.Windows.Forms.Label labelZipCode;
		private System.Windows.Forms.TextBox textBoxZipCode;
		private System.Windows.Forms.Label labelPhoneNumber;
		private System.Windows.Forms.TextBox textBoxPhoneNumber;
		private System.Windows.Forms.Label labelWorkingTitle;
		private System.Windows.Forms.TextBox textBoxWorkingTitle;
		/// <summary>
		/// Its checked state goes with the registration request as that request's last argument.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxRequestKey;
		private System.Windows.Forms.Button buttonRegister;
		private System.Windows.Forms.GroupBox groupBoxActivation;
		private System.Windows.Forms.Label labelProductKey;
		private System.Windows.Forms.TextBox textBoxProductKey;
		private System.Windows.Forms.Button buttonActivate;
		private System.Windows.Forms.Button buttonClose;

		/* ------------------------- variables set by the caller ----------------- */
		public JalleLia jallelia;
		/// <summary>
		/// Shown on the trial line only while bTrialExpired is false.
		/// </summary>
		public int nTrialRemaining;
		public bool bTrialExpired;
		/// <summary>
		/// Disables the registration group when the dialog loads, and becomes true after a
		/// successful registration.
		/// </summary>
		public bool bRegistered;
		public string strProductName;
		/// <summary>
		/// Used in the window title, the product line and every result message.
		/// </summary>
		public string strFullProductName;
		public string strProductVersion;
		/// <summary>
		/// Set only when the licence server answers Success to the product key.
		/// </summary>
		public bool bActivated;

		/* ------------------------ Constructor of Form ----------------------------- */
		public ActivationWizard_Form()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The states are listed in the order of USAStatesAbbrevEnum.
			foreach (USAStatesAbbrevEnum state in Enum.GetValues(typeof(USAStatesAbbrevEnum)))
				comboBoxState.Items.Add(state.ToString());
		}

		/* ---------------------------- Designer generated code ----------------------------------------- */
		private void InitializeComponent()
		{
			this.labelProduct = new System.Windows.Forms.Label();
			this.labelTrialState = new System.Windows.Forms.Label();
			this.groupBoxRegistration = new System.Windows.Forms.GroupBox();
			this.labelFirstName = new System.Windows.Forms.Label();
			this.textBoxFirstName = new System.Windows.Forms.TextBox();
			this.labelLastName = new System.Windows.Forms.Label();
			this.textBoxLastName = new System.Windows.Forms.TextBox();
			this.labelEmailAddress = new System.Windows.Forms.Label();
			this.textBoxEmailAddress = new System.Windows.Forms.TextBox();
			this.labelCompanyName = new System.Windows.Forms.Label();
			this.textBoxCompanyName = new System.Windows.Forms.TextBox();
			this.labelStreetAddress = new System.Windows.Forms.Label();
			this.textBoxStreetAddress = new System.Windows.Forms.TextBox();
			this.labelCity = new System.Windows.Forms.Label();
			this.textBoxCity = new System.Windows.Forms.TextBox();
			this.labelState = new System.Windows.Forms.Label();
			this.comboBoxState = new System.Windows.Forms.ComboBox();
			this.labelZipCode = new System.Windows.Forms.Label();
			this.textBoxZipCode = new System.Windows.Forms.TextBox();
			this.labelPhoneNumber = new System.Windows.Forms.Label();
			this.textBoxPhoneNumber = new System.Windows.Forms.TextBox();
			this.labelWorkingTitle = new System.Windows.Forms.Label();
			this.textBoxWorkingTitle = new System.Windows.Forms.TextBox();
			this.checkBoxRequestKey = new System.Windows.Forms.CheckBox();
			this.buttonRegister = new System.Windows.Forms.Button();
			this.groupBoxActivation = new System.Windows.Forms.GroupBox();
			this.labelProductKey = new System.Windows.Forms.Label();
			this.textBoxProductKey = new System.Windows.Forms.TextBox();
			this.buttonActivate = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.groupBoxRegistration.SuspendLayout();
			this.groupBoxActivation.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelProduct
			// 
			this.labelProduct.Location = new System.Drawing.Point(8, 8);
			this.labelProduct.Name = "labelProduct";
			this.labelProduct.Size = new System.Drawing.Size(400, 20);
			this.labelProduct.TabIndex = 0;
			this.labelProduct.Text = "";
			// 
			// labelTrialState
			// 
			this.labelTrialState.Location = new System.Drawing.Point(8, 32);
			this.labelTrialState.Name = "labelTrialState";
			this.labelTrialState.Size = new System.Drawing.Size(400, 20);
			this.labelTrialState.TabIndex = 1;
			this.labelTrialState.Text = "";
			// 
			// groupBoxRegistration
			// 
			this.groupBoxRegistration.Controls.Add(this.labelFirstName);
			this.groupBoxRegistration.Controls.Add(this.textBoxFirstName);
			this.groupBoxRegistration.Controls.Add(this.labelLastName);
			this.groupBoxRegistration.Controls.Add(this.textBoxLastName);
			this.groupBoxRegistration.Controls.Add(this.labelEmailAddress);
			this.groupBoxRegistration.Controls.Add(this.textBoxEmailAddress);
			this.groupBoxRegistration.Controls.Add(this.labelCompanyName);
			this.groupBoxRegistration.Controls.Add(this.textBoxCompanyName);
			this.groupBoxRegistration.Controls.Add(this.labelStreetAddress);
			this.groupBoxRegistration.Controls.Add(this.textBoxStreetAddress);
			this.groupBoxRegistration.Controls.Add(this.labelCity);
			this.groupBoxRegistration.Controls.Add(this.textBoxCity);
			this.groupBoxRegistration.Controls.Add(this.labelState);
			this.groupBoxRegistration.Controls.Add(this.comboBoxState);
			this.groupBoxRegistration.Controls.Add(this.labelZipCode);
			this.groupBoxRegistration.Controls.Add(this.textBoxZipCode);
			this.groupBoxRegistration.Controls.Add(this.labelPhoneNumber);
			this.groupBoxRegistration.Controls.Add(this.textBoxPhoneNumber);
			this.groupBoxRegistration.Controls.Add(this.labelWorkingTitle);
			this.groupBoxRegistration.Controls.Add(this.textBoxWorkingTitle);
			this.groupBoxRegistration.Controls.Add(this.checkBoxRequestKey);
			this.groupBoxRegistration.Controls.Add(this.buttonRegister);
			this.groupBoxRegistration.Location = new System.Drawing.Point(8, 56);
			this.groupBoxRegistration.Name = "groupBoxRegistration";
			this.groupBoxRegistration.Size = new System.Drawing.Size(400, 200);
			this.groupBoxRegistration.TabIndex = 2;
			this.groupBoxRegistration.TabStop = false;
			this.groupBoxRegistration.Text = "Registration";
			// 
			// labelFirstName
			// 
			this.labelFirstName.Location = new System.Drawing.Point(8, 24);
			this.labelFirstName.Name = "labelFirstName";
			this.labelFirstName.Size = new System.Drawing.Size(80, 20);
			this.labelFirstName.TabIndex = 0;
			this.labelFirstName.Text = "First Name";
			// 
			// textBoxFirstName
			// 
			this.textBoxFirstName.Location = new System.Drawing.Point(88, 24);
			this.textBoxFirstName.Name = "textBoxFirstName";
			this.textBoxFirstName.Size = new System.Drawing.Size(112, 20);
			this.textBoxFirstName.TabIndex = 1;
			this.textBoxFirstName.Text = "";
			// 
			// labelLastName
			// 
			this.labelLastName.Location = new System.Drawing.Point(208, 24);
			this.labelLastName.Name = "labelLastName";
			this.labelLastName.Size = new System.Drawing.Size(72, 20);
			this.labelLastName.TabIndex = 2;
			this.labelLastName.Text = "Last Name";
			// 
			// textBoxLastName
			// 
			this.textBoxLastName.Location = new System.Drawing.Point(280, 24);
			this.textBoxLastName.Name = "textBoxLastName";
			this.textBoxLastName.Size = new System.Drawing.Size(112, 20);
			this.textBoxLastName.TabIndex = 3;
			this.textBoxLastName.Text = "";
			// 
			// labelEmailAddress
			// 
			this.labelEmailAddress.Location = new System.Drawing.Point(8, 48);
			this.labelEmailAddress.Name = "labelEmailAddress";
			this.labelEmailAddress.Size = new System.Drawing.Size(80, 20);
			this.labelEmailAddress.TabIndex = 4;
			this.labelEmailAddress.Text = "E-mail";
			// 
			// textBoxEmailAddress
			// 
			this.textBoxEmailAddress.Location = new System.Drawing.Point(88, 48);
			this.textBoxEmailAddress.Name = "textBoxEmailAddress";
			this.textBoxEmailAddress.Size = new System.Drawing.Size(304, 20);
			this.textBoxEmailAddress.TabIndex = 5;
			this.textBoxEmailAddress.Text = "";
			// 
			// labelCompanyName
			// 
			this.labelCompanyName.Location = new System.Drawing.Point(8, 72);
			this.labelCompanyName.Name = "labelCompanyName";
			this.labelCompanyName.Size = new System.Drawing.Size(80, 20);
			this.labelCompanyName.TabIndex = 6;
			this.labelCompanyName.Text = "Company";
			// 
			// textBoxCompanyName
			// 
			this.textBoxCompanyName.Location = new System.Drawing.Point(88, 72);
			this.textBoxCompanyName.Name = "textBoxCompanyName";
			this.textBoxCompanyName.Size = new System.Drawing.Size(304, 20);
			this.textBoxCompanyName.TabIndex = 7;
			this.textBoxCompanyName.Text = "";
			// 
			// labelStreetAddress
			// 
			this.labelStreetAddress.Location = new System.Drawing.Point(8, 96);
			this.labelStreetAddress.Name = "labelStreetAddress";
			this.labelStreetAddress.Size = new System.Drawing.Size(80, 20);
			this.labelStreetAddress.TabIndex = 8;
			this.labelStreetAddress.Text = "Street";
			// 
			// textBoxStreetAddress
			// 
			this.textBoxStreetAddress.Location = new System.Drawing.Point(88, 96);
			this.textBoxStreetAddress.Name = "textBoxStreetAddress";
			this.textBoxStreetAddress.Size = new System.Drawing.Size(304, 20);
			this.textBoxStreetAddress.TabIndex = 9;
			this.textBoxStreetAddress.Text = "";
			// 
			// labelCity
			// 
			this.labelCity.Location = new System.Drawing.Point(8, 120);
			this.labelCity.Name = "labelCity";
			this.labelCity.Size = new System.Drawing.Size(80, 20);
			this.labelCity.TabIndex = 10;
			this.labelCity.Text = "City";
			// 
			// textBoxCity
			// 
			this.textBoxCity.Location = new System.Drawing.Point(88, 120);
			this.textBoxCity.Name = "textBoxCity";
			this.textBoxCity.Size = new System.Drawing.Size(112, 20);
			this.textBoxCity.TabIndex = 11;
			this.textBoxCity.Text = "";
			// 
			// labelState
			// 
			this.labelState.Location = new System.Drawing.Point(208, 120);
			this.labelState.Name = "labelState";
			this.labelState.Size = new System.Drawing.Size(40, 20);
			this.labelState.TabIndex = 12;
			this.labelState.Text = "State";
			// 
			// comboBoxState
			// 
			this.comboBoxState.Location = new System.Drawing.Point(248, 120);
			this.comboBoxState.Name = "comboBoxState";
			this.comboBoxState.Size = new System.Drawing.Size(56, 21);
			this.comboBoxState.TabIndex = 13;
			this.comboBoxState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// labelZipCode
			// 
			this.labelZipCode.Location = new System.Drawing.Point(312, 120);
			this.labelZipCode.Name = "labelZipCode";
			this.labelZipCode.Size = new System.Drawing.Size(32, 20);
			this.labelZipCode.TabIndex = 14;
			this.labelZipCode.Text = "Zip";
			// 
			// textBoxZipCode
			// 
			this.textBoxZipCode.Location = new System.Drawing.Point(344, 120);
			this.textBoxZipCode.Name = "textBoxZipCode";
			this.textBoxZipCode.Size = new System.Drawing.Size(48, 20);
			this.textBoxZipCode.TabIndex = 15;
			this.textBoxZipCode.Text = "";
			// 
			// labelPhoneNumber
			// 
			this.labelPhoneNumber.Location = new System.Drawing.Point(8, 144);
			this.labelPhoneNumber.Name = "labelPhoneNumber";
			this.labelPhoneNumber.Size = new System.Drawing.Size(80, 20);
			this.labelPhoneNumber.TabIndex = 16;
			this.labelPhoneNumber.Text = "Phone";
			// 
			// textBoxPhoneNumber
			// 
			this.textBoxPhoneNumber.Location = new System.Drawing.Point(88, 144);
			this.textBoxPhoneNumber.Name = "textBoxPhoneNumber";
			this.textBoxPhoneNumber.Size = new System.Drawing.Size(112, 20);
			this.textBoxPhoneNumber.TabIndex = 17;
			this.textBoxPhoneNumber.Text = "";
			// 
			// labelWorkingTitle
			// 
			this.labelWorkingTitle.Location = new System.Drawing.Point(208, 144);
			this.labelWorkingTitle.Name = "labelWorkingTitle";
			this.labelWorkingTitle.Size = new System.Drawing.Size(72, 20);
			this.labelWorkingTitle.TabIndex = 18;
			this.labelWorkingTitle.Text = "Title";
			// 
			// textBoxWorkingTitle
			// 
			this.textBoxWorkingTitle.Location = new System.Drawing.Point(280, 144);
			this.textBoxWorkingTitle.Name = "textBoxWorkingTitle";
			this.textBoxWorkingTitle.Size = new System.Drawing.Size(112, 20);
			this.textBoxWorkingTitle.TabIndex = 19;
			this.textBoxWorkingTitle.Text = "";
			// 
			// checkBoxRequestKey
			// 
			this.checkBoxRequestKey.Location = new System.Drawing.Point(8, 168);
			this.checkBoxRequestKey.Name = "checkBoxRequestKey";
			this.checkBoxRequestKey.Size = new System.Drawing.Size(240, 24);
			this.checkBoxRequestKey.TabIndex = 20;
			this.checkBoxRequestKey.Text = "Send me a product key";
			// 
			// buttonRegister
			// 
			this.buttonRegister.Location = new System.Drawing.Point(312, 168);
			this.buttonRegister.Name = "buttonRegister";
			this.buttonRegister.Size = new System.Drawing.Size(80, 24);
			this.buttonRegister.TabIndex = 21;
			this.buttonRegister.Text = "&Register";
			this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
			// 
			// groupBoxActivation
			// 
			this.groupBoxActivation.Controls.Add(this.labelProductKey);
			this.groupBoxActivation.Controls.Add(this.textBoxProductKey);
			this.groupBoxActivation.Controls.Add(this.buttonActivate);
			this.groupBoxActivation.Location = new System.Drawing.Point(8, 264);
			this.groupBoxActivation.Name = "groupBoxActivation";
			this.groupBoxActivation.Size = new System.Drawing.Size(400, 56);
			this.groupBoxActivation.TabIndex = 3;
			this.groupBoxActivation.TabStop = false;
			this.groupBoxActivation.Text = "Activation";
			// 
			// labelProductKey
			// 
			this.labelProductKey.Location = new System.Drawing.Point(8, 24);
			this.labelProductKey.Name = "labelProductKey";
			this.labelProductKey.Size = new System.Drawing.Size(80, 20);
			this.labelProductKey.TabIndex = 0;
			this.labelProductKey.Text = "Product Key";
			// 
			// textBoxProductKey
			// 
			this.textBoxProductKey.Location = new System.Drawing.Point(88, 24);
			this.textBoxProductKey.Name = "textBoxProductKey";
			this.textBoxProductKey.Size = new System.Drawing.Size(216, 20);
			this.textBoxProductKey.TabIndex = 1;
			this.textBoxProductKey.Text = "";
			// 
			// buttonActivate
			// 
			this.buttonActivate.Location = new System.Drawing.Point(312, 22);
			this.buttonActivate.Name = "buttonActivate";
			this.buttonActivate.Size = new System.Drawing.Size(80, 24);
			this.buttonActivate.TabIndex = 2;
			this.buttonActivate.Text = "&Activate";
			this.buttonActivate.Click += new System.EventHandler(this.buttonActivate_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(328, 328);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(80, 24);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "&Close";
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// ActivationWizard_Form
			// 
			this.AcceptButton = this.buttonActivate;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(416, 360);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.groupBoxActivation);
			this.Controls.Add(this.groupBoxRegistration);
			this.Controls.Add(this.labelTrialState);
			this.Controls.Add(this.labelProduct);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ActivationWizard_Form";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Activation Wizard";
			this.Load += new System.EventHandler(this.ActivationWizard_Form_Load);
			this.groupBoxRegistration.ResumeLayout(false);
			this.groupBoxActivation.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/* -------------------------- Form_Load event ---------------------- */
		private void ActivationWizard_Form_Load(object sender, System.EventArgs e)
		{
			this.Text = strFullProductName + " Activation Wizard";
			labelProduct.Text = strFullProductName + " " + strProductVersion;
			ShowTrialState();
			// A product that is already registered cannot be registered again from this dialog.
			groupBoxRegistration.Enabled = !bRegistered;

			string first_name, last_name, street_address, city, state, zip_code, email_address, phone_number, company_name, working_title;
			jallelia.GetRegistrationProfile(out first_name, out last_name, out street_address, out city, out state,
				out zip_code, out email_address, out phone_number, out company_name, out working_title);
			textBoxFirstName.Text = first_name;
			textBoxLastName.Text = last_name;
			textBoxStreetAddress.Text = street_address;
			textBoxCity.Text = city;
			// The list holds USAStatesAbbrevEnum names, so a stored state matches an item only
			// when it is spelled as one of those names.
			comboBoxState.SelectedItem = state;
			textBoxZipCode.Text = zip_code;
			textBoxEmailAddress.Text = email_address;
			textBoxPhoneNumber.Text = phone_number;
			textBoxCompanyName.Text = company_name;
			textBoxWorkingTitle.Text = working_title;
		}

		private void ShowTrialState()
		{
			// For example, a value of 5 while the trial has not expired shows "Trial: 5 day(s)
			// left.".
			labelTrialState.Text = bTrialExpired ? "The trial has expired." : "Trial: " + nTrialRemaining + " day(s) left.";
		}

		/* ----------------------------- Register Button Click Event ------------------------- */
		private void buttonRegister_Click(object sender, System.EventArgs e)
		{
			// An empty state selection is sent as "" rather than null.
			string state = comboBoxState.SelectedItem == null ? "" : comboBoxState.SelectedItem.ToString();
			// The typed fields are stored before the request, whatever its result. The request
			// joins the address into one line and trims spaces and commas only at its ends: with
			// only the state NY and zip 10001 filled in, it sends "NY 10001", while "1 Main" with
			// an empty city still sends "1 Main, , NY 10001".
			jallelia.SetRegistrationProfile(textBoxFirstName.Text.Trim(), textBoxLastName.Text.Trim(), textBoxStreetAddress.Text.Trim(),
				textBoxCity.Text.Trim(), state, textBoxZipCode.Text.Trim(), textBoxEmailAddress.Text.Trim(),
				textBoxPhoneNumber.Text.Trim(), textBoxCompanyName.Text.Trim(), textBoxWorkingTitle.Text.Trim());

			// JalleLia checks the name and the e-mail address itself.
			RegisterResultEnum result = jallelia.SecureRegisterProduct(
				textBoxFirstName.Text.Trim() + " " + textBoxLastName.Text.Trim(),
				textBoxCompanyName.Text.Trim(),
				textBoxEmailAddress.Text.Trim(),
				(textBoxStreetAddress.Text.Trim() + ", " + textBoxCity.Text.Trim() + ", " + state + " " + textBoxZipCode.Text.Trim()).Trim(' ', ','),
				textBoxPhoneNumber.Text.Trim(),
				textBoxWorkingTitle.Text.Trim(),
				"",
				checkBoxRequestKey.Checked);

			string message;
			switch (result)
			{
				case RegisterResultEnum.Success:
					message = strFullProductName + " is registered. Thank you.";
					break;
				case RegisterResultEnum.SuccessWithKeyRequest:
					message = strFullProductName + " is registered. A product key will be sent to " + textBoxEmailAddress.Text.Trim() + ".";
					break;
				case RegisterResultEnum.InvalidCustomerName:
					message = "Please enter your name.";
					break;
				case RegisterResultEnum.Invalid_Email:
					message = "Please enter a valid e-mail address.";
					break;
				case RegisterResultEnum.InvalidProduct:
					message = "The licence server does not know " + strFullProductName + " " + strProductVersion + ".";
					break;
				case RegisterResultEnum.UpdateLocalRegistryFail:
					message = "The registration could not be stored on this computer.";
					break;
				default:
					// Any other result is passed on by its enum name and matched as a string
					// there.
					message = ServerFailureMessage(result.ToString());
					break;
			}
			// Every result, success or failure, is shown to the user before any state changes.
			Utility.MessageBoxOperation(message);

			// Only the two success results mark the product registered and lock the group; after
			// any failure the fields stay editable for another try.
			if (result == RegisterResultEnum.Success || result == RegisterResultEnum.SuccessWithKeyRequest)
			{
				bRegistered = true;
				groupBoxRegistration.Enabled = false;
			}
		}

		/* ----------------------------- Activate Button Click Event ------------------------- */
		private void buttonActivate_Click(object sender, System.EventArgs e)
		{
			// Separators typed or pasted with the key are dropped, and the box shows the key in
			// groups of five.
			string product_key = Utility.ExtractProductKey(textBoxProductKey.Text).ToUpper();
			// The box is rewritten before the request is sent, so the user sees the cleaned key
			// even when activation fails.
			textBoxProductKey.Text = Utility.FormattedProductKey(product_key);

			ActivateResultEnum result = jallelia.SecureActivateProduct(product_key);
			string message;
			switch (result)
			{
				case ActivateResultEnum.Success:
					message = strFullProductName + " is activated. Thank you.";
					break;
				case ActivateResultEnum.Success_TrialKey:
					message = "The trial of " + strFullProductName + " starts over today.";
					break;
				case ActivateResultEnum.InvalidKey:
					message = "The product key is not valid.";
					break;
				case ActivateResultEnum.TooManyActivations:
					message = "The product key has been activated on too many computers.";
					break;
				case ActivateResultEnum.UpdateLocalRegistryFail:
					message = "The activation could not be stored on this computer.";
					break;
				default:
					message = ServerFailureMessage(result.ToString());
					break;
			}
			Utility.MessageBoxOperation(message);

			// Setting DialogResult closes the modal dialog, so only a full activation ends it with
			// OK. The Close button ends it with Cancel.
			if (result == ActivateResultEnum.Success)
			{
				bActivated = true;
				DialogResult = DialogResult.OK;
			}
			else if (result == ActivateResultEnum.Success_TrialKey)
			{
				// A trial key starts the trial over from today.
				jallelia.ResetTrialStartDate();
				// Clearing the flag makes the redrawn label show the day count instead of the
				// expiry line, while bActivated stays false and the dialog stays open.
				bTrialExpired = false;
				ShowTrialState();
			}
		}

		/// <summary>
		/// The message for the results that are failures of the licence server or of its answer.
		/// </summary>
		private string ServerFailureMessage(string result)
		{
			// Each case must match the member name exactly as ToString gives it, spelling
			// included; any name not listed here gets the last, general message.
			switch (result)
			{
				case "SeverAccessFail":
					return "The licence server can't be reached. Please check the connection and try again.";
				case "ServerNoResponse":
					return "The licence server did not answer. Please try again later.";
				case "DatabaseAccessFail":
					return "The licence server could not complete the request. Please try again later.";
				case "SignatureVerifyFail":
					return "The licence server's answer does not match this computer.";
				default:
					return "The licence server's answer was not understood.";
			}
		}
	}
}
