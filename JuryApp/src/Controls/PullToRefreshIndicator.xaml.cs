/*
 * Declares a PancakeView-based control whose visual content comes from its paired XAML.
 */
using Xamarin.Forms.PancakeView;

namespace JuryApp.Controls
{
	public partial class PullToRefreshIndicator : PancakeView
    {
        #region Constructor
        /// <summary>
        /// InitializeComponent builds the elements declared in the XAML markup.
        /// </summary>
        public PullToRefreshIndicator() => InitializeComponent();
        #endregion
    }
}
