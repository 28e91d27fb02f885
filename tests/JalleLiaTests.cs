/*
 * Tests of the licensing client JalleLia against TestLicenseServer on localhost: each test checks
 * the result enum, the words the server received, and what the client then reports from the
 * registry. Each test gets its own instance, so the two registry snapshots are made before it and
 * disposed after it. Where the client may open a message box, the call runs through Dialogs.Run,
 * which closes every window and counts it. Clients on port 1 are used where the test needs no
 * server, and FreePort supplies a port that nothing listens on.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using QUAVEVEX.Client;
using Xunit;

/// <summary>
/// The licensing client against the test's own server on localhost. No server here answers
/// Success or Success_TrialKey to an activation, and nothing activates the product.
/// </summary>
public class JalleLiaTests : IDisposable
{
	/// <summary>
	/// The key in the form the tests expect to see after ProductKey= in the request, twenty-five
	/// characters with no dashes.
	/// </summary>
	const string strProductKey = "ABCDE12345FGHIJ67890KLMNO";
	RegistrySnapshot product = new RegistrySnapshot("Software\\Microsoft\\Internet Explorer\\QUAVEVEX\\tcudorPtseT");
	RegistrySnapshot profile = new RegistrySnapshot("Software\\Ixlarex\\Registration");

	public void Dispose()
	{
		product.Dispose();
		profile.Dispose();
	}

	/// <summary>
	/// Every client shares the product name, version and pass phrase, so they all read and write
	/// the same registry values.
	/// </summary>
	static JalleLia Client(int port)
	{
		return new JalleLia("TestProduct", "2.0", "pass phrase", "localhost", port);
	}

	/// <summary>
	/// The secure call fills every field and asks for a key. The plain call leaves all but name and
	/// email empty, and the first test expects only those two customer fields in the request.
	/// </summary>
	static RegisterResultEnum Register(JalleLia client, bool bSecure)
	{
		return bSecure
			? client.SecureRegisterProduct("Ann Lee", "Acme", "ann@example.com", "1 Main St", "5551234567", "Boss", "", true)
			: client.RegisterProduct("Ann Lee", "", "ann@example.com", "", "", "", "", false);
	}

	[Fact]
	public void RegistersWithTheFramedRequestAndStoresTheRegisteredState()
	{
		// An answer code of 0 maps to Success, which is the only case that the tests see set the
		// registered state.
		using (TestLicenseServer server = TestLicenseServer.Answering(0))
		{
			JalleLia client = Client(server.Port);
			Assert.Equal(RegisterResultEnum.Success, Register(client, false));
			Assert.Equal(new[] { "Registration", "ProductName=TestProduct", "ProductVersion=2.0",
				"CustomerName=Ann Lee", "EmailAddress=ann@example.com", "HostName=" + Dns.GetHostName() }, server.Words);
			Assert.True(client.IsProductRegistered());
			Assert.True(client.ClearProductRegistered());
			Assert.False(client.IsProductRegistered());
		}
	}

	[Fact]
	public void SecureRegistrationEncryptsTheFieldsAndReadsTheReplyWord()
	{
		using (TestLicenseServer server = TestLicenseServer.Answering(3, ""))
		{
			JalleLia client = Client(server.Port);
			Assert.Equal(RegisterResultEnum.SuccessWithKeyRequest, Register(client, true));
			Assert.Equal(new[] { "Secure_Registration", "ProductName=TestProduct", "ProductVersion=2.0",
				"CustomerName=Ann Lee", "EmailAddress=ann@example.com", "CompanyName=Acme", "Address=1 Main St",
				"PhoneNumber=5551234567", "WorkingTitle=Boss", "HostName=" + Dns.GetHostName(), "RequestKey=True" }, server.Words);
			// Only Success records the registration.
			Assert.False(client.IsProductRegistered());
		}
	}

	[Theory]
	[InlineData(1, RegisterResultEnum.InvalidProduct)]
	[InlineData(2, RegisterResultEnum.DatabaseAccessFail)]
	[InlineData(9, RegisterResultEnum.UnrecognizedResponse)]
	public void MapsEachRegistrationAnswer(short code, RegisterResultEnum expected)
	{
		foreach (bool bSecure in new[] { false, true })
			using (TestLicenseServer server = TestLicenseServer.Answering(code, bSecure ? "" : null))
			{
				// Success is never an expected value here, so a result still at Success means the
				// call did not return the mapped value.
				RegisterResultEnum result = RegisterResultEnum.Success;
				var popups = Dialogs.Run(() => result = Register(Client(server.Port), bSecure), form => form.Close());
				Assert.Equal(expected, result);
				// Only the unrecognized answer raises a window that the user must close, so the
				// count is one for 9 and zero for the others.
				Assert.Equal(code == 9 ? 1 : 0, popups.Count);
				Assert.False(Client(server.Port).IsProductRegistered());
			}
	}

	[Fact]
	public void RegistrationFailsOnBadInputAClosedConnectionOrNoServer()
	{
		// Bad input is rejected with no server: a blank name, and an email without an at sign.
		Assert.Equal(RegisterResultEnum.InvalidCustomerName, Client(1).RegisterProduct(" ", "", "a@b", "", "", "", "", false));
		Assert.Equal(RegisterResultEnum.Invalid_Email, Client(1).SecureRegisterProduct("Ann", "", "ann", "", "", "", "", false));
		// This server reads the request and writes nothing back, which the client reports as
		// ServerNoResponse.
		using (TestLicenseServer server = new TestLicenseServer((stream, words) => { }))
			Assert.Equal(RegisterResultEnum.ServerNoResponse, Register(Client(server.Port), true));
		Assert.Equal(RegisterResultEnum.SeverAccessFail, Register(Client(FreePort()), false));
	}

	[Fact]
	public void ClosingAConnectionThatIsNotOpenReturnsFalse()
	{
		// Port 0 lets the system pick a free port. The connection needs no Accept, because the
		// listener's backlog completes it.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		TCPConnector tcp = new TCPConnector((IPEndPoint)listener.LocalEndpoint);
		// Nothing has been sent yet, so no connection is open. Sending opens one, and after the
		// first close a second close is false again.
		Assert.False(tcp.CloseConnection());
		Assert.True(tcp.SendMessage(new byte[] { 0 }));
		Assert.True(tcp.CloseConnection());
		Assert.False(tcp.CloseConnection());
		listener.Stop();
	}

	[Fact]
	public void ActivationSendsTheKeyAndMapsTheRefusal()
	{
		using (TestLicenseServer server = TestLicenseServer.Answering(1))
		{
			JalleLia client = Client(server.Port);
			Assert.Equal(ActivateResultEnum.InvalidKey, client.ActivateProduct(strProductKey));
			Assert.Equal(new[] { "Activation", "ProductName=TestProduct", "ProductVersion=2.0",
				"ProductKey=" + strProductKey, "HostName=" + Dns.GetHostName() }, server.Words);
			Assert.False(client.IsProductActivated());
		}
		using (TestLicenseServer server = TestLicenseServer.Answering(3, ""))
		{
			Assert.Equal(ActivateResultEnum.TooManyActivations, Client(server.Port).SecureActivateProduct(strProductKey));
			Assert.Equal("Secure_Activation", server.Words[0]);
			Assert.Equal("ProductKey=" + strProductKey, server.Words[3]);
		}
	}

	[Theory]
	[InlineData(2, ActivateResultEnum.UnrecognizedResponse)]
	[InlineData(3, ActivateResultEnum.TooManyActivations)]
	[InlineData(4, ActivateResultEnum.DatabaseAccessFail)]
	public void MapsEachActivationAnswer(short code, ActivateResultEnum expected)
	{
		foreach (bool bSecure in new[] { false, true })
			using (TestLicenseServer server = TestLicenseServer.Answering(code, bSecure ? "" : null))
			{
				// Initialized to Success for the same reason as in the registration theory; here
				// only code 2 is expected to show a window.
				ActivateResultEnum result = ActivateResultEnum.Success;
				JalleLia client = Client(server.Port);
				var popups = Dialogs.Run(() => result = bSecure ? client.SecureActivateProduct(strProductKey) : client.ActivateProduct(strProductKey), form => form.Close());
				Assert.Equal(expected, result);
				Assert.Equal(code == 2 ? 1 : 0, popups.Count);
			}
	}

	[Fact]
	public void ActivationFailsOnABadKeyAForeignSignatureAClosedConnectionOrNoServer()
	{
		// A key too short, and a full-length key with dashes in place of its A characters, both
		// fail as InvalidKey without a server.
		Assert.Equal(ActivateResultEnum.InvalidKey, Client(1).ActivateProduct("ABCDE-12345"));
		Assert.Equal(ActivateResultEnum.InvalidKey, Client(1).SecureActivateProduct(strProductKey.Replace('A', '-')));
		// A reply signed for another machine fails verification even though the code given is 1.
		using (TestLicenseServer server = TestLicenseServer.Answering(1, "another machine"))
			Assert.Equal(ActivateResultEnum.SignatureVerifyFail, Client(server.Port).SecureActivateProduct(strProductKey));
		using (TestLicenseServer server = new TestLicenseServer((stream, words) => { }))
			Assert.Equal(ActivateResultEnum.ServerNoResponse, Client(server.Port).ActivateProduct(strProductKey));
		Assert.Equal(ActivateResultEnum.SeverAccessFail, Client(FreePort()).SecureActivateProduct(strProductKey));
	}

	[Fact]
	public void ActivationStoredForAnotherMachineDoesNotCountAndIsCleared()
	{
		JalleLia client = Client(1);
		Assert.False(client.IsProductActivated());
		// The values are written straight to the machine key to stand for an activation stored
		// elsewhere. A certificate that does not match makes IsProductActivated false, and
		// clearing still removes the value.
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Internet Explorer\\QUAVEVEX\\tcudorPtseT"))
		{
			key.SetValue("Activated", "9.0");
			key.SetValue("HardwareCertificate", "not this machine's");
		}
		Assert.False(client.IsProductActivated());
		Assert.True(client.ClearProductActivated());
		using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Internet Explorer\\QUAVEVEX\\tcudorPtseT"))
			Assert.Null(key.GetValue("Activated"));
	}

	[Fact]
	public void TrialAndReminderState()
	{
		JalleLia client = Client(1);
		// No start date recorded starts the trial today.
		Assert.Equal(DateTime.Today, client.GetTrialStartDate().Date);
		Assert.Equal(DateTime.Today, client.GetTrialStartDate());
		// With no reminder recorded, the date is the zero DateTime. A stored date with a time of
		// day comes back as its date alone.
		Assert.Equal(new DateTime(0), client.GetLastReminderDate());
		Assert.True(client.SetLastReminderDate(new DateTime(2026, 3, 5, 10, 0, 0)));
		Assert.Equal(new DateTime(2026, 3, 5), client.GetLastReminderDate());
		// The argument is a default: 7 comes back while nothing is stored, and after storing 3 the
		// call returns 3 even though 7 is passed.
		Assert.Equal(7, client.GetTrialRemainingTimes(7));
		Assert.True(client.SetTrialRemainingTimes(3));
		Assert.Equal(3, client.GetTrialRemainingTimes(7));
		Assert.Equal(0, client.GetLastReminderTimes());
		Assert.True(client.SetLastReminderTimes(2));
		Assert.Equal(2, client.GetLastReminderTimes());
	}

	[Fact]
	public void RegistrationProfileRoundTrips()
	{
		JalleLia client = Client(1);
		Assert.True(client.SetRegistrationProfile("Ann", "Lee", "1 Main St", "Springfield", "IL", "62701", "ann@example.com", "5551234567", "Acme", "Boss"));
		string first, last, street, city, state, zip, email, phone, company, title;
		client.GetRegistrationProfile(out first, out last, out street, out city, out state, out zip, out email, out phone, out company, out title);
		Assert.Equal(new[] { "Ann", "Lee", "1 Main St", "Springfield", "IL", "62701", "ann@example.com", "5551234567", "Acme", "Boss" },
			new[] { first, last, street, city, state, zip, email, phone, company, title });
	}

	/// <summary>
	/// The listener is stopped before returning, so the port is free but closed, and a connection
	/// there fails as SeverAccessFail.
	/// </summary>
	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
