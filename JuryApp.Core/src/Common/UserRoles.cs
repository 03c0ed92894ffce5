/*
 * Numbers the three roles from 1, so a default zero value matches none of them.
 */
namespace JuryApp.Core.Common
{
    public enum UserRoles
    {
        Plaintiff = 1,
        Defendant = 2,
        Juror = 3
    }
}
