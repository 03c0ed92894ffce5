/*
 * Exposes one parameterless, synchronous call that closes the application.
 */
namespace JuryApp.Core.Interfaces
{
    public  interface IAppExit
    {
        void CloseApp();
    }
}
