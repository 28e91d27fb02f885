/*
 * Declares the carrier names that the options dialog lists as display text in enum order, plus a
 * static lookup field from string to int.
 */
using Microsoft.Win32; 
using Microsoft.Office.Interop.Outlook; 

using System.Windows.Forms; 
using System.Collections.Generic;

namespace Soldevio 
{
    public enum MobileCarrierEnum
    {
        ATT=0, AllTel, Arch, Cingular, MetroCall, NexTel, Quest, SBC, 
        Sprint, TMobile, Verizon, VoiceStream, WebLinK
    }

    class Mobile_Carrier
    {
        internal static Dictionary<string, int> MapUsaToMobileService;
    }
}
