namespace JuryApp.Core.Common
{
    /// <summary>
    /// Status of an invitation as the server sends it ("status").
    /// </summary>
    public enum JurorStatusEnum
    {
        Invitation,
        Accepted,
        Declined
    }
}
