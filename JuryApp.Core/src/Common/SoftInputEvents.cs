/*
 * Names two soft-input states; AdjustNothing is zero and therefore the default value.
 */
namespace JuryApp.Core.Common
{
    public enum SoftInputEvents
    {
        AdjustNothing = 0,

        Reset = 1
    }
}
