using System;

namespace JuryApp.Views
{
    /// <summary>
    /// Modal page that crops Image to the CroppingWidth:CroppingHeight ratio. The platform renderer
    /// draws the crop area, stores the result in App.CroppedImage / App.CroppedImageName, sets
    /// DidCrop and closes the page; on closing, the refresh action runs if a crop was made, else
    /// the cancel action.
    /// </summary>
    public class CropView : BaseView
    {
        readonly Action _refreshAction;
        readonly Action _cancelAction;

        public CropView(byte[] image, int croppingWidth, int croppingHeight, Action refreshAction, Action cancelAction)
        {
            Image = image;
            CroppingWidth = croppingWidth;
            CroppingHeight = croppingHeight;
            _refreshAction = refreshAction;
            _cancelAction = cancelAction;
        }

        public byte[] Image { get; }

        public int CroppingWidth { get; }

        public int CroppingHeight { get; }

        public bool DidCrop { get; set; }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (DidCrop)
            {
                _refreshAction?.Invoke();
            }
            else
            {
                _cancelAction?.Invoke();
            }
        }
    }
}
