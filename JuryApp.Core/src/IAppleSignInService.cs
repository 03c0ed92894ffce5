/*
 * Declares Apple sign-in: an availability flag, a credential-state lookup by user id, and a
 * sign-in that returns an AppleAccount.
 */
using System.Threading.Tasks;

public interface IAppleSignInService
{
    bool IsAvailable { get; }
    Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId);
    Task<AppleAccount> SignInAsync();
}
public enum AppleSignInCredentialState
{
    Authorized = 0,
    Revoked = 1,
    NotFound = 2,
    Unknown = 3
}
