/*
 * Builds in code the item template for the documents collection: each item is a two-row grid with
 * a rounded, framed document icon above a name label of up to three lines, bound to DocumentName.
 * Tapping the icon runs OpenDocumentCommand from the documents collection's binding context and
 * passes the tapped item's data as the parameter.
 */
using JuryApp.Core;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ResourceFiles;
using JuryApp.Views.Base;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace JuryApp.Views {
	public partial class AddCase : JuryBasePage, IPhoneContactSelectionListener, IDefendarSelectionListener, IJurorSelectionListener {
		private DataTemplate CreateDocumentItemTemplate() {
			// The factory runs once per displayed item, so each item gets its own grid, frame,
			// gesture and label.
			return new DataTemplate(() => {
				var gridDocument = new Grid {
					StyleId = "GridDocument",
					Padding = new Thickness(0, 0, 20, 0),
					WidthRequest = 100
				};
				// Row 0 is a fixed 100 units tall for the icon frame; row 1 takes the remaining
				// height for the name.
				gridDocument.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });
				gridDocument.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

				var documentParent = new Frame {
					StyleId = "DocumentParent",
					BorderColor = Color.FromRgb(215, 223, 230),
					CornerRadius = 15f,
					HasShadow = false,
					HeightRequest = 55,
					WidthRequest = 55
				};

				var openDocumentTap = new TapGestureRecognizer();
				// Rebinding the recognizer's context to the collection's context lets the command
				// binding below resolve against that context instead of the item.
				openDocumentTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: CollectionViewDocuments));
				openDocumentTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenDocumentCommand");
				// The grid's binding context is the item this template instance shows, so the
				// command receives that document.
				openDocumentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridDocument));
				documentParent.GestureRecognizers.Add(openDocumentTap);

				documentParent.Content = new Image {
					Aspect = Aspect.AspectFit,
					HorizontalOptions = LayoutOptions.Center,
					Source = "icn_doc",
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 110
				};
				gridDocument.Children.Add(documentParent);

				var documentName = new Label {
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 3,
					WidthRequest = 110
				};
				Grid.SetRow(documentName, 1);
				object labelStyle;
				// The page's resources are checked first, then the application's; if neither has
				// the key, the label keeps its default style.
				if (Resources.TryGetValue("KarlaRegularBlue11Label", out labelStyle)
					|| (Application.Current != null && Application.Current.Resources.TryGetValue("KarlaRegularBlue11Label", out labelStyle))) {
					documentName.Style = (Style)labelStyle;
				}
				documentName.SetBinding(Label.TextProperty, "DocumentName");
				gridDocument.Children.Add(documentName);

				return gridDocument;
			});
		}
	}
}
