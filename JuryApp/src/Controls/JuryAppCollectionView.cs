using Xamarin.Forms;

namespace JuryApp.Controls
{
    /// <summary>
    /// A separate type, so styles or renderers can target it apart from CollectionView.
    /// </summary>
    public class JuryAppCollectionView : CollectionView
    {
    }
}
