/*
 * Options dialog that collects whether alerts are on, a trigger delay in seconds, a forwarding
 * action (a text message to a carrier and 10-digit number, or an email) and whether to dismiss the
 * reminder afterwards. Callers read and write these through the public properties, which convert
 * between control state and plain values such as digit-only phone numbers. Load and the activation
 * checkbox keep the three option groups enabled only while alerts are on, and OK validates the
 * inputs only in that case. Checking an action radio other than text message or email opens the
 * more-info link and reverts to the last supported choice. The Activate button runs the licensing
 * client and the activation wizard.
 */
using System; 
using Microsoft.Win32; 
using Extensibility; 
using Microsoft.Office.Interop.Outlook; 
using System.Reflection; 
using System.Windows.Forms; 
using System.Drawing;
using QUAVEVEX.Client;


namespace KAlert 
{
    /// <summary>
    /// Maps face names to numeric identifiers; C# ignores leading zeros such as those in 01087, so
    /// these values are plain decimal, not octal.
    /// </summary>
    public enum FACE_ID {
        Tick = 01087, Cross = 01088, Question = 01089, Flag = 01090, 
        Exclaimation = 01074, Smiley = 59, 
        ClockFace = 126, UnhappyFace = 276, None = 0,
        Play = 156, Pause = 189,
        Binocular = 46, Back = 128, Forward = 129, Return = 37, Up = 38,
        Right = 39, Down = 40, Left = 41, Disabled = 4356,
        Lightning = 346, BulbOff = 342, BulbOn = 343, BulbRed = 352,
        Heart = 481, Diamond = 482, Spade = 483, Club = 484,
        Information = 487, Key = 505, Lock = 225,
        PhoneSet = 568, PhoneQuestion = 815,
        Bell = 273, RingBell = 608, PushPin = 279, HammerNail = 611,
        Omega = 308, Cube = 339,
        Camera = 280, CamCorder = 281, Calculator = 283, DotLine = 617,
        HandShake = 609, Globe = 610, AroundGlobe = 688,
        OnePerson = 607, TwoPeople = 2131, TwoPeopleGlobe = 2126,
        Conference = 3200, Help = 984, Home = 1016, Screen = 69,
        OffHook = 3737, Stop = 330,
        LetterA = 80, LetterI = 88, LetterP = 95, LetterK = 90,
        Park = 7974, Picture = 508, Cassette = 181,
        ThreeGears = 2144, ColorfulCircle = 1763, GlobeToy = 1741,
        StarGlass = 1820, RunningPerson = 2151, Balance = 2152,
        DiningTable = 2153, HouseWindow = 2154,
        OneFullPaper=175, TwoPaper = 19, ThreePaper = 461
    }

    /// <summary>
    /// The ForwardingActionOption getter only ever yields TextMessage, EMail or InValid, and
    /// InValid means neither of those two radios is checked.
    /// </summary>
    public enum KAlertActionEnum { TextMessage = 0, EMail = 1, PhoneCall = 2, InValid = -1 }


    /// <summary>
    /// Values set through the properties before the dialog loads decide which groups start enabled,
    /// which action starts selected and whether the Activate button shows.
    /// </summary>
    public class ReminderOptionsForm : System.Windows.Forms.Form
    {
		private System.Windows.Forms.GroupBox groupBoxTriggerCondition;
		private System.Windows.Forms.Label labelForwardingCondition;
		/// <summary>
		/// Holds the raw delay text; buttonOK_Click requires it to be digits only, to fit in an int
		/// and to be at least 10.
		/// </summary>
		private System.Windows.Forms.TextBox textBoxForwardingTriggerDelaySeconds;
		private System.Windows.Forms.Label labelDelaySecond;
		private System.Windows.Forms.GroupBox groupBoxForwardingAction;
		private System.Windows.Forms.RadioButton radioButtonTextMessage;
		private System.Windows.Forms.ComboBox comboBoxMobileService;
		private System.Windows.Forms.TextBox textBoxMobileNumber;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.RadioButton radioButtonPhoneCall;
		private System.Windows.Forms.RadioButton radioButtonEmail;
		private System.Windows.Forms.TextBox textBoxEmailAddress;
		private System.Windows.Forms.CheckBox checkBoxActivateKAlert;
		private System.Windows.Forms.GroupBox groupBoxAfterActionOptions;
		private System.Windows.Forms.CheckBox checkBoxDismissReminder;
		private System.Windows.Forms.LinkLabel linkLabelMoreInfo;
		private System.Windows.Forms.ToolTip toolTipOptions;
		private System.Windows.Forms.RadioButton radioButtonIVR;
		private System.Windows.Forms.RadioButton radioButtonText2VoicePlus;
		private System.Windows.Forms.RadioButton radioButtonSensors;
		private System.Windows.Forms.Button buttonActivate;
		/// <summary>
		/// Owns the tooltip component, so Dispose releases the tooltip along with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Wizard's Activation Module

