/*
 * Ten activation results, numbered from zero in declaration order, so Success is 0 and
 * UnrecognizedResponse is 9.
 */
namespace QUAVEVEX.Client
{
    public enum ActivateResultEnum { 
        Success,
        SeverAccessFail,
        ServerNoResponse,
        InvalidKey,
        TooManyActivations,
        Success_TrialKey,
        UpdateLocalRegistryFail,
        DatabaseAccessFail,
        SignatureVerifyFail,
        UnrecognizedResponse
    }
}
