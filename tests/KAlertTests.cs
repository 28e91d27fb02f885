using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OutlookStandIn;
using QUAVEVEX.Client;
using Xunit;

/// <summary>
/// K'Alert as the stand-in Outlook loads it. The tests begin behind the licence check, on the
/// trial's first day after its reminder was shown, which the check lets through without the
/// wizard.
/// </summary>
public class KAlertTests : IDisposable
{
	const string strSettings = "Software\\Ixlarex\\Konvert\\ReminderForwarding";
	RegistrySnapshot trial = new RegistrySnapshot("Software\\Microsoft\\Internet Explorer\\QUAVEVEX\\trelAK");
	RegistrySnapshot settings = new RegistrySnapshot(strSettings);
	TextWriter console = Console.Out;
	StringWriter output = new StringWriter();
	OutlookHost host;

	public KAlertTests()
	{
		JalleLia jallelia = new JalleLia("KAlert", "1.1", "LICENSE_VENDOR_ID", "www.ixlarex.org", 12200);
		jallelia.GetTrialStartDate();
		jallelia.SetLastReminderDate(DateTime.Now);
		// The redirect comes after the licence calls, so anything they print is not captured;
		// every later console write lands in output.
		Console.SetOut(output);
	}

	public void Dispose()
	{
		// The host quits before the registry is restored, while the settings it was started with
		// are still in place.
		Quit();
		Console.SetOut(console);
		settings.Dispose();
		trial.Dispose();
	}

