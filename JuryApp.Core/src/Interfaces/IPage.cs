/*
 * Page-level UI operations for shared code: alerts, confirmation prompts, popping and removing
 * pages, dismissing modals, navigating by PageEnum and opening documents.
 */
using System.Threading.Tasks;

using JuryApp.Core.Common;

namespace JuryApp.Core.Interfaces
{
	public interface IPage
	{
		Task ShowAlert(string title, string message);

		Task<bool> ShowConfirmAlert(string title, string message);

		Task PopPage();

        Task PopPage(bool animated);

        /// <summary>
        /// PopPages reports a bool result, unlike PopPage, which returns a plain Task.
        /// </summary>
        Task<bool> PopPages(int count);

        void RemovePage(IPage page);

		Task PopModal();

        Task NavigateTo(PageEnum pageEnum, object parameter, bool animated);

        /// <summary>
        /// parameter defaults to null, so NavigateTo(pageEnum) passes no payload; the other
        /// overload also controls animation.
        /// </summary>
        Task NavigateTo(PageEnum pageEnum, object parameter = null);

        void SetStartPage(PageEnum pageEnum);

        Task OpenDocument(string filePath);
    }
}
