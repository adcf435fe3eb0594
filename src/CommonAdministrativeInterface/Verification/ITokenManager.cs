/*
 * Exposes a read-only TokenDocument, the single member of this contract.
 */
using CommonAdministrativeInterface.Verification;

namespace CommonAdministrativeInterface.Verification
{
    public interface ITokenManager
    {
        TokenDocument Token { get; }
    }
}