		/*=============================================================================================*/
		/* Module for simplied activation inside KAlert. Avoiding message popup if product not activated. */
		/*=============================================================================================*/

		#region load, open wizard, form constructor etc.

		/* ------------------------ Constructor of Form ----------------------------- */
		public ReminderOptionsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// add supported mobile carrier for KAlert
			//
			foreach ( Soldevio.MobileCarrierEnum em in Enum.GetValues(typeof(Soldevio.MobileCarrierEnum))) 
				comboBoxMobileService.Items.Add(em.ToString());
			// Select the first one in the list.
			if ( comboBoxMobileService.Items.Count>0 ) comboBoxMobileService.SelectedIndex = 0;
		}
 
		/* ------------------------ Clean up any resources being used ----------------------------- */
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/* ---------------------------- Designer generated code ----------------------------------------- */
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxTriggerCondition = new System.Windows.Forms.GroupBox();
			this.labelDelaySecond = new System.Windows.Forms.Label();
			this.textBoxForwardingTriggerDelaySeconds = new System.Windows.Forms.TextBox();
			this.labelForwardingCondition = new System.Windows.Forms.Label();
			this.groupBoxForwardingAction = new System.Windows.Forms.GroupBox();
			this.radioButtonSensors = new System.Windows.Forms.RadioButton();
			this.radioButtonIVR = new System.Windows.Forms.RadioButton();
			this.radioButtonText2VoicePlus = new System.Windows.Forms.RadioButton();
			this.linkLabelMoreInfo = new System.Windows.Forms.LinkLabel();
			this.textBoxEmailAddress = new System.Windows.Forms.TextBox();
			this.radioButtonEmail = new System.Windows.Forms.RadioButton();
			this.radioButtonPhoneCall = new System.Windows.Forms.RadioButton();
			this.textBoxMobileNumber = new System.Windows.Forms.TextBox();
			this.comboBoxMobileService = new System.Windows.Forms.ComboBox();
			this.radioButtonTextMessage = new System.Windows.Forms.RadioButton();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.checkBoxActivateKAlert = new System.Windows.Forms.CheckBox();
			this.groupBoxAfterActionOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxDismissReminder = new System.Windows.Forms.CheckBox();
			this.toolTipOptions = new System.Windows.Forms.ToolTip(this.components);
			this.buttonActivate = new System.Windows.Forms.Button();
			this.groupBoxTriggerCondition.SuspendLayout();
			this.groupBoxForwardingAction.SuspendLayout();
			this.groupBoxAfterActionOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxTriggerCondition
			// 
			this.groupBoxTriggerCondition.Controls.Add(this.labelDelaySecond);
			this.groupBoxTriggerCondition.Controls.Add(this.textBoxForwardingTriggerDelaySeconds);
			this.groupBoxTriggerCondition.Controls.Add(this.labelForwardingCondition);
			this.groupBoxTriggerCondition.Location = new System.Drawing.Point(8, 40);
			this.groupBoxTriggerCondition.Name = "groupBoxTriggerCondition";
			this.groupBoxTriggerCondition.Size = new System.Drawing.Size(392, 56);
			this.groupBoxTriggerCondition.TabIndex = 1;
			this.groupBoxTriggerCondition.TabStop = false;
			this.groupBoxTriggerCondition.Text = "Trigger Condition";
			// 
			// labelDelaySecond
			// 
			this.labelDelaySecond.Location = new System.Drawing.Point(328, 24);
			this.labelDelaySecond.Name = "labelDelaySecond";
			this.labelDelaySecond.Size = new System.Drawing.Size(48, 16);
			this.labelDelaySecond.TabIndex = 2;
			this.labelDelaySecond.Text = "Seconds";
			// 
			// textBoxForwardingTriggerDelaySeconds
			// 
			this.textBoxForwardingTriggerDelaySeconds.Location = new System.Drawing.Point(256, 24);
			this.textBoxForwardingTriggerDelaySeconds.Name = "textBoxForwardingTriggerDelaySeconds";
			this.textBoxForwardingTriggerDelaySeconds.Size = new System.Drawing.Size(56, 20);
			this.textBoxForwardingTriggerDelaySeconds.TabIndex = 1;
			this.textBoxForwardingTriggerDelaySeconds.Text = "";
			this.textBoxForwardingTriggerDelaySeconds.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// labelForwardingCondition
			// 
			this.labelForwardingCondition.Location = new System.Drawing.Point(8, 24);
			this.labelForwardingCondition.Name = "labelForwardingCondition";
			this.labelForwardingCondition.Size = new System.Drawing.Size(248, 24);
			this.labelForwardingCondition.TabIndex = 0;
			this.labelForwardingCondition.Text = "K\'Alert issued for Reminder(s) not dissmissed in ";
			// 
			// groupBoxForwardingAction
			// 
			this.groupBoxForwardingAction.Controls.Add(this.radioButtonSensors);
			this.groupBoxForwardingAction.Controls.Add(this.radioButtonIVR);
			this.groupBoxForwardingAction.Controls.Add(this.radioButtonText2VoicePlus);
			this.groupBoxForwardingAction.Controls.Add(this.linkLabelMoreInfo);
			this.groupBoxForwardingAction.Controls.Add(this.textBoxEmailAddress);
			this.groupBoxForwardingAction.Controls.Add(this.radioButtonEmail);
			this.groupBoxForwardingAction.Controls.Add(this.radioButtonPhoneCall);
			this.groupBoxForwardingAction.Controls.Add(this.textBoxMobileNumber);
			this.groupBoxForwardingAction.Controls.Add(this.comboBoxMobileService);
			this.groupBoxForwardingAction.Controls.Add(this.radioButtonTextMessage);
			this.groupBoxForwardingAction.Location = new System.Drawing.Point(8, 104);
			this.groupBoxForwardingAction.Name = "groupBoxForwardingAction";
			this.groupBoxForwardingAction.Size = new System.Drawing.Size(392, 176);
			this.groupBoxForwardingAction.TabIndex = 2;
			this.groupBoxForwardingAction.TabStop = false;
			this.groupBoxForwardingAction.Text = "Forwarding Action";
			// 
			// radioButtonSensors
			// 
			this.radioButtonSensors.Location = new System.Drawing.Point(16, 144);
			this.radioButtonSensors.Name = "radioButtonSensors";
			this.radioButtonSensors.Size = new System.Drawing.Size(200, 24);
			this.radioButtonSensors.TabIndex = 13;
			this.radioButtonSensors.Text = "Sensors";
			// 
			// radioButtonIVR
			// 
			this.radioButtonIVR.Location = new System.Drawing.Point(16, 120);
			this.radioButtonIVR.Name = "radioButtonIVR";
			this.radioButtonIVR.Size = new System.Drawing.Size(200, 24);
			this.radioButtonIVR.TabIndex = 12;
			this.radioButtonIVR.Text = "Interactive Voice Response (IVR)";
			this.radioButtonIVR.CheckedChanged += new System.EventHandler(this.radioButtonForwardingAction_CheckedChanged);
			// 
			// radioButtonText2VoicePlus
			// 
			this.radioButtonText2VoicePlus.Location = new System.Drawing.Point(16, 96);
			this.radioButtonText2VoicePlus.Name = "radioButtonText2VoicePlus";
			this.radioButtonText2VoicePlus.Size = new System.Drawing.Size(144, 24);
			this.radioButtonText2VoicePlus.TabIndex = 7;
			this.radioButtonText2VoicePlus.Text = "Text2Voice +";
			this.radioButtonText2VoicePlus.CheckedChanged += new System.EventHandler(this.radioButtonForwardingAction_CheckedChanged);
			// 
			// linkLabelMoreInfo
			// 
			this.linkLabelMoreInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkLabelMoreInfo.Location = new System.Drawing.Point(240, 144);
			this.linkLabelMoreInfo.Name = "linkLabelMoreInfo";
			this.linkLabelMoreInfo.Size = new System.Drawing.Size(136, 24);
			this.linkLabelMoreInfo.TabIndex = 10;
			this.linkLabelMoreInfo.TabStop = true;
			this.linkLabelMoreInfo.Text = "More Information";
			this.linkLabelMoreInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMoreInfo_LinkClicked);
			// 
			// textBoxEmailAddress
			// 
			this.textBoxEmailAddress.Location = new System.Drawing.Point(160, 48);
			this.textBoxEmailAddress.Name = "textBoxEmailAddress";
			this.textBoxEmailAddress.Size = new System.Drawing.Size(144, 20);
			this.textBoxEmailAddress.TabIndex = 4;
			this.textBoxEmailAddress.Text = "";
			// 
			// radioButtonEmail
			// 
			this.radioButtonEmail.Location = new System.Drawing.Point(16, 48);
			this.radioButtonEmail.Name = "radioButtonEmail";
			this.radioButtonEmail.Size = new System.Drawing.Size(144, 24);
			this.radioButtonEmail.TabIndex = 3;
			this.radioButtonEmail.Text = "Send Email";
			this.radioButtonEmail.CheckedChanged += new System.EventHandler(this.radioButtonForwardingAction_CheckedChanged);
			// 
			// radioButtonPhoneCall
			// 
			this.radioButtonPhoneCall.Location = new System.Drawing.Point(16, 72);
			this.radioButtonPhoneCall.Name = "radioButtonPhoneCall";
			this.radioButtonPhoneCall.Size = new System.Drawing.Size(144, 24);
			this.radioButtonPhoneCall.TabIndex = 5;
			this.radioButtonPhoneCall.Text = "Text2Voice";
			this.radioButtonPhoneCall.CheckedChanged += new System.EventHandler(this.radioButtonForwardingAction_CheckedChanged);
			// 
			// textBoxMobileNumber
			// 
			this.textBoxMobileNumber.Location = new System.Drawing.Point(264, 25);
			this.textBoxMobileNumber.Name = "textBoxMobileNumber";
			this.textBoxMobileNumber.Size = new System.Drawing.Size(112, 20);
			this.textBoxMobileNumber.TabIndex = 2;
			this.textBoxMobileNumber.Text = "";
			this.textBoxMobileNumber.TextChanged += new System.EventHandler(this.textBoxMobileNumber_TextChanged);
			// 
			// comboBoxMobileService
			// 
			this.comboBoxMobileService.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMobileService.Location = new System.Drawing.Point(160, 24);
			this.comboBoxMobileService.Name = "comboBoxMobileService";
			this.comboBoxMobileService.Size = new System.Drawing.Size(96, 21);
			this.comboBoxMobileService.TabIndex = 1;
			// 
			// radioButtonTextMessage
			// 
			this.radioButtonTextMessage.Location = new System.Drawing.Point(16, 24);
			this.radioButtonTextMessage.Name = "radioButtonTextMessage";
			this.radioButtonTextMessage.Size = new System.Drawing.Size(144, 24);
			this.radioButtonTextMessage.TabIndex = 0;
			this.radioButtonTextMessage.Text = "Send Text Message";
			this.radioButtonTextMessage.CheckedChanged += new System.EventHandler(this.radioButtonForwardingAction_CheckedChanged);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonCancel.Location = new System.Drawing.Point(328, 8);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "&Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonOK.Location = new System.Drawing.Point(248, 8);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "&OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// checkBoxActivateKAlert
			// 
			this.checkBoxActivateKAlert.Location = new System.Drawing.Point(8, 8);
			this.checkBoxActivateKAlert.Name = "checkBoxActivateKAlert";
			this.checkBoxActivateKAlert.Size = new System.Drawing.Size(128, 24);
			this.checkBoxActivateKAlert.TabIndex = 0;
			this.checkBoxActivateKAlert.Text = "Activate K\'Alert";
			this.checkBoxActivateKAlert.CheckedChanged += new System.EventHandler(this.checkBoxActivateKAlert_CheckedChanged);
			// 
			// groupBoxAfterActionOptions
			// 
			this.groupBoxAfterActionOptions.Controls.Add(this.checkBoxDismissReminder);
			this.groupBoxAfterActionOptions.Location = new System.Drawing.Point(8, 288);
			this.groupBoxAfterActionOptions.Name = "groupBoxAfterActionOptions";
			this.groupBoxAfterActionOptions.Size = new System.Drawing.Size(392, 56);
			this.groupBoxAfterActionOptions.TabIndex = 3;
			this.groupBoxAfterActionOptions.TabStop = false;
			this.groupBoxAfterActionOptions.Text = "After K\'Alert Triggered";
			// 
			// checkBoxDismissReminder
			// 
			this.checkBoxDismissReminder.Location = new System.Drawing.Point(16, 24);
			this.checkBoxDismissReminder.Name = "checkBoxDismissReminder";
			this.checkBoxDismissReminder.Size = new System.Drawing.Size(144, 24);
			this.checkBoxDismissReminder.TabIndex = 0;
			this.checkBoxDismissReminder.Text = "Dismiss the Reminder";
			// 
			// buttonActivate
			// 
			this.buttonActivate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonActivate.Location = new System.Drawing.Point(168, 8);
			this.buttonActivate.Name = "buttonActivate";
			this.buttonActivate.Size = new System.Drawing.Size(72, 24);
			this.buttonActivate.TabIndex = 4;
			this.buttonActivate.Text = "&Activate ...";
			this.buttonActivate.Click += new System.EventHandler(this.buttonActivate_Click);
			// 
			// ReminderOptionsForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(410, 351);
			this.Controls.Add(this.buttonActivate);
			this.Controls.Add(this.groupBoxAfterActionOptions);
			this.Controls.Add(this.checkBoxActivateKAlert);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxForwardingAction);
			this.Controls.Add(this.groupBoxTriggerCondition);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReminderOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Setting K\'Alert Options";
			this.Load += new System.EventHandler(this.ReminderOptionsForm_Load);
			this.groupBoxTriggerCondition.ResumeLayout(false);
			this.groupBoxForwardingAction.ResumeLayout(false);
			this.groupBoxAfterActionOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/* ------------------------- other variables, properties, events related to designer ---------------- */
		public bool bKAlertActivated
		{
			get
			{
				return checkBoxActivateKAlert.Checked;
			}
			set
			{
				checkBoxActivateKAlert.Checked = value;
			}
		}
		public string TriggerDelaySeconds
		{
			get
			{
				// The value is trimmed so that surrounding spaces do not fail the digit check on
				// OK.
				return textBoxForwardingTriggerDelaySeconds.Text.Trim();
			}
			set
			{
				textBoxForwardingTriggerDelaySeconds.Text = value;
			}
		}
		public KAlertActionEnum ForwardingActionOption
		{
			get
			{
				// Text message is tested first; when neither supported radio is checked, for
				// example after IVR was picked, the getter returns InValid.
				if ( radioButtonTextMessage.Checked ) 
					return KAlertActionEnum.TextMessage;
				if ( radioButtonEmail.Checked )
					return KAlertActionEnum.EMail;
                return KAlertActionEnum.InValid;
			}
			set
			{
				// Checking a radio raises radioButtonForwardingAction_CheckedChanged, which
				// updates which inputs are enabled.
				switch ( value )
				{
					case KAlertActionEnum.TextMessage: 
						radioButtonTextMessage.Checked = true;  break;
					case KAlertActionEnum.EMail:
						radioButtonEmail.Checked = true; break;
					default:
						// Any other value, including PhoneCall and InValid, leaves the radios
						// unchanged and only shows an assertion message.
						Soldevio.Utility.MessageBoxAssertion("Unrecognized option for K\'Alert Action : " + value);
                        break;
                }

                lastActionOption = value;
			}
		}
		public string MobileServiceCarrier   
		{
			get
			{
				// Reads the entry at SelectedIndex; the constructor selects index 0 whenever the
				// carrier list is non-empty.
				return comboBoxMobileService.Items[comboBoxMobileService.SelectedIndex].ToString();
			}
			set
			{
				comboBoxMobileService.SelectedItem = value;
			}
		}
		public string MobilePhoneNumber
		{
			get
			{
				// The getter returns only the extracted digits, so the length check on OK counts
				// those; the setter stores the display form.
				return Soldevio.Utility.ExtractAllDigits(textBoxMobileNumber.Text);
			}
			set
			{
				textBoxMobileNumber.Text = Soldevio.Utility.FormattedPhoneNumber(value);
			}
		}
		public string EmailAddress
		{
			get
			{
				return textBoxEmailAddress.Text.Trim();
			}
			set
			{
				textBoxEmailAddress.Text = value;
			}
		}
		public bool IsReminderDismissedAfterwards
		{
			get
			{
				return checkBoxDismissReminder.Checked;
			}
			set
			{
				checkBoxDismissReminder.Checked = value;
			}
		}

		/* ------------------------- variables for this module ----------------- */
		private string moreinfo_url="";
		/// <summary>
		/// Defaults to true, which hides the Activate button at Load; a caller must set it to false
		/// before showing the dialog to offer activation.
		/// </summary>
		public bool	   bSoftwareActivated = true;
		/// <summary>
		/// Holds the last supported action chosen, which is restored when the user checks a radio
		/// that the getter maps to InValid.
		/// </summary>
		private KAlertActionEnum lastActionOption = KAlertActionEnum.InValid;

		/* ---------------------------- Events for this module --------------------------------------- */
		public string MoreInfo_LinkURL
		{
			set
			{
				moreinfo_url = value;
			}
		}

		#endregion

		/* ------------ Form Events -------------- */

		#region Form Events, UI codes, etc

		/* -------------------------- Form_Load event ---------------------- */
		private void ReminderOptionsForm_Load(object sender, System.EventArgs e)
		{
			// Mirrors checkBoxActivateKAlert_CheckedChanged so the initial state matches the
			// checkbox even if the user never toggles it.
			groupBoxForwardingAction.Enabled = bKAlertActivated;
			groupBoxTriggerCondition.Enabled = bKAlertActivated;
			groupBoxAfterActionOptions.Enabled = bKAlertActivated;
			// When no supported radio is checked, text message becomes the default; setting it
			// also raises the radio handler, which enables the matching inputs.
			if ( ForwardingActionOption == KAlertActionEnum.InValid ) 
				ForwardingActionOption = KAlertActionEnum.TextMessage;

			toolTipOptions.SetToolTip(checkBoxActivateKAlert, "The functionality of K\'Alert is activated \nonce this checkbox is checked.");
			toolTipOptions.SetToolTip(groupBoxTriggerCondition, "This part describes in what condition the K\'Alert will be triggered.");
			toolTipOptions.SetToolTip(labelForwardingCondition, "When the reminder hasn\'t been dismissed in a certain"
				+"in period of time.\nK\'Alert is triggered to forward the message.");
			toolTipOptions.SetToolTip(groupBoxForwardingAction, "This part describes how K\'Alert is sent.\n"
                + "Only Text Message and EMail are currently available.\n"
                + "To learn more about this option, Click \"More Info\"");
			toolTipOptions.SetToolTip( radioButtonTextMessage, "K\'Alert is provided as a Text Message to your Cell Phone.\n"
				+ "If your mobile service carrier is not in the list, you can use the \nE-Mail option with your Mobile Phone's text-messaging Email address.");
			toolTipOptions.SetToolTip( radioButtonEmail, "K\'Alert is provided as an Email sent to your email address.");
			toolTipOptions.SetToolTip( radioButtonPhoneCall, "K\'Alert is provided as a phone call.");
			toolTipOptions.SetToolTip( radioButtonText2VoicePlus, "K\'Alert is provided as a phone call with rich options.");
			toolTipOptions.SetToolTip( radioButtonIVR, "K\'Alert is provided as a phone call with interactive features.");
			toolTipOptions.SetToolTip( radioButtonSensors, "K\'Alert is associated with Ixlarex Sensor components.");
			toolTipOptions.SetToolTip( groupBoxAfterActionOptions, "This part describes what to do after K\'Alert has been triggered.");
			toolTipOptions.SetToolTip(checkBoxDismissReminder, "Dismiss the reminder after K\'Alert has been sent, \nif this checkbox is checked.");

            // The button shows only when bSoftwareActivated was cleared before Load.
            buttonActivate.Visible = !bSoftwareActivated;

		}

		/* ------------------------------- Forwarding Action Selected Changed Event ------------------------- */
		private void radioButtonForwardingAction_CheckedChanged(object sender, System.EventArgs e)
		{
			// Runs on every checked change, for both the radio being cleared and the one being
			// set, so the state comes from the getter rather than from sender.
			KAlertActionEnum eAction = ForwardingActionOption;
			comboBoxMobileService.Enabled = ( eAction == KAlertActionEnum.TextMessage );
			textBoxMobileNumber.Enabled = ( eAction == KAlertActionEnum.TextMessage );
			textBoxEmailAddress.Enabled = ( eAction == KAlertActionEnum.EMail );
			// For example, with text message last chosen, checking IVR opens the more-info link
			// and re-checks text message, which raises this handler again with a supported action.
			if ( eAction == KAlertActionEnum.InValid ) 
			{
				System.Diagnostics.Process.Start( moreinfo_url );
				ForwardingActionOption=lastActionOption;
			} 
            else 
                lastActionOption = eAction;
		}

		/* ----------------------------- OK Button Click Event, form validation check ------------------------- */
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
            // Validation runs only while alerts are on; otherwise any input is accepted and the
            // dialog closes with OK.
            if (bKAlertActivated == true)
            {
                // The delay must be digits only and fit in an int.
                int nDelaySeconds;
                // The digits-only check rules out signs and spaces, and TryParse rejects digit
                // strings too long for an int, such as 99999999999.
                if (TriggerDelaySeconds == "" || !Soldevio.Utility.IsAllDigit(TriggerDelaySeconds) || !int.TryParse(TriggerDelaySeconds, out nDelaySeconds))
                {
                    Soldevio.Utility.MessageBoxSimple("Invalid Trigger Condition (delay time in seconds)!");
                    return;
                }
                // For example, 9 is rejected here and 10 passes.
                if (nDelaySeconds < 10)
                {
                    Soldevio.Utility.MessageBoxSimple("Trigger delay time must be no less than 10 seconds!");
                    return;
                }
                // Only the two supported actions get further checks; any other action value passes
                // straight through.
                switch (ForwardingActionOption)
                {
                    case KAlertActionEnum.TextMessage:
                        // Requires exactly 10 digits from MobilePhoneNumber, so 9 or 11 digits
                        // fail.
                        if (MobilePhoneNumber.Length != 10)
                        {
                            Soldevio.Utility.MessageBoxSimple("Please Enter a valid 10-digit Mobile Phone Number!");
                            return;
                        }
                        break;
                    case KAlertActionEnum.EMail:
                        if (EmailAddress == "" || !Soldevio.Utility.IsValidEmailAddress(EmailAddress))
                        {
                            Soldevio.Utility.MessageBoxSimple("Please Enter a valid Email Address!");
                            return;
                        }
                        break;
                }
                // Setting DialogResult closes the modal dialog; buttonOK has no DialogResult set
                // in the designer, so each failed check above keeps the dialog open.
                DialogResult = DialogResult.OK;
            }
            else
                DialogResult = DialogResult.OK;
        }

		/* ---------------------------- Activate KAlert Function Checkbox Event ---------------------------- */
		private void checkBoxActivateKAlert_CheckedChanged(object sender, System.EventArgs e)
		{
			groupBoxForwardingAction.Enabled = bKAlertActivated;
			groupBoxTriggerCondition.Enabled = bKAlertActivated;
			groupBoxAfterActionOptions.Enabled = bKAlertActivated;
		}

		/// <summary>
		/// Fires on every keystroke; once the box holds exactly ten digits, they go through the
		/// MobilePhoneNumber setter to be reformatted for display.
		/// </summary>
		private void textBoxMobileNumber_TextChanged(object sender, System.EventArgs e)
		{
			if ( textBoxMobileNumber.Text.Length == 10 && Soldevio.Utility.IsAllDigit(textBoxMobileNumber.Text))
				MobilePhoneNumber = textBoxMobileNumber.Text;
		}

		private void linkLabelMoreInfo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(moreinfo_url);
        }

        /// <summary>
        /// Does nothing when the client reports the product as already activated; if creating the
        /// client fails, the message is shown and the method returns before any wizard appears.
        /// </summary>
        private void buttonActivate_Click(object sender, System.EventArgs e)
        {
            string strProductName = "K\'Alert", strShortTag = "KAlert";
            string strProductVersion = "1.1", strPortalName = "123itp", strPortalURL = "www.portal.example";
            // The TCP port used for the QUAVEVEX portal gateway.
            int nPortalGatewayPort = 12200;     // tcp port used for QUAVEVEX portal gateway
            int nTrialDays = 30;                // set trial period days

            /* --------- create a QUAVEVEX Instance -------- */
            QUAVEVEX.Client.JalleLia client = null;
            try
            {
                client = new QUAVEVEX.Client.JalleLia(strShortTag, strProductVersion, strPortalName, strPortalURL, nPortalGatewayPort);
            }
            catch (System.Exception ex)
            {
                Soldevio.Utility.MessageBoxException("Exception in Creating QUAVEVEX Client : " + ex.Message);
                return;
            }

            /* --------- check product activation or not, if product has been activated, we abort the process. if product hasn't been activated
             * --------- then show activation wizard */
            if (client.IsProductActivated() == false)
            {
                DateTime dtTrialStarted = client.GetTrialStartDate();
                // For example, a trial started 12 days ago is not over and leaves 30 - 12 = 18
                // days, while one started 45 days ago is over and leaves -15.
                bool bTrialIsOver = dtTrialStarted.AddDays(nTrialDays) < System.DateTime.Now;
                int nTrialRemaining = nTrialDays - System.DateTime.Now.Subtract(dtTrialStarted).Days; // days remaining
                // The wizard receives the client and the trial state as fields, then ShowDialog
                // blocks until it closes.
                ActivationWizard_Form wizForm = new ActivationWizard_Form();
                wizForm.jallelia = client;
                wizForm.nTrialRemaining = nTrialRemaining;
                wizForm.bTrialExpired = bTrialIsOver;
                wizForm.bRegistered = client.IsProductRegistered();
                wizForm.strProductName = strShortTag;
                wizForm.strFullProductName = strProductName;
                wizForm.strProductVersion = strProductVersion;
                wizForm.ShowDialog();
                // The button is hidden only when the wizard reports success, and the wizard is
                // then disposed.
                if (wizForm.bActivated)
                    buttonActivate.Visible = false;
                wizForm.Dispose();
            }
        }

		#endregion

		#endregion

	}
}

namespace Soldevio
{
    /// <summary>
    /// Values run consecutively from AL = 0, so GA is 9 and WY is 49, for fifty entries in all.
    /// </summary>
    public enum USAStatesAbbrevEnum
    {
        AL = 0, AK, AZ, AR, CA, CO, CT, DE, FL, GA, 
        HI, ID, IL, IN, IA, KS, KY, LA, ME, MD, 
        MA, MI, MN, MS, MO, MT, NE, NV, NH, NJ, 
        NM, NY, NC, ND, OH, OK, OR, PA, RI, SC, 
        SD, TN, TX, UT, VT, VA, WA, WV, WI, WY
    }
}
