using System;
using System.IO;
using System.Windows.Forms;

namespace QUAVEVEX
{
    /// <summary>
    /// Static helpers for logging, warning popups, input checks and byte conversion.
    /// SetupLogFileName must run before any logging, or LogFileName is null and every write is
    /// silently dropped.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Bit mask of enabled log categories: 1 exception, 2 operation, 4 trace, 8 debug, 32 SQL
        /// command. The default 65535 turns all of them on; clearing a bit disables that category.
        /// </summary>
        public static int nLogOption = 65535;
        /// <summary>
        /// Serializes appends so concurrent threads do not interleave lines or collide on opening
        /// the same file.
        /// </summary>
        private static object log_lock_obj = new object();

        /// <summary>
        /// App Data Directory Path
        /// </summary>
        public static string AppDataDirectory;
        private static string LogFileName;
        public static void SetupLogFileName()
        {
            // Trailing backslash is required because the log file name is appended by plain
            // concatenation.
            AppDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Ixlarex\\QUAVEVEX\\";
            try
            {
                Directory.CreateDirectory(AppDataDirectory);
            }
            catch
            {
                // The fallback is the application-data folder itself, with the same trailing
                // backslash.
                AppDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\";
            }

            // The name is fixed at setup time from month and day only, e.g. March 5 gives
            // QUAVEVEXLog_0305.txt. A session running past midnight keeps writing the old file, and
            // the same date in a later year appends to the same file.
            DateTime now = DateTime.Now;
            LogFileName = AppDataDirectory + string.Format("QUAVEVEXLog_{0}{1}.txt", now.Month.ToString("d2"), now.Day.ToString("d2"));
        }


