/*
 * Holds one HTTP status, Unauthorized, set to its standard value 401.
 */
namespace JuryApp.Core.Common
{
    public enum HttpResponseCode
    {
        Unauthorized=401,
    }
}
