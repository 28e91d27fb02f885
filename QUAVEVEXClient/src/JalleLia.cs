/*
 * Runs the client side of product registration, activation and trial tracking. It gathers user
 * fields plus a machine fingerprint built from the first processor ID and the first physical disk
 * serial, frames them as length-prefixed word lists, sends them over TCP to the configured server
 * and maps the two-byte reply code to a result enum. A successful result is stored as values under
 * a per-product registry key, and later checks read those values back. The secure variants
 * DES-encrypt every word except the first, and secure activation also requires the server's
 * decrypted reply to equal the fingerprint. Registry access tries HKEY_LOCAL_MACHINE first and
 * falls back to HKEY_CURRENT_USER, and a failed machine-wide write switches the instance to
 * per-user storage for all of its later calls.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Management;

namespace QUAVEVEX.Client
{
	/// <summary>
	/// Each instance serves one product name and version; the constructor's values go into every
	/// outgoing message and into the registry key path, and nothing changes them afterwards.
	/// </summary>
	public class JalleLia
	{
		/// <summary>
		/// Capacity of the scratch array in GetRegistrationWordList, which fills at most 13
		/// entries: type, four fixed fields, five optional fields, fingerprint, host name and key
		/// request, so the array cannot overflow.
		/// </summary>
		private const int nMaxRegisterFields = 14;
		/// <summary>
		/// Capacity for GetActivationWordList, which fills at most six entries: type, name,
		/// version, key, fingerprint and host name.
		/// </summary>
		private const int nMaxActivateFields = 6;

		private const int nActivationKeyLength = 25;

		#region Private Data
		
		/// <summary>
		/// The IV, hash name, iteration count and key size are handed to Encryptor; changing any of
		/// them changes the stored activation ciphertext, so machines activated earlier would then
		/// fail IsProductActivated.
		/// </summary>
		private const string strInitVector = "5dh83fy9z@epo7c0";
		private const string strHashAlgorithm = "MD5";
		private const int nPasswordIterations = 1;
		private const int nKeySize = 256;
		/// <summary>
		/// Required product key length, checked by IsValidKey and also used as the length of the
		/// string GetMasterKey produces.
		/// </summary>
		private const int KEY_LENGTH	 = 25;
		/// <summary>
		/// Registry path for the registration profile; unlike registry_key it does not depend on
		/// the product name, so every instance reads and writes the same profile.
		/// </summary>
		private const string registration_profile_key = "Software\\Ixlarex\\Registration";

		/// <summary>
		/// Set once in the constructor. Name and version go into every outgoing message; the name
		/// is also the salt for Encryptor and the passphrase supplies its key material.
		/// </summary>
		private string strProductName;
		private string strProductVersion;
		private string strServerAddress;
		private int nServerPort;
		private string strPassPhrase;
		/// <summary>
		/// Fingerprint cache: null means not computed yet, and an empty string means neither WMI
		/// query gave a value, in which case the fingerprint field is left out of messages.
		/// </summary>
		private string strHardwareCertificate = null;
		/// <summary>
		/// Host name cache, filled from Dns.GetHostName on the first message build; an empty name
		/// is left out of messages.
		/// </summary>
		private string strHostName = null;

		/// <summary>
		/// Starts true, so every registry method tries HKEY_LOCAL_MACHINE first. Any setter that
		/// fails there sets it false and nothing sets it back, so from then on reads and writes on
		/// this instance use HKEY_CURRENT_USER only.
		/// </summary>
		private bool bRegistryToLocalMachine = true;
		/// <summary>
		/// Per-product key holding the Registered, Activated, HardwareCertificate, trial and
		/// reminder values; built in the constructor.
		/// </summary>
		private string registry_key;
		#endregion

		#region Public Method

		/// <summary>
		/// Only stores settings, with no validation or network access; the server address is
		/// resolved each time a message is sent.
		/// </summary>
		public JalleLia(string product_name, string version , string pass_phrase, string server_address, int server_port)
		{
			strProductName = product_name;
			strProductVersion = version;
			strServerAddress = server_address;
			nServerPort = server_port;
			strPassPhrase  = pass_phrase;
			// The product name passes through Utility.ReverseString before it is appended, so the
			// subkey name is not the plain product name; keep this step unchanged if values
			// written by installed copies must still be found.
			registry_key = "Software\\Microsoft\\Internet Explorer\\QUAVEVEX\\" + Utility.ReverseString(product_name);
		}
		
		/// <summary>
		/// Joins processor ID and disk serial with a dash only when both are non-empty, e.g. "ABC"
		/// and "" gives "ABC", while "ABC" and "XY" gives "ABC-XY". The same string is sent to the
		/// server and encrypted into the registry, so changing its format invalidates stored
		/// activations.
		/// </summary>
		private string GetHardwareCertificate()
		{
			// Each query catches its own failure and returns an empty string, so WMI errors never
			// escape this method.
			string cpuid = GetCPUID();
			string serial = GetHardDriveSerialNumber();
			string hardware_certificate = "";
			hardware_certificate += cpuid;
			if (cpuid != "" && serial != "") hardware_certificate += "-";
			hardware_certificate += serial;
			return hardware_certificate;
		}

		/// <summary>
		/// Reads ProcessorId from the first Win32_Processor instance only, and any further
		/// processors are ignored. An exception, including one caused by a null property value, is
		/// logged and yields "".
		/// </summary>
		private string GetCPUID()
		{
			string cpuid = "";
			try
			{
				ManagementClass mc = new ManagementClass("Win32_Processor");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					cpuid = mo.Properties["ProcessorId"].Value.ToString();
					break;
				}
			}
			catch(Exception e)
			{
				Utility.LogWritingException("Exception in Getting CPU ID : " + e.Message);
			}
			return cpuid;
		}

		/// <summary>
		/// Same pattern with the SerialNumber of the first Win32_PhysicalMedia instance;
		/// enumeration order decides which disk counts, and any failure yields "".
		/// </summary>
		private string GetHardDriveSerialNumber()
		{
			string serial = "";
			try
			{
				ManagementClass mc = new ManagementClass("Win32_PhysicalMedia");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					serial = mo.Properties["SerialNumber"].Value.ToString();
					break;
				}
			}
			catch(Exception e)
			{
				Utility.LogWritingException("Exception in Getting Hard Drive Serial Number : " + e.Message);
			}
			return serial;
		}

		/// <summary>
		/// Frame layout: a 2-byte total length, a 2-byte word count, then for each word a 2-byte
		/// length and its bytes, with every 2-byte field written by Utility.ShortToBytes. Example
		/// in plain mode with ["1","ab"]: 4 + (2+1) + (2+2) = 11 bytes. In secure mode every word
		/// after the first is space-padded to a multiple of 8 first, and the padded strings replace
		/// the entries of the caller's array.
		/// </summary>
		private byte[] StringsToBytes(string[] word_list, bool bSecureEncoding)
		{
			int nWordCnt = word_list.Length;

			int nMsgLength = 4;
			int nIdx;
			for (nIdx = 0; nIdx < nWordCnt; nIdx ++)
			{
				if (nIdx!=0)
				{
					// The first word, the message type, is never padded or encrypted. Example of
					// the padding: a 13-character word becomes (13/8 + 1) * 8 = 16 characters,
					// while a 16-character word is left as it is.
					if (bSecureEncoding && word_list[nIdx].Length % 8 != 0)
						word_list[nIdx] = word_list[nIdx].PadRight((word_list[nIdx].Length/8 + 1 ) * 8);
				}
				// Sizes are counted in characters of the possibly padded string, and the same
				// counts are used below as byte counts.
				nMsgLength += 2 + word_list[nIdx].Length;
			}
			
			byte[] message_content = new byte[nMsgLength];
			
			// Total length, word count and every word length are narrowed to short, so the framing
			// holds only for messages under 32768 bytes.
			Utility.ShortToBytes((short)nMsgLength, out message_content[0], out message_content[1]);
			Utility.ShortToBytes((short)nWordCnt, out message_content[2], out message_content[3]);
			int i = 4;

			ICryptoTransform encrytor=null;
			
			if (bSecureEncoding)
			{
				// One encryptor serves all words. DESCryptoServiceProvider defaults to CBC mode
				// and TransformBlock carries the chain from one call to the next, so the words
				// must be decrypted in the order they were written. This key and IV must match the
				// ones used for reply decryption below.
				DES des = new  DESCryptoServiceProvider();
				encrytor = des.CreateEncryptor(ASCIIEncoding.ASCII.GetBytes("<DESKEY>"), ASCIIEncoding.ASCII.GetBytes("12345678"));
			}
			for (int j=0; j< nWordCnt; j++)
			{
				short word_length = (short)word_list[j].Length;
				Utility.ShortToBytes(word_length, out message_content[i], out message_content[i+1]);
				i+=2;
				// The plain path copies the UTF-8 bytes straight into the buffer at offset i.
				if (j==0 || !bSecureEncoding)
                   UTF8Encoding.UTF8.GetBytes(word_list[j],0,word_length,message_content,i);
				else
				{
					byte[] word_byte = UTF8Encoding.UTF8.GetBytes(word_list[j]);
					// For ASCII text the word length here is a multiple of 8, so TransformBlock
					// gets whole 8-byte DES blocks and writes ciphertext of the same length at
					// offset i, and no final block call is needed.
					encrytor.TransformBlock(word_byte,0,word_length,message_content,i);
				}
				i+= word_length;
			}
			return message_content;
		}
		/// <summary>
		/// Accepts only exactly 25 characters, each a letter or a digit by Char rules, so any
		/// Unicode letter passes and not just A to Z; null and other lengths return false.
		/// </summary>
		public bool IsValidKey(string key)
		{
			if (key == null || key.Length != KEY_LENGTH)
				return false;
			for (int i=0; i< key.Length; i++)
				if (!Char.IsDigit(key[i]) && !Char.IsLetter(key[i]))
					return false;
			return true;
		}

		/// <summary>
		/// Builds the registration words: the message type first, then "Field=value" pairs named by
		/// RegisterFieldEnum. Product name, version, customer name and email are always present.
		/// Product key, company, address, phone and title appear only when they are not the empty
		/// string, and a null passes that test and yields "Field=". Fingerprint and host name are
		/// computed once and cached, and RequestKey=True is added on request.
		/// </summary>
		private string[] GetRegistrationWordList(string customer_name,
			string company_name,
			string email_address,
			string register_address,
			string phone_number,
			string working_title,
			string product_key,
			bool bRequestKey,
			bool bUsingSecureLink)
		{
			string[] parameter_list  = new string[nMaxRegisterFields];
			int nCount=0;
			
			// Convert.ToString on an enum gives its member name, so the type word is that name as
			// text; bUsingSecureLink picks the secure variant.
			if (bUsingSecureLink)
				parameter_list[nCount++] = Convert.ToString(MessageTypeEnum.Secure_Registration);
			else
				parameter_list[nCount++] = Convert.ToString(MessageTypeEnum.Registration);
			parameter_list[nCount++] = RegisterFieldEnum.ProductName + "=" + strProductName;
			parameter_list[nCount++] = RegisterFieldEnum.ProductVersion + "=" + strProductVersion;
			parameter_list[nCount++] = RegisterFieldEnum.CustomerName + "=" + customer_name;
			parameter_list[nCount++] = RegisterFieldEnum.EmailAddress + "=" + email_address;
			if (product_key !="")
				parameter_list[nCount++] = RegisterFieldEnum.ProductKey + "=" + product_key;
			if (company_name!="") 
				parameter_list[nCount++] = RegisterFieldEnum.CompanyName + "="	+ company_name;
			if (register_address!="")
				parameter_list[nCount++] = RegisterFieldEnum.Address + "=" + register_address;
			if (phone_number!="")
				parameter_list[nCount++] = RegisterFieldEnum.PhoneNumber + "="	+ phone_number;
			if (working_title!="")
				parameter_list[nCount++] = RegisterFieldEnum.WorkingTitle + "="	+ working_title;
			if (strHardwareCertificate == null) strHardwareCertificate = GetHardwareCertificate();
			if (strHardwareCertificate!="")
				parameter_list[nCount++] = RegisterFieldEnum.HardwareCertificate + "=" + strHardwareCertificate;
			if (strHostName == null) strHostName = Dns.GetHostName();
			if (strHostName!="")
				parameter_list[nCount++] = RegisterFieldEnum.HostName + "=" + strHostName;

			if (bRequestKey)
				parameter_list[nCount++] = RegisterFieldEnum.RequestKey + "=True";

			// Copies only the used prefix, so the array length equals the word count that
			// StringsToBytes writes into the header.
			string[] message_content = new string[nCount];
			for (int i=0; i<nCount; i++)
				message_content[i] = parameter_list[i];
			return message_content;
		}
		/// <summary>
		/// Order: validate name and email, build and encrypt the words, connect and send, read a
		/// 2-byte result code, then a 2-byte reply length and that many DES-encrypted bytes, close
		/// the connection, and record the registration locally on Success. SuccessWithKeyRequest
		/// and every other code are returned without touching the registry.
		/// </summary>
		public RegisterResultEnum SecureRegisterProduct(string customer_name, 
				string company_name,
				string email_address,
				string register_address,
				string phone_number,
				string working_title,
				string product_key,
				bool bRequestKey)
		{
			// A blank or whitespace-only customer name is rejected before any WMI, DNS or network
			// work.
			if (customer_name.Trim()=="") return RegisterResultEnum.InvalidCustomerName;
			if (!Utility.IsValidEmailAddress(email_address)) return RegisterResultEnum.Invalid_Email;
			
			string[]  message_content = GetRegistrationWordList(
				customer_name, 
				company_name, 
				email_address, 
				register_address, 
				phone_number, 
				working_title, 
				product_key, 
				bRequestKey,
				true);

			// Secure framing pads and encrypts every word except the type; the padded strings are
			// written back into message_content.
			byte[] message = StringsToBytes(message_content, true);
			
			TCPConnector tcp = null;
			
			IPEndPoint endpoint;
			try
			{
				// Only the first address that Dns.GetHostByName returns is tried; any resolution,
				// connect or send exception is mapped to SeverAccessFail.
				endpoint = new IPEndPoint(Dns.GetHostByName(strServerAddress).AddressList[0], nServerPort);
				tcp = new TCPConnector(endpoint);
				if (!tcp.SendMessage(message)) return RegisterResultEnum.SeverAccessFail;
			}
			catch
			{
				return RegisterResultEnum.SeverAccessFail;
			}

			byte[] response = new byte[2];
			// A negative return from read_TCPstream counts as failure; the result code is read
			// before the length word.
			if (tcp.read_TCPstream(2,response) < 0) return RegisterResultEnum.ServerNoResponse;

			short response_code = Utility.BytesToShort(response[0], response[1]);
			RegisterResultEnum ret;
			// An unknown code shows a message box and yields UnrecognizedResponse, but the reply
			// body is still read afterwards.
			switch((ServerRegisterResponseEnum)response_code)
			{
				case ServerRegisterResponseEnum.Success:
					ret  = RegisterResultEnum.Success;
					break;
				case ServerRegisterResponseEnum.SuccessWithKeyRequest:
					ret  = RegisterResultEnum.SuccessWithKeyRequest;
					break;
				case ServerRegisterResponseEnum.DatabaseAccessFail:
					ret  = RegisterResultEnum.DatabaseAccessFail;
					break;
				
				case ServerRegisterResponseEnum.InvalidProduct:
					ret  = RegisterResultEnum.InvalidProduct;
					break;
				default:
					Utility.MessageBoxException("Unrecognized Register Response " + response_code);
					ret = RegisterResultEnum.UnrecognizedResponse;
					break;
			}
			byte[] length_word = new byte[2];
			if (tcp.read_TCPstream(2,length_word) < 0) return RegisterResultEnum.SeverAccessFail;

			// The reply length arrives as a short and sizes both buffers; decryption uses zero
			// padding and the same key and IV as StringsToBytes.
			short reply_length = Utility.BytesToShort(length_word[0], length_word[1]);
			
			byte[] reply = new byte[reply_length];
			
			if (tcp.read_TCPstream(reply_length,reply) < 0) return RegisterResultEnum.SeverAccessFail;

			DES des = new  DESCryptoServiceProvider();
			des.Padding = PaddingMode.Zeros;
			
			ICryptoTransform decryptor = des.CreateDecryptor(ASCIIEncoding.ASCII.GetBytes("<DESKEY>"), ASCIIEncoding.ASCII.GetBytes("12345678"));
			byte[] answer_byte = new byte[reply_length];
			decryptor.TransformBlock(reply,0,reply_length,answer_byte,0);
			string answer_word = UTF8Encoding.UTF8.GetString(answer_byte).Trim();

			tcp.CloseConnection();
			// Only a plain Success writes the Registered value; if that write fails in both hives
			// the result becomes UpdateLocalRegistryFail.
			if (ret == RegisterResultEnum.Success)
			{
				if (!SetProductRegistered())
					ret = RegisterResultEnum.UpdateLocalRegistryFail;
			}
			return ret;
		}

		/// <summary>
		/// Same exchange as SecureRegisterProduct but with plain words, and only the 2-byte result
		/// code is read back, with no length word or reply body.
		/// </summary>
		public RegisterResultEnum RegisterProduct(string customer_name, 
			string company_name,
			string email_address,
			string register_address,
			string phone_number,
			string working_title,
			string product_key,
			bool bRequestKey)
		{
			if (customer_name.Trim()=="") return RegisterResultEnum.InvalidCustomerName;
			if (!Utility.IsValidEmailAddress(email_address)) return RegisterResultEnum.Invalid_Email;
			
			string[]  message_content = GetRegistrationWordList(
				customer_name, 
				company_name, 
				email_address, 
				register_address, 
				phone_number, 
				working_title, 
				product_key, 
				bRequestKey,
				false);

			// Plain framing: no padding and no encryption.
			byte[] message = this.StringsToBytes(message_content, false);
			
			TCPConnector tcp = null;
			
			IPEndPoint endpoint;
			try
			{
				endpoint = new IPEndPoint(Dns.GetHostByName(strServerAddress).AddressList[0], nServerPort);
				tcp = new TCPConnector(endpoint);
				if (!tcp.SendMessage(message)) return RegisterResultEnum.SeverAccessFail;
			}
			catch
			{
				return RegisterResultEnum.SeverAccessFail;
			}

			byte[] response = new byte[2];
			if (tcp.read_TCPstream(2,response) < 0) return RegisterResultEnum.ServerNoResponse;
			short response_code = Utility.BytesToShort(response[0], response[1]);
			RegisterResultEnum ret;
			switch((ServerRegisterResponseEnum)response_code)
			{
				case ServerRegisterResponseEnum.Success:
					ret  = RegisterResultEnum.Success;
					break;
				case ServerRegisterResponseEnum.SuccessWithKeyRequest:
					ret  = RegisterResultEnum.SuccessWithKeyRequest;
					break;
				case ServerRegisterResponseEnum.DatabaseAccessFail:
					ret  = RegisterResultEnum.DatabaseAccessFail;
					break;
				
				case ServerRegisterResponseEnum.InvalidProduct:
					ret  = RegisterResultEnum.InvalidProduct;
					break;
				default:
					Utility.MessageBoxException("Unrecognized Register Response " + response_code);
					ret = RegisterResultEnum.UnrecognizedResponse;
					break;
			}
			
			tcp.CloseConnection();
			if (ret == RegisterResultEnum.Success)
			{
				if (!SetProductRegistered())
					ret = RegisterResultEnum.UpdateLocalRegistryFail;
			}
			return ret;
		}

		
		
		/// <summary>
		/// Builds the activation words: type, product name, version and key always, then the cached
		/// fingerprint and host name when non-empty. The field names for fingerprint and host name
		/// come from RegisterFieldEnum, the others from ActivateFieldEnum.
		/// </summary>
		private string[] GetActivationWordList(string product_key, bool bUsingSecureLink)
		{
			string[] parameter_list  = new string[nMaxActivateFields];
			int nCount=0;
			
			if (bUsingSecureLink)
				parameter_list[nCount++] = Convert.ToString(MessageTypeEnum.Secure_Activation);
			else
				parameter_list[nCount++] = Convert.ToString(MessageTypeEnum.Activation);
			
			parameter_list[nCount++] = ActivateFieldEnum.ProductName + "=" + strProductName;
			parameter_list[nCount++] = ActivateFieldEnum.ProductVersion + "=" + strProductVersion;
			parameter_list[nCount++] = ActivateFieldEnum.ProductKey + "=" + product_key;
			if (strHardwareCertificate == null) strHardwareCertificate = GetHardwareCertificate();
			if (strHardwareCertificate!="")
				parameter_list[nCount++] = RegisterFieldEnum.HardwareCertificate + "=" + strHardwareCertificate;
			if (strHostName == null) strHostName = Dns.GetHostName();
			if (strHostName!="")
				parameter_list[nCount++] = RegisterFieldEnum.HostName + "=" + strHostName;
			string[] message_content = new string[nCount];
			for (int i=0; i<nCount; i++)
				message_content[i] = parameter_list[i];
			return message_content;
		}
		/// <summary>
		/// Checks the key format, then whether the key equals today's master key, in which case
		/// activation is recorded locally without any network call. Otherwise the encrypted
		/// exchange runs, and the decrypted reply must equal this machine's fingerprint; a mismatch
		/// returns SignatureVerifyFail whatever the result code was.
		/// </summary>
		public ActivateResultEnum SecureActivateProduct(string product_key)
		{
			if (!this.IsValidKey(product_key))
				return ActivateResultEnum.InvalidKey;
			// GetMasterKey is seeded with the current date, so a master key matches only on the
			// day it was produced for this product name and version.
			if (product_key == GetMasterKey(DateTime.Now, this.strProductName, this.strProductVersion))
				if (!SetProductActivated()) return ActivateResultEnum.UpdateLocalRegistryFail;
				else return ActivateResultEnum.Success;

			string[]  message_content = GetActivationWordList(product_key, true);
			

			byte[] message = StringsToBytes(message_content, true);
			
			TCPConnector tcp = null;
			
			IPEndPoint endpoint;
			try
			{
				endpoint = new IPEndPoint(Dns.GetHostByName(strServerAddress).AddressList[0], nServerPort);
				tcp = new TCPConnector(endpoint);
				if (!tcp.SendMessage(message)) return ActivateResultEnum.SeverAccessFail;
			}
			catch
			{
				return ActivateResultEnum.SeverAccessFail;
			}

			byte[] response = new byte[2];
			if (tcp.read_TCPstream(2,response) < 0) return ActivateResultEnum.ServerNoResponse;

			short response_code = Utility.BytesToShort(response[0], response[1]);
			ActivateResultEnum ret;
			switch((ServerActivateResponseEnum)response_code)
			{
				case ServerActivateResponseEnum.Success:
					ret  = ActivateResultEnum.Success;
					break;
				case ServerActivateResponseEnum.DatabaseAccessFail:
					ret  = ActivateResultEnum.DatabaseAccessFail;
					break;
				
				case ServerActivateResponseEnum.TooManyActivations:
					ret  = ActivateResultEnum.TooManyActivations;
					break;
				
				case ServerActivateResponseEnum.InvalidKey:
					ret  = ActivateResultEnum.InvalidKey;
					break;
				case ServerActivateResponseEnum.Success_TrialKey:
					ret  = ActivateResultEnum.Success_TrialKey;
					break;

				default:
					Utility.MessageBoxException("Unrecognized Activate Reponse " + response_code);
					ret  = ActivateResultEnum.UnrecognizedResponse;
					break;
			}

			byte[] length_word = new byte[2];
			if (tcp.read_TCPstream(2,length_word) < 0) return ActivateResultEnum.SeverAccessFail;

			short reply_length = Utility.BytesToShort(length_word[0], length_word[1]);
			byte[] reply = new byte[reply_length];
			if (tcp.read_TCPstream(reply_length,reply) < 0) return ActivateResultEnum.SeverAccessFail;

			DES des = new  DESCryptoServiceProvider();
			des.Padding = PaddingMode.Zeros;
			
			ICryptoTransform decryptor = des.CreateDecryptor(ASCIIEncoding.ASCII.GetBytes("<DESKEY>"), ASCIIEncoding.ASCII.GetBytes("12345678"));
			byte[] answer_byte = new byte[reply_length];
			decryptor.TransformBlock(reply,0,reply_length,answer_byte,0);
			string answer_word = UTF8Encoding.UTF8.GetString(answer_byte).Trim();

			// Both sides are trimmed of whitespace before comparing; strHardwareCertificate was
			// filled while the word list was built, so it is set by this point.
			if (answer_word.Trim() != strHardwareCertificate.Trim())
			{
				Utility.LogWritingDebug("signaturue: " + answer_word + ", Certificate: " + strHardwareCertificate);
				return ActivateResultEnum.SignatureVerifyFail;
			}

			tcp.CloseConnection();
			// Success_TrialKey is returned without writing activation values, so
			// IsProductActivated stays false for trial keys.
			if (ret == ActivateResultEnum.Success)
			{
				if 	(!SetProductActivated())
					ret = ActivateResultEnum.UpdateLocalRegistryFail;
			}
			return ret;
		}

		/// <summary>
		/// Seeds System.Random with the sum of the hash codes of the date (time stripped), product
		/// name and version, then draws 25 values in 0..35. Values 0 to 9 become '0' to '9' and 10
		/// to 35 become 'A' to 'Z', e.g. 12 gives 'A' + 2 = 'C'. The same key comes out only where
		/// those hash codes and Random's sequence are the same.
		/// </summary>
		private string GetMasterKey(DateTime date, string product_name, string version)
		{
			// The sum uses unchecked int arithmetic, so an overflow wraps around instead of
			// throwing.
			int seed = date.Date.GetHashCode() + product_name.GetHashCode() + version.GetHashCode();
			Random random_number = new Random(seed);
			string ret = "";
			int nNextDigit,i;

			for (i=0 ; i< KEY_LENGTH; i++ )
			{
				nNextDigit = random_number.Next(36);
				if (nNextDigit < 10)
					ret+= Convert.ToChar(nNextDigit + '0');
				else
					ret+= Convert.ToChar(nNextDigit + 'A' - 10);
			}
			return ret;
		}

		/// <summary>
		/// Plain counterpart of SecureActivateProduct, with no master-key shortcut, no reply body
		/// and no fingerprint check; a Success code alone records activation.
		/// </summary>
		public ActivateResultEnum ActivateProduct(string product_key)
		{
			if (!this.IsValidKey(product_key))
				return ActivateResultEnum.InvalidKey;
			
			string[] message_content = GetActivationWordList(product_key, false);

			byte[] message = this.StringsToBytes(message_content, false);
			
			TCPConnector tcp = null;
			
			IPEndPoint endpoint;
			try
			{
				endpoint = new IPEndPoint(Dns.GetHostByName(strServerAddress).AddressList[0], nServerPort);
				tcp = new TCPConnector(endpoint);
				if (!tcp.SendMessage(message)) return ActivateResultEnum.SeverAccessFail;
			}
			catch
			{
				return ActivateResultEnum.SeverAccessFail;
			}

			byte[] response = new byte[2];
			if (tcp.read_TCPstream(2,response) < 0) return ActivateResultEnum.ServerNoResponse;

			short response_code = Utility.BytesToShort(response[0], response[1]);
			ActivateResultEnum ret;
			switch((ServerActivateResponseEnum)response_code)
			{
				case ServerActivateResponseEnum.Success:
					ret  = ActivateResultEnum.Success;
					break;
				case ServerActivateResponseEnum.DatabaseAccessFail:
					ret  = ActivateResultEnum.DatabaseAccessFail;
					break;
				
				case ServerActivateResponseEnum.TooManyActivations:
					ret  = ActivateResultEnum.TooManyActivations;
					break;
				
				case ServerActivateResponseEnum.InvalidKey:
					ret  = ActivateResultEnum.InvalidKey;
					break;
				case ServerActivateResponseEnum.Success_TrialKey:
					ret  = ActivateResultEnum.Success_TrialKey;
					break;

				default:
					Utility.MessageBoxException("Unrecognized Activate Reponse " + response_code);
					ret  = ActivateResultEnum.UnrecognizedResponse;
					break;
			}
			
			tcp.CloseConnection();

			if (ret == ActivateResultEnum.Success)
			{
				if (!SetProductActivated())
					ret = ActivateResultEnum.UpdateLocalRegistryFail;
			}
			return ret;
		}

		/// <summary>
		/// True if the Registered value exists, with any content, in either hive; a LocalMachine
		/// key without the value falls through to CurrentUser. Exceptions such as access denied are
		/// swallowed and count as not found.
		/// </summary>
		public bool IsProductRegistered()
		{
			if (bRegistryToLocalMachine)
			try
			{
					RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object product_registered = QUAVEVEXKey.GetValue("Registered");
							if (product_registered!=null) return true;
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}

			try
			{
					RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object product_registered = QUAVEVEXKey.GetValue("Registered");
							if (product_registered!=null) return true;
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Stores the product version as the Registered value, machine-wide first and then per user
		/// if that throws or CreateSubKey returns null; reaching the fallback clears
		/// bRegistryToLocalMachine for the rest of this instance's life.
		/// </summary>
		public bool SetProductRegistered()
		{
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("Registered", strProductVersion);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			bRegistryToLocalMachine = false;

			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("Registered", strProductVersion);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Deletes Registered from both hives, trying LocalMachine only while the flag is set.
		/// Returns true if either key opened writable, even when there was no value to delete.
		/// </summary>
		public bool ClearProductRegistered()
		{
			bool flag = false;
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key, true);	
				if (QUAVEVEXKey!=null)
				{
					try
					{
						if (QUAVEVEXKey.GetValue("Registered")!=null)
							QUAVEVEXKey.DeleteValue("Registered");
						flag = true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key, true);	
				if (QUAVEVEXKey!=null)
				{
					try
					{
						if (QUAVEVEXKey.GetValue("Registered")!=null)
							QUAVEVEXKey.DeleteValue("Registered");
						flag = true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			return flag;
		}

		/// <summary>
		/// Re-encrypts the fingerprint and compares it with the stored HardwareCertificate;
		/// Encryptor uses a fixed passphrase, salt and IV, so the same fingerprint always gives the
		/// same Base64 text. The stored Activated version must also have a major number at least
		/// that of the running version, so an activation written by an older major version fails.
		/// </summary>
		public bool IsProductActivated()
		{
			if (strHardwareCertificate == null) strHardwareCertificate = GetHardwareCertificate();
			string encrypted_certificate = Encryptor(strHardwareCertificate,	//plain text
									strPassPhrase,						// Passphrase
									strProductName,							// salt value
									strHashAlgorithm,						//Hash Algorithm
									nPasswordIterations,					// Password Iterations
									strInitVector,							// Initialization Vector
									nKeySize);								// Key size

			// FIRST, TRY CONSULT LOCAL MACHINE REGISTRY, IF IT HAS PERMISSION ACCESS
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key);	
				if (QUAVEVEXKey!=null)
				{
					try
					{
						// Once both values exist in LocalMachine the answer is final, and a false
						// result there is not retried against CurrentUser.
						object product_version = QUAVEVEXKey.GetValue("Activated");
						object hardware_certificate = QUAVEVEXKey.GetValue("HardwareCertificate");
						// ACTIVATION KEY NEEDS TO BE UPGRADED WHEN DOING MAJOR UPGRADE		
						if (product_version!=null && hardware_certificate!=null)
							return (Utility.GetMajorVersionNumber(product_version.ToString()) >= Utility.GetMajorVersionNumber(this.strProductVersion) 
								&& encrypted_certificate ==  hardware_certificate.ToString());
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}
			// SECOND, IT DOESN'T HAVE LOCAL MACHINE REGISTRY PERMISSION, THEN CHECK THE USER REGISTRY
			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key);	
				if (QUAVEVEXKey!=null)
				{
					try
					{
						object product_version = QUAVEVEXKey.GetValue("Activated");
						object hardware_certificate = QUAVEVEXKey.GetValue("HardwareCertificate");
						// ACTIVATION KEY NEEDS TO BE UPGRADED WHEN DOING MAJOR UPGRADE		
						if (product_version!=null && hardware_certificate!=null)
							return (Utility.GetMajorVersionNumber(product_version.ToString()) >= Utility.GetMajorVersionNumber(this.strProductVersion)
								&& encrypted_certificate ==  hardware_certificate.ToString());
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Writes Activated (the current version) and the encrypted fingerprint, machine-wide first
		/// and then per user. Unlike the other setters it reports each exception through
		/// Utility.MessageBoxException before moving on.
		/// </summary>
		public bool SetProductActivated()
		{
			if (strHardwareCertificate == null) strHardwareCertificate = GetHardwareCertificate();
			// FIRST, TRY CONSULT LOCAL MACHINE REGISTRY, IF IT HAS PERMISSION ACCESS
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						// Activated is written before the certificate; if the second SetValue
						// throws, Activated stays in LocalMachine and the fallback writes both
						// values per user.
						QUAVEVEXKey.SetValue("Activated", strProductVersion);
						string encrypted_certificate = Encryptor(strHardwareCertificate,	//plain text
							strPassPhrase,						// Passphrase
							strProductName,								// salt value
							strHashAlgorithm,						//Hash Algorithm
							nPasswordIterations,					// Password Iterations
							strInitVector,							// Initialization Vector
							nKeySize);								// Key size
						QUAVEVEXKey.SetValue("HardwareCertificate", encrypted_certificate);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch(Exception e)
			{
				Utility.MessageBoxException(e.Message);
			}
			// SECOND, IF IT DOESN'T HAVE LOCAL MACHINE REGISTRY PERMISSION, THEN USE THE USER REGISTRY
			bRegistryToLocalMachine = false;

			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("Activated", strProductVersion);
						string encrypted_certificate = Encryptor(strHardwareCertificate,	//plain text
							strPassPhrase,						// Passphrase
							strProductName,								// salt value
							strHashAlgorithm,						//Hash Algorithm
							nPasswordIterations,					// Password Iterations
							strInitVector,							// Initialization Vector
							nKeySize);								// Key size
						QUAVEVEXKey.SetValue("HardwareCertificate", encrypted_certificate);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch(Exception e)
			{
				Utility.MessageBoxException(e.Message);
			}
			return false;
		}
		
		/// <summary>
		/// Removes Activated and HardwareCertificate from both hives; the result follows the same
		/// rule as ClearProductRegistered.
		/// </summary>
		public bool ClearProductActivated()
		{
			bool flag = false;
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key, true);	
				if (QUAVEVEXKey!=null)
				{
					try
					{
						if (QUAVEVEXKey.GetValue("Activated")!=null)
							QUAVEVEXKey.DeleteValue("Activated");
						if (QUAVEVEXKey.GetValue("HardwareCertificate")!=null)
							QUAVEVEXKey.DeleteValue("HardwareCertificate");
						flag = true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key, true);		
				if (QUAVEVEXKey!=null)
				{
					try
					{
						if (QUAVEVEXKey.GetValue("Activated")!=null)
							QUAVEVEXKey.DeleteValue("Activated");
						if (QUAVEVEXKey.GetValue("HardwareCertificate")!=null)
							QUAVEVEXKey.DeleteValue("HardwareCertificate");
						flag = true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			return flag;
		}

		/// <summary>
		/// Returns the stored TrialStartDate parsed back from its long-date text, so the time of
		/// day is lost. If no value is found or parsing throws, the start date is reset and
		/// DateTime.Now is returned, so the first call starts the trial.
		/// </summary>
		public DateTime GetTrialStartDate()
		{
			if (bRegistryToLocalMachine)
			try
			{
					RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object date = QUAVEVEXKey.GetValue("TrialStartDate");
							// Convert.ToDateTime parses with the current culture, which matches
							// the ToLongDateString text only when that text was written under the
							// same culture.
							if (date!=null) return Convert.ToDateTime(date);
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}

			// Reached when the flag is clear, the LocalMachine key or value is missing, or reading
			// there threw.
			try
			{
					RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object date = QUAVEVEXKey.GetValue("TrialStartDate");
							if (date!=null) return Convert.ToDateTime(date);
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}

			// The reset's result is not checked; the returned DateTime.Now keeps its time of day,
			// while the stored value reads back as midnight.
			this.ResetTrialStartDate();
			return DateTime.Now;
		}

		/// <summary>
		/// Writes today's long-date text; a later GetTrialStartDate reads it as midnight of that
		/// day.
		/// </summary>
		public bool ResetTrialStartDate()
		{
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("TrialStartDate", DateTime.Now.ToLongDateString());
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			bRegistryToLocalMachine = false;

			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("TrialStartDate", DateTime.Now.ToLongDateString());
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Same lookup as GetTrialStartDate, but when nothing is stored it returns new DateTime(0),
		/// equal to DateTime.MinValue, and writes nothing.
		/// </summary>
		public DateTime GetLastReminderDate()
		{
			if (bRegistryToLocalMachine)
			try
			{
					RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object date = QUAVEVEXKey.GetValue("LastReminderDate");
							if (date!=null) return Convert.ToDateTime(date);

						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}

			try
			{
					RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object date = QUAVEVEXKey.GetValue("LastReminderDate");
							if (date!=null) return Convert.ToDateTime(date);

						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}
			return new DateTime(0);
		}

		/// <summary>
		/// Only the date part is stored, as long-date text, so the time of day in date is dropped.
		/// </summary>
		public bool SetLastReminderDate(DateTime date)
		{
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("LastReminderDate", date.ToLongDateString());
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			bRegistryToLocalMachine = false;

			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("LastReminderDate", date.ToLongDateString());
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Returns the stored counter; when none exists it stores nDefaultTimes and returns it, so
		/// the default is applied once and later calls see whatever SetTrialRemainingTimes last
		/// wrote.
		/// </summary>
		public int GetTrialRemainingTimes(int nDefaultTimes)
		{
			if (bRegistryToLocalMachine)
			try
			{
					RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object value = QUAVEVEXKey.GetValue("TrialRemainingTimes");
							if (value!=null) return Convert.ToInt32(value);
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}

			try
			{
					RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object value = QUAVEVEXKey.GetValue("TrialRemainingTimes");
							if (value!=null) return Convert.ToInt32(value);
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}
			// Written back through the setter, which may itself clear bRegistryToLocalMachine.
			SetTrialRemainingTimes(nDefaultTimes);
			return nDefaultTimes;
		}

		/// <summary>
		/// Writes an int, which the registry stores as a DWORD; the getter reads it back with
		/// Convert.ToInt32.
		/// </summary>
		public bool SetTrialRemainingTimes(int times)
		{
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("TrialRemainingTimes", times);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			bRegistryToLocalMachine = false;

			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("TrialRemainingTimes", times);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}
			return false;
		}
		/// <summary>
		/// Returns 0 when no value exists, without writing one.
		/// </summary>
		public int GetLastReminderTimes()
		{
			if (bRegistryToLocalMachine)
			try
			{
					RegistryKey QUAVEVEXKey = Registry.LocalMachine.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object value = QUAVEVEXKey.GetValue("LastReminderTimes");
							if (value!=null) return Convert.ToInt32(value);
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}

			try
			{
					RegistryKey QUAVEVEXKey = Registry.CurrentUser.OpenSubKey(registry_key);	
					if (QUAVEVEXKey!=null)
					{
						try
						{
							object value = QUAVEVEXKey.GetValue("LastReminderTimes");
							if (value!=null) return Convert.ToInt32(value);
						}
						finally
						{
							QUAVEVEXKey.Close();
						}
					}
			}
			catch
			{
			}
			return 0;
		}

		public bool SetLastReminderTimes(int times)
		{
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey QUAVEVEXKey = Registry.LocalMachine.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("LastReminderTimes", times);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}

			bRegistryToLocalMachine = false;
			try
			{
				RegistryKey QUAVEVEXKey = Registry.CurrentUser.CreateSubKey(registry_key);
				if (QUAVEVEXKey!=null)
				{
					try
					{
						QUAVEVEXKey.SetValue("LastReminderTimes", times);
						return true;
					}
					finally
					{
						QUAVEVEXKey.Close();
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Fills ten profile fields from registration_profile_key, each defaulting to "" when
		/// absent. If the LocalMachine key opens, its values are returned at once; otherwise the
		/// CurrentUser values are used, and if neither key exists every output stays "".
		/// </summary>
		public void GetRegistrationProfile(
			out string first_name,
			out string last_name,
			out string street_address,
			out string city,
			out string state,
			out string zip_code,
			out string email_address,
			out string phone_number,
			out string company_name,
			out string working_title)
		{
			// out parameters must be assigned on every path, and these defaults cover the cases
			// where no key opens.
			first_name = "";
			last_name = "";
			street_address ="";
			city = "";
			state = "";
			zip_code = "";
			email_address = "";
			phone_number = "";
			company_name = "";
			working_title = "";
			
			
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(registration_profile_key);
				if (regKey !=null)
				{
					try
					{
						first_name = regKey.GetValue("regFirstName", "").ToString();
						last_name = regKey.GetValue("regLastName", "").ToString();
						street_address = regKey.GetValue("regStreetAddress", "").ToString();
						city = regKey.GetValue("regCity", "").ToString();
						state = regKey.GetValue("regState", "").ToString();
						zip_code = regKey.GetValue("regZipCode", "").ToString();
						email_address = regKey.GetValue("regEmailAddress", "").ToString();
						phone_number = regKey.GetValue("regPhoneNumber", "").ToString();
						company_name = regKey.GetValue("regCompanyName", "").ToString();
						working_title = regKey.GetValue("regWorkTitle", "").ToString();
						return;
					}
					finally
					{
						regKey.Close();
					}
				}
			}
			catch
			{
			}
			try
			{
				RegistryKey regKey = Registry.CurrentUser.OpenSubKey(registration_profile_key);
				if (regKey !=null)
				{
					try
					{
						first_name = regKey.GetValue("regFirstName", "").ToString();
						last_name = regKey.GetValue("regLastName", "").ToString();
						street_address = regKey.GetValue("regStreetAddress", "").ToString();
						city = regKey.GetValue("regCity", "").ToString();
						state = regKey.GetValue("regState", "").ToString();
						zip_code = regKey.GetValue("regZipCode", "").ToString();
						email_address = regKey.GetValue("regEmailAddress", "").ToString();
						phone_number = regKey.GetValue("regPhoneNumber", "").ToString();
						company_name = regKey.GetValue("regCompanyName", "").ToString();
						working_title = regKey.GetValue("regWorkTitle", "").ToString();
					}
					finally
					{
						regKey.Close();
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes all ten profile values as strings, machine-wide first and then per user with the
		/// hive flag cleared. RegistryKey.SetValue throws on a null value, so a null argument makes
		/// both attempts fail and the method returns false.
		/// </summary>
		public bool SetRegistrationProfile(
			string first_name,
			string last_name,
			string street_address,
			string city,
			string state,
			string zip_code,
			string email_address,
			string phone_number,
			string company_name,
			string working_title)
		{
			if (bRegistryToLocalMachine)
			try
			{
				RegistryKey regKey = Registry.LocalMachine.CreateSubKey(registration_profile_key);
				if (regKey !=null)
				{
					try
					{
						regKey.SetValue("regFirstName", first_name);
						regKey.SetValue("regLastName", last_name);
						regKey.SetValue("regStreetAddress", street_address);
						regKey.SetValue("regCity", city);
						regKey.SetValue("regState", state);
						regKey.SetValue("regZipCode", zip_code);
						regKey.SetValue("regEmailAddress", email_address);
						regKey.SetValue("regPhoneNumber", phone_number);
						regKey.SetValue("regCompanyName", company_name);
						regKey.SetValue("regWorkTitle", working_title);
						return true;
					}
					finally
					{
						regKey.Close();
					}
				}
			}
			catch
			{
			}
			bRegistryToLocalMachine = false;
			try
			{
				RegistryKey regKey = Registry.CurrentUser.CreateSubKey(registration_profile_key);
				if (regKey !=null)
				{
					try
					{
						regKey.SetValue("regFirstName", first_name);
						regKey.SetValue("regLastName", last_name);
						regKey.SetValue("regStreetAddress", street_address);
						regKey.SetValue("regCity", city);
						regKey.SetValue("regState", state);
						regKey.SetValue("regZipCode", zip_code);
						regKey.SetValue("regEmailAddress", email_address);
						regKey.SetValue("regPhoneNumber", phone_number);
						regKey.SetValue("regCompanyName", company_name);
						regKey.SetValue("regWorkTitle", working_title);
						return true;
					}
					finally
					{
						regKey.Close();
					}
				}
			}
			catch
			{
			}
			return false;
		}
		#endregion 

		/// <summary>
		/// Encrypt specified plaintext using Rijndael symmetric key algorithm
		/// and return results as a base64-encoded string.
		/// </summary>			
		/// <param name="plainText">
		/// Plaintext value to be encrypted.
		/// </param>
		/// <param name="passPhrase">
		/// Passphrase from which a pseudo-random password will be derived.
		/// The derived password will be used to generate the encryption key.
		/// Passphrase can be any string.
		/// </param>
		/// <param name="saltValue">
		/// Salt value used along with passphrase to generate password. Salt can
		/// be any string.
		/// </param>
		/// <param name="hashAlgorithm">
		/// Hash algorithm used to generate password. Allowed values are: "MD5" and
		/// "SHA1". SHA1 hashes are a bit slower, but more secure than MD5 hashes.
		/// </param>
		/// <param name="passwordIterations">
		/// Number of iterations used to generate password. One or two iterations
		/// should be enough.
		/// </param>
		/// <param name="initVector">
		/// Initialization vector (or IV). This value is required to encrypt the
		/// first block of plaintext data. For RijndaelManaged class IV must be 
		/// exactly 16 ASCII characters long.
		/// </param>
		/// <param name="keySize">
		/// Size of encryption key in bits. Allowed values are: 128, 192, and 256. 
		/// Longer keys are more secure than shorter keys.
		/// </param>
		/// <returns>
		/// Encrypted value formatted as a base64-encoded string.
		/// </returns>
		private string Encryptor(string plainText,
									string passPhrase,
									string saltValue,
									string hashAlgorithm,
									int passwordIterations,
									string initVector,
									int keySize)
		{
			// Convert strings into byte arrays.
			// Let us assume that strings only contain ASCII codes.
			// If strings include Unicode characters, use Unicode, UTF7, or UTF8 
			// encoding.
			byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
			// A 20-byte fingerprint is padded under RijndaelManaged's default PKCS7 padding and
			// 128-bit block to 32 bytes, which gives 44 Base64 characters. Using the product name
			// as the salt gives each product a different key even when the passphrase is the same.
			byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

			// Convert our plaintext into a byte array.
			// Let us assume that plaintext contains UTF8-encoded characters.
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

			// First, we must create a password, from which the key will be derived.
			// This password will be generated from the specified passphrase and 
			// salt value. The password will be created using the specified hash 
			// algorithm. Password creation can be done in several iterations.
			PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, 
					saltValueBytes, 
					hashAlgorithm, 
					passwordIterations);

			// Use the password to generate pseudo-random bytes for the encryption
			// key. Specify the size of the key in bytes (instead of bits).
			byte[] keyBytes = password.GetBytes(keySize / 8);

			// Create uninitialized Rijndael encryption object.
			RijndaelManaged symmetricKey = new RijndaelManaged();
      
			// It is reasonable to set encryption mode to Cipher Block Chaining
			// (CBC). Use default options for other symmetric key parameters.
			symmetricKey.Mode = CipherMode.CBC;     

			// Generate encryptor from the existing key bytes and initialization 
			// vector. Key size will be defined based on the number of the key 
			// bytes.
			ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, 
													initVectorBytes);

			// Define memory stream which will be used to hold encrypted data.
			MemoryStream memoryStream = new MemoryStream();        

			// Define cryptographic stream (always use Write mode for encryption).
			CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor,
					CryptoStreamMode.Write);

			// Start encrypting.
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

			// Finish encrypting.
			cryptoStream.FlushFinalBlock(); 
 
			// Convert our encrypted data from a memory stream into a byte array.
			byte[] cipherTextBytes = memoryStream.ToArray();

			// Close both streams.
			memoryStream.Close();
			cryptoStream.Close();

			// Convert encrypted data into a base64-encoded string.
			string encoded = Convert.ToBase64String(cipherTextBytes);
            
			// Return encrypted string.
			return encoded;
		}
	}
}
