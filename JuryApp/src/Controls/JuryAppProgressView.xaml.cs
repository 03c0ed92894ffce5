/*
 * Code-behind for a XAML-defined content view; the constructor only loads its compiled XAML layout
 * through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JuryApp.Core.ResourceFiles;

namespace JuryApp.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JuryAppProgressView : ContentView
    {
        public JuryAppProgressView()
        {
            InitializeComponent();
        }
    }
}
