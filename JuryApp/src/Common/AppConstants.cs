namespace JuryApp.Core.Helpers
{
    /// <summary>
    /// Names of application resources looked up from code.
    /// </summary>
    public static class AppConstants
    {
        public const string PrimaryColor = nameof(PrimaryColor);
    }
}
