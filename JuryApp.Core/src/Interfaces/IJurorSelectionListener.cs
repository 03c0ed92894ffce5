/*
 * Callback for a juror picker that receives the chosen jurors and supplies excluded user ids, a
 * plaintiff id and a defendant id that may be null.
 */
using System.Collections.Generic;
using JuryApp.Core.Models;

namespace JuryApp.Core.Interfaces
{
    public interface IJurorSelectionListener
    {
        void OnJurorsSelected(List<Juror> juroroList);
        List<int> GetUserIdsToAvoidFromJurorList();
        int GetPlaintiffId();
        int? GetDefendantId();
    }
}