	/// <summary>
	/// Stores the settings (name, value, ...) and starts Outlook with the add-in.
	/// </summary>
	void Start(params string[] values)
	{
		Quit();
		// Clearing the whole key stops values from an earlier Start in the same test from leaking
		// into this one; false lets the call pass when the key is absent.
		Registry.LocalMachine.DeleteSubKeyTree(strSettings, false);
		// Values come as name, value pairs and are all stored as strings, e.g.
		// ("nKAlertActionOption", "1") stores the string "1".
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(strSettings))
			for (int i = 0; i < values.Length; i += 2)
				key.SetValue(values[i], values[i + 1]);
		// The host is started only after the key holds the new settings.
		host = new OutlookHost();
		host.Start("KAlert.Connect");
	}

	void Quit()
	{
		// Quit accepts a null host, so both Dispose and the first Start can call it.
		if (host != null)
			host.Quit();
		host = null;
	}

	/// <summary>
	/// Runs the commands and returns what Outlook printed for them.
	/// </summary>
	string Run(params string[] commands)
	{
		// Clearing first makes the result hold only what these commands printed, and lets
		// Forwarded look for the mail marker in new output alone.
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
			host.Execute(command);
		return output.ToString();
	}

	/// <summary>
	/// Fires the reminders and returns the mail that the add-in sends once their delay is over.
	/// </summary>
	string Forwarded(params string[] commands)
	{
		Run(commands);
		// Polls every 100 ms for up to 150 tries, about 15 seconds, then waits half a second more
		// so that lines printed after the mail, such as dismissals, are caught. A mail that never
		// comes does not fail here; the returned text just lacks it.
		for (int i = 0; i < 150 && !output.ToString().Contains("--- Mail sent ---"); i++)
			System.Threading.Thread.Sleep(100);
		System.Threading.Thread.Sleep(500);
		return output.ToString();
	}

	/// <summary>
	/// Name, value pairs for Start: activated, action option 1 (the email form, as the button tests
	/// show), the address, and a one-second trigger delay.
	/// </summary>
	static readonly string[] EmailSettings = { "bKAlertActivated", "True", "nKAlertActionOption", "1",
		"strKAlertEmailAddress", "ann@example.com", "nReminderTriggerDelaySeconds", "1" };

	[Fact]
	public void StartUpAddsTheButtonThatShowsTheStoredSetting()
	{
		Start();
		// The \r characters are stripped so that the match holds whatever line ending the host
		// writes.
		Assert.Equal("1 Explorer: [No K'Alert] Setting K'Alert Options (face 330)\n",
			Run("add task t1 Subject=Call", "open t1", "buttons").Replace("\r", ""));

		// Option 0 is the text message form; the button label shows the carrier and the number
		// laid out as FormattedPhoneNumber does.
		Start("bKAlertActivated", "True", "nKAlertActionOption", "0", "strKAlertMobileServiceCarrier", "Verizon", "strKAlertMobilePhoneNumber", "5551234567");
		Assert.Contains("1 Explorer: [K'Alert Message] Send K'Alert Text Message to Verizon - (555) 123-4567 (face 346)", Run("buttons"));

		Start(EmailSettings);
		// A window opened later gets the button too.
		Assert.Contains("2 Explorer: [K'Alert Email] Send K'Alert Email to ann@example.com (face 346)", Run("explorer", "buttons"));
	}

	[Fact]
	public void ForwardsTheDueRemindersInOneMailAndDismissesThem()
	{
		// The dismiss setting is added to the shared email settings for this case only.
		Start(EmailSettings.Concat(new[] { "bReminderDismissedAfterKAlert", "True" }).ToArray());
		string mail = Forwarded("add task t1 Subject=\"Call Bob\"", "add task t2 Subject=Report Importance=olImportanceHigh", "fire t1", "fire t2");
		// The reminders come in the order of the add-in's table, which is not the order they fired.
		Assert.Contains("--- Mail sent ---\nTo: ann@example.com\nSubject: Forwarded Reminder\n2 K'Alert\r\nTask: ", mail);
		Assert.Contains("Task: Call Bob (Not Started).\r\n", mail);
		Assert.Contains("Task: Report (Not Started) (High Importance).\r\n", mail);
		Assert.Contains("--- Reminder dismissed: t1 ---", mail);
		Assert.Contains("--- Reminder dismissed: t2 ---", mail);
		// The first and last positions of the marker are equal only if exactly one mail was sent,
		// so both reminders shared a single mail.
		Assert.Equal(mail.IndexOf("--- Mail sent"), mail.LastIndexOf("--- Mail sent"));

		Start("bKAlertActivated", "True", "nKAlertActionOption", "0", "strKAlertMobileServiceCarrier", "Verizon",
			"strKAlertMobilePhoneNumber", "5551234567", "nReminderTriggerDelaySeconds", "1");
		mail = Forwarded("add task t1 Subject=\"Call Bob\"", "fire t1");
		// The text option sends to the number at the carrier's address, and with one reminder no
		// count comes before K'Alert.
		Assert.Contains("To: 5551234567@vtext.com\nSubject: Forwarded Reminder\nK'Alert\r\nTask: Call Bob (Not Started).", mail);
		Assert.DoesNotContain("dismissed", mail);
	}

	[Fact]
	public void RemindersFiringWhileAPassReadsTheTableAreForwardedAfterwards()
	{
		Start(EmailSettings);
		// Three hundred tasks make the table long enough that a pass over it overlaps the firing
		// below.
		for (int i = 0; i < 300; i++)
			Run("add task t" + i + " Subject=T" + i);
		// The reminders fire again and again, on the host's thread, over the first pass of the timer.
		for (DateTime end = DateTime.Now.AddSeconds(8); DateTime.Now < end; )
			for (int i = 0; i < 300; i++)
				host.Execute("fire t" + i);
		// With no commands, Forwarded only clears the output and waits; all 300 reminders must
		// arrive in one mail despite the repeated firing.
		Assert.Contains("Subject: Forwarded Reminder\n300 K'Alert", Forwarded());
	}

	[Fact]
	public void SnoozeChangeAndDismissTakeAReminderOut()
	{
		Start(EmailSettings);
		string mail = Forwarded("add task t1 Subject=One", "add task t2 Subject=Two", "add task t3 Subject=Three", "add task t4 Subject=Four",
			"fire t1", "fire t2", "fire t3", "fire t4", "snooze t1", "change t2 Subject=Changed", "dismiss t3");
		// Snooze, change and dismiss each took out one of the first three, so only Four is sent,
		// and the \n--- right after it shows that nothing follows.
		Assert.Contains("Subject: Forwarded Reminder\nK'Alert\r\nTask: Four (Not Started).\r\n\n---", mail);
	}

	[Fact]
	public void OptionsDialogAcceptsGoodFieldsRefusesBadOnesAndCancelChangesNothing()
	{
		Start();
		// The handler sees each window that opens, and the titles come back in order; any window
		// other than the options dialog is closed at once.
		var windows = Dialogs.Run(() => host.Execute("click No K'Alert"), form =>
		{
			if (form.Text != "Setting K'Alert Options")
			{
				form.Close();
				return;
			}
			Set(form, "checkBoxActivateKAlert", true);
			// Each bad field is refused with a message, and the dialog stays open.
			foreach (string delay in new[] { "abc", "5" })
			{
				form.Controls.Find("textBoxForwardingTriggerDelaySeconds", true)[0].Text = delay;
				Click(form, "buttonOK");
			}
			form.Controls.Find("textBoxForwardingTriggerDelaySeconds", true)[0].Text = "30";
			// A six-digit mobile number gives the third message.
			form.Controls.Find("textBoxMobileNumber", true)[0].Text = "555123";
			Click(form, "buttonOK");
			Set(form, "radioButtonEmail", true);
			// After switching to email, an address without @ gives the fourth.
			form.Controls.Find("textBoxEmailAddress", true)[0].Text = "ann";
			Click(form, "buttonOK");
			// "Activate ..." opens the wizard while the product is not activated.
			Click(form, "buttonActivate");
			form.Controls.Find("textBoxEmailAddress", true)[0].Text = "ann@example.com";
			Click(form, "buttonOK");
		});
		Assert.Equal(new[] { "Setting K'Alert Options", "QUAVEVEX Message", "QUAVEVEX Message", "QUAVEVEX Message", "QUAVEVEX Message",
			"K'Alert Activation Wizard" }, windows);
		Assert.Contains("1 Explorer: [K'Alert Email] Send K'Alert Email to ann@example.com (face 346)", Run("buttons"));

		windows = Dialogs.Run(() => host.Execute("click K'Alert Email"), form =>
		{
			Set(form, "checkBoxActivateKAlert", false);
			Click(form, "buttonCancel");
		});
		Assert.Equal(new[] { "Setting K'Alert Options" }, windows);
		using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strSettings))
		{
			// The delay is read back as the int 30, while the values Start stores are strings.
			Assert.Equal("True", key.GetValue("bKAlertActivated"));
			Assert.Equal(30, key.GetValue("nReminderTriggerDelaySeconds"));
			Assert.Equal(1, key.GetValue("nKAlertActionOption"));
			Assert.Equal("ann@example.com", key.GetValue("strKAlertEmailAddress"));
		}
		Assert.Contains("[K'Alert Email]", Run("buttons"));
	}

	/// <summary>
	/// Finds the control by name anywhere in the form; anything that is not a check box is treated
	/// as a radio button.
	/// </summary>
	static void Set(Form form, string name, bool bChecked)
	{
		Control control = form.Controls.Find(name, true)[0];
		if (control is CheckBox) ((CheckBox)control).Checked = bChecked;
		else ((RadioButton)control).Checked = bChecked;
	}

	static void Click(Form form, string name)
	{
		((Button)form.Controls.Find(name, true)[0]).PerformClick();
	}

	[Fact]
	public void InspectorPreviewShowsTheTextKAlertWouldSend()
	{
		Start(EmailSettings);
		// The open task's inspector is window 2, after the explorer.
		Assert.Contains("2 Inspector: [K'Alert Preview]", Run("add task t1 Subject=\"Call Bob\"", "open t1", "buttons"));
		Assert.Contains("--- Assistant: K'Alert Preview ---\nTask: Call Bob (Not Started).\n", Run("click K'Alert Preview").Replace("\r", ""));

		// With option 2 the preview text becomes a sentence instead of the mail line.
		Start("bKAlertActivated", "True", "nKAlertActionOption", "2");
		Assert.Contains("--- Assistant: K'Alert Preview ---\nYou have a Task reminder Call Bob Not Started.",
			Run("add task t1 Subject=\"Call Bob\"", "open t1", "click K'Alert Preview").Replace("\r", ""));
	}

	[Fact]
	public void ClosingTheLastWindowShutsTheAddInDown()
	{
		Start(EmailSettings);
		KAlert.Connect connect = (KAlert.Connect)host.AddIn;
		// After the first close one window is still open, so the add-in keeps its application;
		// closing the last one clears it.
		Run("add task t1 Subject=One", "open t1", "close 1");
		Assert.NotNull(connect.OutlookApp);
		Run("close 1");
		Assert.Null(connect.OutlookApp);
		// Reflection reads the private timer field and the host's ReminderFire event field; both
		// are null once the add-in has shut down.
		Assert.Null(typeof(KAlert.Connect).GetField("update_timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(connect));
		Assert.Null(typeof(Microsoft.Office.Interop.Outlook.Reminders).GetField("ReminderFire", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(host.Application.Reminders));
	}
}
