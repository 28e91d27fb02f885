/*
 * Eleven registration results, numbered from zero in declaration order, so Success is 0,
 * Invalid_Email 5 and UnrecognizedResponse 10.
 */
namespace QUAVEVEX.Client
{
    public enum RegisterResultEnum
    {
        Success,
        SuccessWithKeyRequest,
        SeverAccessFail,
        ServerNoResponse,
        InvalidCustomerName,
        Invalid_Email,
        InvalidProduct,
        UpdateLocalRegistryFail,
        DatabaseAccessFail,
        SignatureVerifyFail,
        UnrecognizedResponse
    }
}
