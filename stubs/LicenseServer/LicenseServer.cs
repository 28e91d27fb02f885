// STAND-IN: this is not the QUAVEVEX licence server. It stands in for the licence server that
// JalleLia talks to, which can't be had here. It reads the framed requests that JalleLia writes and
// always refuses them: no option or setting makes it answer success.
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using QUAVEVEX;

namespace LicenseServer
{
	public class LicenseServer
	{
		/// <summary>
		/// Listens on 127.0.0.1 at the port given (12200 when none) and refuses every request.
		/// </summary>
		static void Main(string[] args)
		{
			int nPort = args.Length > 0 ? Convert.ToInt32(args[0]) : 12200;
			TcpListener listener = new TcpListener(IPAddress.Loopback, nPort);
			listener.Start();
			Console.WriteLine("Licence server stand-in listening on 127.0.0.1:" + nPort);
			while (true)
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					try
					{
						NetworkStream stream = client.GetStream();
						string[] words = ReadRequest(stream);
						Console.WriteLine("Request: " + string.Join(" | ", words));
						// Code 1 is InvalidKey to an activation and InvalidProduct to a registration.
						Write(stream, Utility.ShortToBytes(1));
						if (words[0].StartsWith("Secure_"))
							Write(stream, ReplyWord(FieldValue(words, "HardwareCertificate")));
						Console.WriteLine("Refused");
					}
					catch (Exception e)
					{
						Console.WriteLine("Bad request: " + e.Message);
					}
				}
			}
		}

		/// <summary>
		/// Reads one request: its length, its word count, then each word behind its length. The words
		/// after the first of a Secure_ request are DES-encrypted, chained from one word to the next.
		/// </summary>
		public static string[] ReadRequest(NetworkStream stream)
		{
			byte[] header = Read(stream, 4);
			string[] words = new string[Utility.BytesToShort(header[2], header[3])];
			ICryptoTransform decryptor = null;
			for (int i = 0; i < words.Length; i++)
			{
				byte[] length = Read(stream, 2);
				byte[] word = Read(stream, Utility.BytesToShort(length[0], length[1]));
				if (decryptor != null)
					decryptor.TransformBlock(word, 0, word.Length, word, 0);
				words[i] = Encoding.UTF8.GetString(word).TrimEnd(' ');
				if (i == 0 && words[0].StartsWith("Secure_"))
					decryptor = Des().CreateDecryptor();
			}
			return words;
		}

		/// <summary>
		/// The reply word of a Secure_ request: its length, then the certificate padded with spaces
		/// and encrypted as JalleLia decrypts it.
		/// </summary>
		public static byte[] ReplyWord(string certificate)
		{
			byte[] plain = Encoding.UTF8.GetBytes(certificate.PadRight((certificate.Length + 7) / 8 * 8));
			byte[] reply = new byte[2 + plain.Length];
			Utility.ShortToBytes((short)plain.Length, out reply[0], out reply[1]);
			Des().CreateEncryptor().TransformBlock(plain, 0, plain.Length, reply, 2);
			return reply;
		}

		/// <summary>
		/// The value of a "Name=value" word, or "" when the request has none.
		/// </summary>
		public static string FieldValue(string[] words, string name)
		{
			foreach (string word in words)
				if (word.StartsWith(name + "="))
					return word.Substring(name.Length + 1);
			return "";
		}

		static DES Des()
		{
			DES des = new DESCryptoServiceProvider();
			des.Key = Encoding.ASCII.GetBytes("<DESKEY>");
			des.IV = Encoding.ASCII.GetBytes("12345678");
			des.Padding = PaddingMode.None;
			return des;
		}

		static byte[] Read(NetworkStream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int done = 0, n; done < count; done += n)
				if ((n = stream.Read(buffer, done, count - done)) <= 0)
					throw new Exception("connection closed");
			return buffer;
		}

		public static void Write(NetworkStream stream, byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
