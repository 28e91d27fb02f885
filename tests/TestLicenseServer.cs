using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The test's own licence server on localhost for one request: it reads the request through the
/// stand-in's ReadRequest and answers as the test says.
/// </summary>
class TestLicenseServer : IDisposable
{
	public string[] Words;
	public readonly int Port;
	TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	Thread thread;

	/// <param name="answer">writes the answer; writing nothing closes the connection unanswered</param>
	public TestLicenseServer(Action<NetworkStream, string[]> answer)
	{
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		thread = new Thread(() =>
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				Words = LicenseServer.LicenseServer.ReadRequest(stream);
				answer(stream, Words);
			}
		});
		thread.Start();
	}

	/// <summary>
	/// Answers with the code alone, or, with a certificate, with the code and the reply word.
	/// </summary>
	public static TestLicenseServer Answering(short code, string certificate = null)
	{
		return new TestLicenseServer((stream, words) =>
		{
			LicenseServer.LicenseServer.Write(stream, QUAVEVEX.Utility.ShortToBytes(code));
			if (certificate != null)
				LicenseServer.LicenseServer.Write(stream, LicenseServer.LicenseServer.ReplyWord(certificate));
		});
	}

	public void Dispose()
	{
		thread.Join(5000);
		listener.Stop();
	}
}
