using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Clarification : global::JuryApp.Views.Base.JuryBasePage
    {
    }
}
