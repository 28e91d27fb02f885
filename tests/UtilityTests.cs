/*
 * Checks the static QUAVEVEX Utility helpers: log writing filtered by the nLogOption bit mask,
 * message boxes caught and closed through Dialogs with the lines they log, input validators, phone
 * number and product key formatting, and little-endian conversions between shorts and bytes.
 */
using System;
using System.IO;
using QUAVEVEX;
using Xunit;

public class UtilityTests
{
	[Fact]
	public void LogsOnlyTheCategoriesInTheMaskAndPopUpsLogAllButSimple()
	{
		Utility.SetupLogFileName();
		// The daily log file name carries the month and day as four digits.
		string log = Utility.AppDataDirectory + string.Format("QUAVEVEXLog_{0:MMdd}.txt", DateTime.Now);
		// A fresh tag keeps lines from earlier runs in the same daily file from matching.
		string tag = Guid.NewGuid().ToString("N");
		// nLogOption is shared static state, so it is restored in finally.
		int saved = Utility.nLogOption;
		try
		{
			// Mask 10: the asserts below show operation and debug are logged, while exception,
			// trace and SQL are not.
			Utility.nLogOption = 2 | 8;
			Utility.LogWritingOperation("operation " + tag);
			Utility.LogWritingDebug("debug " + tag);
			Utility.LogWritingException("exception " + tag);
			Utility.LogWritingTrace("trace " + tag);
			Utility.LogWritingSQLCommand("sql " + tag);
			// 65535 sets every bit, so only the popups' own rules decide what is logged; the
			// simple popup logs nothing.
			Utility.nLogOption = 65535;
			var captions = Dialogs.Run(() =>
			{
				Utility.MessageBoxException("popup exception " + tag);
				Utility.MessageBoxAssertion("popup assertion " + tag);
				Utility.MessageBoxSimple("popup simple " + tag);
				Utility.MessageBoxOperation("popup operation " + tag);
			}, form => form.Close());
			Assert.Equal(new[] { "QUAVEVEX Exception", "QUAVEVEX Assertion Failure", "QUAVEVEX Message", "QUAVEVEX Operation" }, captions);
		}
		finally
		{
			Utility.nLogOption = saved;
		}
		string text = File.ReadAllText(log);
		Assert.Contains("Operation: operation " + tag, text);
		Assert.Contains("Debug: debug " + tag, text);
		Assert.DoesNotContain("Exception: exception " + tag, text);
		Assert.DoesNotContain("trace " + tag, text);
		Assert.DoesNotContain("sql " + tag, text);
		Assert.Contains("Exception: Message Popup : popup exception " + tag, text);
		Assert.Contains("Exception: Assertion Failure : popup assertion " + tag, text);
		Assert.Contains("Operation: Popup : popup operation " + tag, text);
		Assert.DoesNotContain("popup simple " + tag, text);
	}

	[Fact]
	public void InputChecks()
	{
		Assert.True(Utility.IsAllDigit("0123"));
		// Empty and null both count as not all digits.
		Assert.False(Utility.IsAllDigit(""));
		Assert.False(Utility.IsAllDigit(null));
		Assert.False(Utility.IsAllDigit("12a"));

		// An address needs exactly four parts, each a number from 0 to 255.
		Assert.True(Utility.IsValidIPAddress("0.10.255.99"));
		Assert.False(Utility.IsValidIPAddress("256.1.1.1"));
		Assert.False(Utility.IsValidIPAddress("1.2.3"));
		Assert.False(Utility.IsValidIPAddress("1..2.3"));
		Assert.False(Utility.IsValidIPAddress("1.2.3.-4"));
		Assert.False(Utility.IsValidIPAddress(null));

		Assert.True(Utility.IsValidEmailAddress("a@b"));
		Assert.False(Utility.IsValidEmailAddress("a@b@c"));
		Assert.False(Utility.IsValidEmailAddress(" @b"));
		Assert.False(Utility.IsValidEmailAddress("ab"));

		Assert.True(Utility.IsValidWord("Anna"));
		Assert.False(Utility.IsValidWord("Anna Lee"));
		Assert.False(Utility.IsValidWord(""));
		Assert.True(Utility.HasLetter("12b"));
		Assert.False(Utility.HasLetter("12-3"));
		Assert.False(Utility.HasLetter(null));

		Assert.Equal(1, Utility.GetMajorVersionNumber("1.3.4"));
		Assert.Equal(12, Utility.GetMajorVersionNumber("12"));
		// Gives -1 when the text before the first dot is not a number, or is blank or null.
		Assert.Equal(-1, Utility.GetMajorVersionNumber("v1.2"));
		Assert.Equal(-1, Utility.GetMajorVersionNumber(" "));
		Assert.Equal(-1, Utility.GetMajorVersionNumber(null));
	}

	[Fact]
	public void Formatting()
	{
		Assert.Equal("(555) 123-4567", Utility.FormattedPhoneNumber("5551234567"));
		// Only ten digits get the (555) 123-4567 layout; nine come back unchanged.
		Assert.Equal("555123456", Utility.FormattedPhoneNumber("555123456"));
		Assert.Equal("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", Utility.FormattedProductKey("ABCDEFGHIJKLMNOPQRSTUVWXY"));
		// Twenty-five characters are grouped in fives with dashes; a shorter key is left as it is.
		Assert.Equal("ABCD", Utility.FormattedProductKey("ABCD"));
		// Spaces and dashes are dropped from the key.
		Assert.Equal("ABCDE12345", Utility.ExtractProductKey(" abcde-12345 ".ToUpper()));
		Assert.Equal("cba", Utility.ReverseString("abc"));
		Assert.Equal("", Utility.ReverseString(""));
	}

	[Fact]
	public void ByteConversions()
	{
		// The low byte comes first: 0x1234 gives 0x34, 0x12.
		Assert.Equal(new byte[] { 0x34, 0x12 }, Utility.ShortToBytes(0x1234));
		byte lsb, msb;
		// -2 in two's complement is 0xFFFE, so lsb is 0xFE and msb is 0xFF.
		Utility.ShortToBytes(-2, out lsb, out msb);
		Assert.Equal(new byte[] { 0xFE, 0xFF }, new[] { lsb, msb });
		Assert.Equal(0x1234, Utility.BytesToShort(0x34, 0x12));
		Assert.Equal(-1, Utility.BytesToShort(0xFF, 0xFF));
		// Each byte becomes two uppercase hex digits followed by a space.
		Assert.Equal("0A FF ", Utility.BytesToString(new byte[] { 0x0A, 0xFF }));
		// Each character becomes its code: 'A' is 65 and '0' is 48.
		Assert.Equal(new byte[] { 65, 48 }, Utility.StringToBytes("A0"));
	}
}
