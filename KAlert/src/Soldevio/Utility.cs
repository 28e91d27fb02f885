namespace Soldevio
{
    /// <summary>
    /// K'Alert's helpers: all of QUAVEVEX.Utility, and the two that only K'Alert needs.
    /// </summary>
    public class Utility : QUAVEVEX.Utility
    {
        /// <summary>
        /// extracts only the digits of the input
        /// </summary>
        /// <param name="input">input (e.g. (555) 123-4567)</param>
        /// <returns>the digits (e.g. 5551234567)</returns>
        public static string ExtractAllDigits(string input)
        {
            string output = "";

            for (int i = 0; i < input.Length; i++)
                if (char.IsDigit(input[i]))
                    output += input[i];

            return output;
        }

        /// <summary>
        /// returns the e-mail address that the carrier delivers as a text message to the phone
        /// </summary>
        /// <param name="carrier">carrier, a MobileCarrierEnum name</param>
        /// <param name="phone_number">10-digit phone number</param>
        /// <returns>the address at the carrier's e-mail-to-text gateway; "" for an unknown carrier</returns>
        public static string GetTextMessageEmail(string carrier, string phone_number)
        {
            string gateway;
            switch (carrier)
            {
                case "ATT": gateway = "txt.att.net"; break;
                case "AllTel": gateway = "message.alltel.com"; break;
                case "Arch": gateway = "archwireless.net"; break;
                case "Cingular": gateway = "cingularme.com"; break;
                case "MetroCall": gateway = "page.metrocall.com"; break;
                case "NexTel": gateway = "messaging.nextel.com"; break;
                case "Quest": gateway = "qwestmp.com"; break;
                case "SBC": gateway = "paging.acswireless.com"; break;
                case "Sprint": gateway = "messaging.sprintpcs.com"; break;
                case "TMobile": gateway = "tmomail.net"; break;
                case "Verizon": gateway = "vtext.com"; break;
                case "VoiceStream": gateway = "voicestream.net"; break;
                case "WebLinK": gateway = "airmessage.net"; break;
                default: return "";
            }
            return phone_number + "@" + gateway;
        }
    }
}
