/// <summary>
/// Account returned by Sign in with Apple; also kept in the local database, looked up by UserId.
/// </summary>
public class AppleAccount
{
    public string UserId { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string Email { get; set; }
}
