/*
 * Enumerates notification kinds by triggering event and recipient role, with explicit numbers so
 * each stored or received code maps to a fixed member.
 */
namespace JuryApp.Core.Common
{
    public enum NotificationType
    {
        JurorPostedQuery_ToPlaintiff = 1,
        VotingCompleted_ToPlaintiff = 2,
        DefendantReply_ToJuror = 3,
        PlaintiffReply_ToJuror = 4,
        JurorClarificationPosted_ToOtherJurors = 5,
        PlaintiffClarificatioAdded_ToOtherJurors = 6,
        DefendantClarificatioAdded_ToOtherJurors = 7,
        VotingCompleted_ToJuror = 8,
        JurorAcceptInvitation_ToPlaintiff = 9,
        JurorInvitation_ToJuror = 10,
        CaseDeleted_ToJuror = 11,
        /// <summary>
        /// No member has the value 12 or 16, so casting either number to this enum gives an unnamed
        /// value that matches no case label.
        /// </summary>
        NewCaseAdded_ToDefendant = 13,
        JurorPostedQuery_ToDefendant = 14,
        VotingCompleted_ToDefendant = 15,
        CaseDeleted_ToDefendant = 17,
        JurorAcceptInvitation_ToDefendant = 18,
        VotingCompleted_ToParticipants = 19,
        VotingReminder_ToParticipants = 20,
        JurorDeclainInvitation_ToPlaintiff = 21,
        JurorDeclainInvitation_ToDefendant = 22,
        /// <summary>
        /// These last two members carry no recipient suffix in their names, unlike the others.
        /// </summary>
        PlaintiffEditCase = 23,
        DefendantEditCase = 24,
    }
}
