using JuryApp.Converters;

namespace JuryApp.Core.Helpers
{
    /// <summary>
    /// Negates a bool, both ways: the NotConverter under the name these views use.
    /// </summary>
    public class InverseBoolConverter : NotConverter
    {
    }
}
