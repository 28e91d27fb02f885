using System.Windows.Forms;
using QUAVEVEX.Client;
using Xunit;

/// <summary>
/// The wizard through the real JalleLia against the test's own licence server on localhost.
/// </summary>
public class ActivationWizardTests : System.IDisposable
{
	RegistrySnapshot product = new RegistrySnapshot("Software\\Microsoft\\Internet Explorer\\QUAVEVEX\\tcudorPtseT");
	RegistrySnapshot profile = new RegistrySnapshot("Software\\Ixlarex\\Registration");

	public void Dispose()
	{
		product.Dispose();
		profile.Dispose();
	}

	/// <summary>
	/// Shows the wizard, types into its boxes, clicks the button and closes it once the message
	/// that answers the click is closed.
	/// </summary>
	static ActivationWizard_Form ShowWizard(TestLicenseServer server, string button, params string[] typed)
	{
		ActivationWizard_Form wizard = null;
		var windows = Dialogs.Run(() =>
		{
			// A window is made on the thread that shows it.
			wizard = new ActivationWizard_Form();
			wizard.jallelia = new JalleLia("TestProduct", "2.0", "pass phrase", "localhost", server.Port);
			wizard.nTrialRemaining = 12;
			wizard.strFullProductName = "Test Product";
			wizard.strProductVersion = "2.0";
			wizard.ShowDialog();
		}, form =>
		{
			if (form != wizard)
			{
				form.Close();
				wizard.Close();
				return;
			}
			for (int i = 0; i < typed.Length; i += 2)
				form.Controls.Find(typed[i], true)[0].Text = typed[i + 1];
			((Button)form.Controls.Find(button, true)[0]).PerformClick();
		});
		Assert.Equal(new[] { "Test Product Activation Wizard", "QUAVEVEX Operation" }, windows);
		return wizard;
	}

	[Fact]
	public void RegisteringSetsRegisteredOnlyWhenTheServerAccepts()
	{
		using (TestLicenseServer server = TestLicenseServer.Answering(1, ""))
			Assert.False(ShowWizard(server, "buttonRegister", "textBoxFirstName", "Ann", "textBoxLastName", "Lee", "textBoxEmailAddress", "ann@example.com").bRegistered);
		using (TestLicenseServer server = TestLicenseServer.Answering(0, ""))
		{
			// The profile stored by the refused attempt fills the boxes this time.
			Assert.True(ShowWizard(server, "buttonRegister").bRegistered);
			Assert.Equal("CustomerName=Ann Lee", server.Words[3]);
			Assert.True(new JalleLia("TestProduct", "2.0", "", "localhost", 1).IsProductRegistered());
		}
	}

	[Fact]
	public void ActivatingWithARefusedKeyLeavesTheProductNotActivated()
	{
		using (TestLicenseServer server = TestLicenseServer.Answering(1, ""))
		{
			ActivationWizard_Form wizard = ShowWizard(server, "buttonActivate", "textBoxProductKey", "abcde-12345-fghij-67890-klmno");
			Assert.False(wizard.bActivated);
			Assert.Equal("ProductKey=ABCDE12345FGHIJ67890KLMNO", server.Words[3]);
		}
	}
}
