/*
 * Renders the CropView page on Android by swapping its content for a native crop view and a
 * Finished button. The crop view is loaded from the page's image bytes. On Finished, the cropped
 * bitmap is saved as JPEG into App.CroppedImage and a temp file. The renderer then sets DidCrop
 * and pops the modal, so the result is read from App after the page closes.
 */
using Android.Content;
using JuryApp.Droid.Renderer;
using JuryApp.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Com.Theartofdev.Edmodo.Cropper;
using System.IO;
using Android.Graphics;
using System;

[assembly: ExportRenderer(typeof(CropView), typeof(CropViewRenderer))]

namespace JuryApp.Droid.Renderer
{
    public class CropViewRenderer : PageRenderer
    {
        public CropViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            var page = Element as CropView;

            if (page != null)
            {
                var cropImageView = new CropImageView(this.Context);
                // Locks the crop box to the page's ratio; for example, a width of 4 and a height
                // of 3 give a 4:3 box.
                cropImageView.SetAspectRatio(page.CroppingWidth, page.CroppingHeight);
                cropImageView.LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.MatchParent);
                // Page.Image must hold encoded image bytes; a null array throws here.
                var imageBitmap = BitmapFactory.DecodeByteArray(page.Image, 0, page.Image.Length);
                cropImageView.SetImageBitmap(imageBitmap);

                // ToView wraps the native view so it can sit inside a Forms ScrollView.
                var scrollView = new ScrollView { Content = cropImageView.ToView() };

                var mainLayout = new StackLayout();
                mainLayout.Children.Add(scrollView);

                var button = new Xamarin.Forms.Button { Text = "Finished" };
                button.Clicked += (sender, ex) =>
                {
                    var bitmap = cropImageView.CroppedImage;
                    using (var bitmapData = new MemoryStream())
                    {
                        // JPEG at quality 50 out of 100.
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, bitmapData);
                        App.CroppedImage = bitmapData.ToArray();
                        // The path is the same temp.jpg every time, so each crop overwrites the
                        // last one.
                        App.CroppedImageName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"temp.jpg");
                        File.WriteAllBytes(App.CroppedImageName, App.CroppedImage);
                    }
                    page.DidCrop = true;
                    // Not awaited; DidCrop is already true when the page leaves the stack.
                    page.Navigation.PopModalAsync();
                };

                mainLayout.Children.Add(button);
                page.Content = mainLayout;

            }
        }
    }

}
