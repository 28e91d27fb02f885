using System.Security.Cryptography;

namespace QUAVEVEX
{
    /// <summary>
    /// Message type enumeration
    /// </summary>
    public enum MessageTypeEnum
    {
        /// <summary>
        /// Values are implicit and ordered, so inserting a member shifts every later value.
        /// </summary>
        Unknown = 0,
        Registration,
        Activation,
        Secure_Registration,
        Secure_Activation
    };

    /// <summary>
    /// Activate result enumeration - backward compatible
    /// </summary>
    public enum ServerActivateResponseEnum
    {
        /// <summary>
        /// Explicit values are fixed because they are exchanged with the server; add new codes at
        /// the end and never renumber.
        /// </summary>
        Success = 0,
        InvalidKey = 1,
        InvalidProduct = 2,
        TooManyActivations = 3,
        DatabaseAccessFail = 4,
        Success_TrialKey = 5,
    };

    /// <summary>
    /// Register result enumeration - backward compatible
    /// </summary>
    public enum ServerRegisterResponseEnum
    {
        /// <summary>
        /// Numbering differs from ServerActivateResponseEnum, so the same number means different
        /// results in the two enums.
        /// </summary>
        Success = 0,
        InvalidProduct = 1,
        DatabaseAccessFail = 2,
        SuccessWithKeyRequest = 3,
    };

    /// <summary>
    /// Register field enumeration
    /// </summary>
    public enum RegisterFieldEnum
    {
        /// <summary>
        /// Each member's name is sent as the field name ("Name=value"), so renaming a member
        /// changes the message.
        /// </summary>
        ProductName,
        ProductVersion,
        CustomerName,
        EmailAddress,
        ProductKey,
        CompanyName,
        Address,
        PhoneNumber,
        WorkingTitle,
        HardwareCertificate,
        HostName,
        RequestKey
    };

    /// <summary>
    /// Activate field enumeration
    /// </summary>
    public enum ActivateFieldEnum
    {
        ProductName,
        ProductVersion,
        ProductKey
    };

    /// <summary>
    /// USA state abbreviation enumeration
    /// </summary>
    public enum USAStatesAbbrevEnum
    {
        /// <summary>
        /// Values run in this order from 0 to 49; reordering changes every stored or transmitted
        /// value.
        /// </summary>
        AL = 0,
        AK, AZ, AR, CA, CO, CT, DE, FL, GA, HI, ID, IL, IN, IA, KS,
        KY, LA, ME, MD, MA, MI, MN, MS, MO, MT, NE, NV, NH, NJ, NM, NY,
        NC, ND, OH, OK, OR, PA, RI, SC, SD, TN, TX, UT, VT, VA, WA, WV,
        WI, WY
    };
}
