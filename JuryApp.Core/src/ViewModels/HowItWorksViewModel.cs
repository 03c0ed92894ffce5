/*
 * Backs a screen that shows a web page. Building it clears the first-login flag and sets the page
 * address, and its command switches the app's start page to Home. The number appended to the
 * address comes from Next(10, 5000), so it is between 10 and 4999, giving an address such as
 * ...howitworks.html?1234.
 */
using System;
using System.Windows.Input;
using Plugin.FacebookClient;
using Xamarin.Forms;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
namespace JuryApp.Core.ViewModels
{
    public class HowItWorksViewModel : BaseViewModel
    {
        string _webUrl;
        public string Weburl { get => _webUrl; set => SetProperty(ref _webUrl, value); }
        public ICommand TakeToHomeCommand { get; set; }
        public HowItWorksViewModel(IPage page) : base(page)
        {

            TakeToHomeCommand = new Command(() =>
            {
                TakeToHomeCommandExecute();
            });

            Settings.IsFirstLogin = false;

            var random = new Random().Next(10, 5000);
            Weburl = "https://appinfo.example/howitworks.html?" + random;

        }
        void TakeToHomeCommandExecute()
        {
            Page.SetStartPage(PageEnum.Home);
        }
    }
}