        static void QUAVEVEXMessageBox(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// QUAVEVEX exception message popup function
        /// This function logs the message.
        /// </summary>
        /// <param name="message">message</param>
        public static void MessageBoxException(string message)
        {
            QUAVEVEXMessageBox(message, "QUAVEVEX Exception");
            // Logged only when bit 1 of nLogOption is set; the popup shows regardless.
            LogWritingException("Message Popup : " + message);
        }

        /// <summary>
        ///  QUAVEVEX Assertion failure message popup function
        ///  This function logs the message.
        /// </summary>
        /// <param name="message">message</param>
        public static void MessageBoxAssertion(string message)
        {
            QUAVEVEXMessageBox(message, "QUAVEVEX Assertion Failure");
            LogWritingException("Assertion Failure : " + message);
        }

        /// <summary>
        /// QUAVEVEX simple message popup function
        /// This function does not log the message.
        /// </summary>
        /// <param name="message">message</param>
        public static void MessageBoxSimple(string message)
        {
            QUAVEVEXMessageBox(message, "QUAVEVEX Message");
        }

        /// <summary>
        /// QUAVEVEX operation message popup function
        /// This function logs the message.
        /// </summary>
        /// <param name="message">message</param>
        public static void MessageBoxOperation(string message)
        {
            QUAVEVEXMessageBox(message, "QUAVEVEX Operation");
            LogWritingOperation("Popup : " + message);
        }


        /// <summary>
        /// Private log writing function
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="bMillisecond">true if we need millisecond information</param>
        /// <param name="prefix">prefix</param>
        static void LogWriting(string message, bool bMillisecond, string prefix)
        {
            // All writes, including failures, happen inside the lock so the file handle is never
            // shared.
            lock (log_lock_obj)
            {
                try
                {
                    // Opens in append mode each call so the file is closed between writes and can
                    // be read while the program runs.
                    using (StreamWriter sw = new StreamWriter(LogFileName, true))
                    {
                        // DateTime.Now is read once, so the milliseconds belong to the same
                        // second as the HH:mm:ss part.
                        DateTime now = DateTime.Now;
                        string str = now.ToString("HH:mm:ss");
                        if (bMillisecond)
                            str += "." + now.Millisecond.ToString("d3");

                        str += " " + prefix + ": " + message;
                        sw.WriteLine(str);

                        // The using block closes the writer even when writing throws; the empty
                        // catch means logging never throws to callers.
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Logging function for exception logging
        /// </summary>
        /// <param name="message">message</param>
        public static void LogWritingException(string message)
        {
            // Bit 16 is not checked by any writer shown here.
            if ((nLogOption & 1) != 0)
            {
                LogWriting(message, false, "Exception");
            }
        }


        /// <summary>
        /// Logging function for operation logging
        /// </summary>
        /// <param name="message">message</param>
        public static void LogWritingOperation(string message)
        {
            if ((nLogOption & 2) != 0)
            {
                LogWriting(message, false, "Operation");
            }
        }

        /// <summary>
        /// Logging function for trace logging
        /// </summary>
        /// <param name="message">message</param>
        public static void LogWritingTrace(string message)
        {
            if ((nLogOption & 4) != 0)
            {
                LogWriting(message, true, "Trace");
            }
        }

        /// <summary>
        /// Logging function for debug logging
        /// </summary>
        /// <param name="message">message</param>
        public static void LogWritingDebug(string message)
        {
            if ((nLogOption & 8) != 0)
            {
                LogWriting(message, false, "Debug");
            }
        }


        /// <summary>
        /// Logging function for SQL command logging
        /// </summary>
        /// <param name="message">message</param>
        public static void LogWritingSQLCommand(string message)
        {
            if ((nLogOption & 32) != 0)
            {
                LogWriting(message, false, "SQL Command");
            }
        }



        /// <summary>
        /// determines if the input is all digit or not.
        /// </summary>
        /// <param name="input">input string</param>
        /// <returns>true if all digit</returns>
        public static bool IsAllDigit(string input)
        {
            // Empty or null input is not all digits.
            if (input == null || input == "")
                return false;

            for (int i = 0; i < input.Length; i++)
                if (!char.IsDigit(input[i]))
                    return false;

            return true;
        }


        /// <summary>
        /// determines if the input is valid IP address
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>true if the input is valid IP address</returns>
        public static bool IsValidIPAddress(string input)
        {
            if (input == null)
                return false;

            string[] vals = input.Split('.');

            if (vals.Length != 4)
                return false;

            // check digit and range
            int i;
            for (i = 0; i < 4; i++)
            {
                if (vals[i].Length > 3 || vals[i].Length < 1 || !IsAllDigit(vals[i]))
                    return false;

                // Length is at most 3 and all digits, so the value stays within int range; only
                // the upper bound can fail.
                int n = Convert.ToInt32(vals[i]);
                if (n < 0 || n > 255)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// determines if the input is valid email address
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>true if the input is valid email address</returns>
        public static bool IsValidEmailAddress(string input)
        {
            if (input == null)
                return false;

            // Only checks for exactly one '@' with non-blank text on both sides; "a@b" passes and
            // spaces are not rejected.
            string[] vals = input.Split('@');

            if (vals.Length != 2 || vals[0].Trim() == "" || vals[1].Trim() == "")
                return false;

            return true;
        }


        /// <summary>
        /// reverse input string
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>reverse string</returns>
        public static string ReverseString(string input)
        {
            string reverse = "";
            // Reverses UTF-16 code units, so surrogate pairs are split. Null input throws.
            for (int i = 0; i < input.Length; i++)
                reverse += input[input.Length - i - 1];
            return reverse;
        }


        /// <summary>
        /// get major version number from the input version string
        /// </summary>
        /// <param name="input">input (e.g. 1.3.4)</param>
        /// <returns>major number (e.g. 1). -1 if any error</returns>
        public static int GetMajorVersionNumber(string input)
        {
            // Returns -1 for null, blank or a non-numeric first part such as "v1.2".
            int nMajor = -1;
            if (input != null && input.Trim() != "")
            {
                // Split always yields at least one element, so vals[0] exists.
                string[] vals = input.Split('.');

                // at least one string
                if (vals.Length > 0)
                {
                    try
                    {
                        nMajor = Convert.ToInt32(vals[0]);
                    }
                    catch
                    {
                    }
                }
            }

            return nMajor;
        }

        /// <summary>
        /// returns formatted phone number
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>formatted phone number</returns>
        public static string FormattedPhoneNumber(string input)
        {
            // Only 10-character input is formatted, e.g. "5551234567" becomes "(555) 123-4567";
            // content is not checked to be digits. Null input throws.
            if (input.Length == 10)
            {
                return "(" + input.Substring(0, 3) + ") " + input.Substring(3, 3) + "-" + input.Substring(6, 4);
            }
            else
                return input;
        }

        /// <summary>
        /// checked if the input is valid word (=all alphabet)
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>true if all alphabet</returns>
        public static bool IsValidWord(string input)
        {
            // Null or empty is not a valid word; spaces, hyphens and apostrophes also fail.
            if (input == null || input == "")
                return false;

            for (int i = 0; i < input.Length; i++)
                if (!char.IsLetter(input[i]))
                    return false;

            return true;
        }
        /// <summary>
        /// checks if the input contains any letter or not
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>true if it contains any letter</returns>
        public static bool HasLetter(string input)
        {
            if (input == null)
                return false;

            for (int i = 0; i < input.Length; i++)
                if (char.IsLetter(input[i]))
                    return true;

            return false;
        }

        /// <summary>
        /// Format the given Secure Registration Key with '-'
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>With '-', If the length is not 25, returns the input itself</returns>
        public static string FormattedProductKey(string key)
        {
            // 25 characters become five groups of five joined by '-', e.g. "ABCDE...Y" gives
            // "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY". Null input throws.
            if (key.Length == 25)
            {
                return key.Substring(0, 5) + '-' + key.Substring(5, 5) + '-' + key.Substring(10, 5) + '-' + key.Substring(15, 5) + '-' + key.Substring(20, 5);
            }
            else
                return key;
        }

        /// <summary>
        /// Extracts only Alphabetics and numbers.
        /// Ignore any other kind letters
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>extracted value</returns>
        public static string ExtractProductKey(string input)
        {
            string output = "";

            // Strips separators such as '-' and spaces so a pasted key can be reformatted with
            // FormattedProductKey.
            for (int i = 0; i < input.Length; i++)
                if (char.IsDigit(input[i]) || char.IsLetter(input[i]))
                    output += input[i];

            return output;
        }

        /// <summary>
        /// Convert short to byte array
        /// </summary>
        /// <param name="number">number to convert</param>
        /// <returns>converted array</returns>
        public static byte[] ShortToBytes(short number)
        {
            byte[] m = new byte[2];
            // Little-endian order: byte 0 is the low byte, e.g. 0x1234 gives {0x34, 0x12};
            // negative values keep two's-complement bits.
            m[0] = (byte)number;
            m[1] = (byte)(number >> 8);

            return m;
        }

        /// <summary>
        /// Convert short to byte array
        /// </summary>
        /// <param name="id">id which needs to be converted</param>
        /// <param name="lsb">lower byte</param>
        /// <param name="msb">higher byte</param>
        public static void ShortToBytes(short id, out byte lsb, out byte msb)
        {
            lsb = (byte)id;
            msb = (byte)(id >> 8);
        }

        /// <summary>
        /// Convert byte array to displaying string
        /// </summary>
        /// <param name="msg">input byte array</param>
        /// <returns>converted string</returns>
        public static string BytesToString(byte[] msg)
        {
            string converted = "";

            // Each byte is two uppercase hex digits plus a space, including a trailing space, e.g.
            // {0x0A, 0xFF} gives "0A FF ".
            for (int i = 0; i < msg.Length; i++)
                converted += msg[i].ToString("X2") + " ";

            return converted;
        }

        /// <summary>
        /// Convert an ASCII string to byte array
        /// </summary>
        /// <param name="message">ASCII string to be converted</param>
        /// <returns>Converted byte array</returns>
        public static byte[] StringToBytes(string message)
        {
            byte[] converted = new byte[message.Length];

            for (int i = 0; i < message.Length; i++)
                converted[i] = (byte)message[i];

            return converted;
        }

        /// <summary>
        /// Convert lower/higher byte into short value
        /// </summary>
        /// <param name="lower_byte">Lower byte</param>
        /// <param name="higher_byte">Higher byte</param>
        /// <returns>conberted short</returns>
        public static short BytesToShort(byte lower_byte, byte higher_byte)
        {
            // Inverse of ShortToBytes: the high byte is shifted into bits 8-15 and the cast wraps,
            // e.g. (0x34, 0x12) gives 0x1234 and (0xFF, 0xFF) gives -1.
            return (short)(lower_byte + (higher_byte << 8));
        }

    }
}
