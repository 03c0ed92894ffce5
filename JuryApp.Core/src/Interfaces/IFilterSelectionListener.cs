/*
 * Callback invoked with the Filter item that was selected.
 */
using JuryApp.Core.Models;

namespace JuryApp.Core.Interfaces
{
    public interface IFilterSelectionListener
    {
        void OnFilterItemSelected(Filter filter);
    }
}
