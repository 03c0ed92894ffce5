/*
 * Distinguishes sign-up kinds; Normal is zero, so it is the default value of an unset field.
 */
namespace JuryApp.Core.Common
{
    public enum SignUpType
    {
        Normal = 0,
        Social = 1,
        Apple = 2,
    }
}
