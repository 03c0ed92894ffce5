/*
 * Lists the navigable screens with explicit numbers; IPage.NavigateTo and SetStartPage take these
 * values to choose a page.
 */
namespace JuryApp.Core.Common
{
    public enum PageEnum
    {
        Home = 1,
        Login = 2,
        Registration =3,
        PrivacyAndTerms =4,
        ForgotPassword =5,
        Clarification = 6,
        ChangePassword = 7,
        ProceedToPay = 8,
        AllCases = 9,
        Notification = 10,
        CaseFilter = 11,
        AddCase =12,
        Profile = 13,
        CaseDetail = 14,
        EditCase=15,
        InvitationFilter = 16,
        /// <summary>
        /// Registration has three members: the plain one at 3 and two variants at 17 and 18.
        /// </summary>
        RegistrationFB = 17,
        RegistrationApple = 18,
    }
}
