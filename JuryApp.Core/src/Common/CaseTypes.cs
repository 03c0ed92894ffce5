/*
 * Two case kinds, Private and Public, numbered 0 and 1 in order.
 */
namespace JuryApp.Core.Common
{
    public enum CaseTypes
    {
        Private,
        Public
    }
}
