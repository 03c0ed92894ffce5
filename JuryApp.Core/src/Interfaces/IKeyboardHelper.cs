namespace JuryApp.Core.Interfaces
{
    /// <summary>
    /// Interface IKeyboardHelper
    /// </summary>
    public interface IKeyboardHelper
    {
        /// <summary>
        /// Hides the keyboard.
        /// </summary>
        void HideKeyboard();
    }
}
