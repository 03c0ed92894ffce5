/*
 * Callback for a defendant picker that receives the chosen defendant and supplies user ids to
 * leave out of the list.
 */
using System.Collections.Generic;
using JuryApp.Core.Models;

namespace JuryApp.Core.Interfaces
{
    public interface IDefendarSelectionListener
    {
        void OnDefendantSelected(Defendant defendant);
        List<int> UserIdsToAvoidFromDefendantList();
    }

}
