/*
 * Builds a fixed catalogue of Style objects in code and adds each one to the application resource
 * dictionary, where pages find it by its exact key string. LoadStyles is the single entry point.
 * It registers the converter, adds the frame style, and builds six button-related styles that are
 * registered together only after the platform check. It then adds every remaining entry, picker,
 * label and divider style inline. Font names pass through GetCustomFont while each setter is
 * created, and IsAndroid decides the single platform branch.
 */
using JuryApp.Converters;
using Xamarin.Forms;

namespace JuryApp.Common
{
    /// <summary>
    /// Registers app-wide styles and converters in Application.Current.Resources and maps font
    /// names to the form each platform expects. Every style is added under an explicit key, so a
    /// view gets one only when it names that key; nothing is applied implicitly by type.
    /// </summary>
    public class Styles
    {
        /// <summary>
        /// Read fresh from Device.Idiom on every access; the value is not cached.
        /// </summary>
        public static bool IsTablet => Device.Idiom == TargetIdiom.Tablet;
        /// <summary>
        /// Compares against the same literal as the switch in GetCustomFont. The two must agree for
        /// Android-only behavior to stay consistent.
        /// </summary>
        public static bool IsAndroid => Device.RuntimePlatform == "Android";

        /// <summary>
        /// Must run once, after Application.Current exists and after "PlaceHolderTextColor" has
        /// been added to its resources, and before any page that looks these keys up is built.
        /// ResourceDictionary.Add throws on a key that is already present, so a second call in the
        /// same application fails at once on "NotConverter" and adds nothing new.
        /// </summary>
        public static void LoadStyles()
        {
            // Converters go in first, so on a repeated call this is the Add that throws.
            LoadConverters();

            // Uses the same fill (#DFA836) and the same 144 x 50 size as OrangeButtonStyle, so a
            // Frame using it lines up with those buttons. Its corner radius is 10 rather than 15.
            Application.Current.Resources.Add("YellowButtonFrameStyle", new Style(typeof(Frame))
            {
                Setters = {
                    new Setter
                     {
                        // The style sets no Padding, so the Frame keeps its default of 20 on each
                        // side. Within the 50-unit height request that leaves 10 units vertically
                        // for content unless a page sets Padding itself.
                        Property = Frame.BackgroundColorProperty,
                        Value = Color.FromHex("#DFA836")
                    },
                    new Setter
                    {
                        Property = Frame.CornerRadiusProperty,
                        Value = 10
                    },
                    new Setter
                    {
                         Property = Frame.HasShadowProperty,
                        Value = false
                    },
                    new Setter
                    {
                         Property = Frame.HeightRequestProperty,
                        Value = 50
                    },
                     new Setter
                    {
                         Property = Frame.WidthRequestProperty,
                        Value = 144
                    }
                }
            });

            // Built as a local variable rather than added directly, so that the Android-only
            // setter below can be appended before the style is registered.
            Style orangeButtonStyle = new Style(typeof(Button))
            {
                Setters = {
                    new Setter
                    {
                         // Width and height are only requests here: a parent layout can still size
                         // the button differently, and a WidthRequest or HeightRequest set
                         // directly on a button overrides the style's value for that button alone.
                         Property = Button.BackgroundColorProperty,
                        Value = Color.FromHex("#DFA836")
                    },
                    new Setter
                    {
                         Property = Button.CornerRadiusProperty,
                        Value = 15
                    },
                    new Setter
                    {
                         Property = Button.HeightRequestProperty,
                        Value = 50
                    },
                    new Setter
                    {
                         Property = Button.WidthRequestProperty,
                        Value = 144
                    },
                    new Setter
                    {
                         Property = Button.FontSizeProperty,
                        Value = 14
                    },
                    new Setter
                    {
                         Property = Button.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                     new Setter
                    {
                         Property = Button.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    }
                }
            };

            // Despite its name, this style targets Label, so it can only be applied to a Label or
            // a subclass of one. Its text is white, so it needs a colored background behind it to
            // be readable.
            Style semiBoldButtonStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         // VerticalOptions is declared on View, so Button.VerticalOptionsProperty
                         // below is the same property a Label has, and the setter applies to a
                         // Label. With both vertical options and vertical text alignment set to
                         // Center, the text is centered in its slot and within its own bounds.
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                    new Setter
                    {
                         Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                         Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                         Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            };

            // "#334B6F8F" has eight digits and is read as alpha, then RGB. 0x33 is 51 of 255,
            // about 20% opacity of #4B6F8F, which is also the text color set below. The fill is
            // therefore a faint tint of the label color, and what shows through depends on the
            // background behind the button.
            Style grayButtonStyle = new Style(typeof(Button))
            {
                Setters = {
                    new Setter
                    {
                         // Apart from fill and text color, this style repeats OrangeButtonStyle
                         // setter for setter: radius 15, 144 x 50, size 14 and Poppins-SemiBold.
                         // On Android it also receives the shared padding setter, so the orange
                         // and gray buttons keep the same size on every platform.
                         Property = Button.BackgroundColorProperty,
                        Value = Color.FromHex("#334B6F8F")
                    },
                    new Setter
                    {
                         Property = Button.CornerRadiusProperty,
                        Value = 15
                    },
                    new Setter
                    {
                         Property = Button.HeightRequestProperty,
                        Value = 50
                    },
                    new Setter
                    {
                         Property = Button.WidthRequestProperty,
                        Value = 144
                    },
                    new Setter
                    {
                         Property = Button.FontSizeProperty,
                        Value = 14
                    },
                    new Setter
                    {
                         Property = Button.TextColorProperty,
                        Value = Color.FromHex("#4B6F8F")
                    },
                     new Setter
                    {
                         Property = Button.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    }
                }
            };

            // The small buttons are 90 x 40 with size-12 text and corner radius 10. The large ones
            // are 144 x 50 with size 14 and radius 15. Unlike the large orange and gray styles,
            // the small ones get no Android padding.
            Style whiteButtonStyle = new Style(typeof(Button))
            {
                Setters = {
                    new Setter
                    {
                         // "#F2F6FB" has six digits and no alpha, so the fill is opaque. The text
                         // uses #4B6F8F, the same as GrayButtonStyle, so the white and gray
                         // buttons share a label color and differ in fill and size.
                         Property = Button.BackgroundColorProperty,
                        Value = Color.FromHex("#F2F6FB")
                    },
                    new Setter
                    {
                         Property = Button.CornerRadiusProperty,
                        Value = 10
                    },
                    new Setter
                    {
                         Property = Button.HeightRequestProperty,
                        Value = 40
                    },
                    new Setter
                    {
                         Property = Button.WidthRequestProperty,
                        Value = 90
                    },
                    new Setter
                    {
                         Property = Button.FontSizeProperty,
                        Value = 12
                    },
                    new Setter
                    {
                         Property = Button.TextColorProperty,
                        Value = Color.FromHex("#4B6F8F")
                    },
                     new Setter
                    {
                         Property = Button.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    }
                }
            };

            // This is OrangeButtonStyle's fill, text color and font at the small button size.
            Style orangeSmallButtonStyle = new Style(typeof(Button))
            {
                Setters = {
                    new Setter
                    {
                         // Matches WhiteButtonStyle in everything except fill and text color (90 x
                         // 40, size 12, radius 10, Poppins-SemiBold). A page can therefore swap
                         // one key for the other without changing the layout.
                         Property = Button.BackgroundColorProperty,
                        Value = Color.FromHex("#DFA836")
                    },
                    new Setter
                    {
                         Property = Button.CornerRadiusProperty,
                        Value = 10
                    },
                    new Setter
                    {
                         Property = Button.HeightRequestProperty,
                        Value = 40
                    },
                    new Setter
                    {
                         Property = Button.WidthRequestProperty,
                        Value = 90
                    },
                    new Setter
                    {
                         Property = Button.FontSizeProperty,
                        Value = 12
                    },
                    new Setter
                    {
                         Property = Button.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                     new Setter
                    {
                         Property = Button.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    }
                }
            };

            // This style also targets Label. On top of SemiBoldButtonStyle's setters it adds a
            // corner radius of 20 and a height request of 40. It is not given the Android padding.
            Style whiteSemiBoldButtonStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         // HeightRequest is declared on VisualElement, so the
                         // Button.HeightRequestProperty setter further down gives the Label a
                         // 40-unit height request. The text is white at size 14, as in
                         // SemiBoldButtonStyle.
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                    new Setter
                    {
                         Property = Label.VerticalTextAlignmentProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                         Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                         Property = Label.HorizontalTextAlignmentProperty,
                        Value = LayoutOptions.Center
                    },

                    new Setter
                    {
                         Property = Button.CornerRadiusProperty,
                        Value = 20
                    },
                    new Setter
                    {
                         Property = Button.HeightRequestProperty,
                        Value = 40
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            };


            // Android only. On other platforms these styles keep their default padding.
            if (IsAndroid)
            {
                // Thickness arguments are left, top, right, bottom. Only the bottom inset is set,
                // to -5, and the other three stay 0.
                var padding = new Setter { Property = Label.PaddingProperty, Value = new Thickness(0, 0, 0, -5) };
                // One Setter instance is shared by all three styles, so changing its Value later
                // changes it for every one of them.
                orangeButtonStyle.Setters.Add(padding);
                // semiBoldButtonStyle targets Label, so on Android a Label styled with
                // SemiBoldButtonStyle gets the same -5 bottom inset as the two Button styles.
                semiBoldButtonStyle.Setters.Add(padding);
                // whiteButtonStyle, orangeSmallButtonStyle and whiteSemiBoldButtonStyle are not
                // given this setter, so on Android they keep the default padding.
                grayButtonStyle.Setters.Add(padding);
            }

            // The styles are registered only after the Android setter is appended, so each one is
            // complete before any element looks it up by key.
            Application.Current.Resources.Add("OrangeButtonStyle", orangeButtonStyle);
            // OrangeButtonStyle, SemiBoldButtonStyle and GrayButtonStyle are the only registered
            // keys whose contents depend on the platform check above.
            Application.Current.Resources.Add("SemiBoldButtonStyle", semiBoldButtonStyle);
            // GrayButtonStyle and OrangeButtonStyle hold the same padding Setter object, so on
            // Android the two measure the same for the same text.
            Application.Current.Resources.Add("GrayButtonStyle", grayButtonStyle);
            // From here on no style receives a platform-dependent setter. Apart from the font
            // string, these styles look the same on every platform.
            Application.Current.Resources.Add("WhiteButtonStyle", whiteButtonStyle);

            Application.Current.Resources.Add("OrangeSmallButtonStyle", orangeSmallButtonStyle);

            // The button styles end here. Every later style is created inside its own Add call and
            // is not touched again in this method.
            Application.Current.Resources.Add("WhiteSemiBoldButtonStyle", whiteSemiBoldButtonStyle);

            // The indexer throws if "PlaceHolderTextColor" is not yet in the application
            // resources, and the cast throws if the value stored there is not a Color. A failure
            // here leaves every style added above it registered, so a retry of LoadStyles then
            // stops on a duplicate key instead.
            Application.Current.Resources.Add("RegularEntryStyle", new Style(typeof(Entry))
            {
                Setters = {
                    new Setter
                    {
                         // The placeholder color is read once, when this Add runs, and stored in
                         // the Setter as a value. Replacing "PlaceHolderTextColor" in the
                         // resources afterwards does not reach this style. The text color #3C4858
                         // and size 17 are shared by the entry, editor, label and picker styles in
                         // this group.
                         Property = Entry.TextColorProperty,
                        Value = Color.FromHex("#3C4858")
                    },
                    new Setter
                    {
                         Property = Entry.FontSizeProperty,
                        Value = 17
                    },
                    new Setter
                    {
                         Property = Entry.OpacityProperty,
                        Value = 30
                    },
                    new Setter
                    {
                         Property = Entry.PlaceholderColorProperty,
                        Value = (Color)Application.Current.Resources["PlaceHolderTextColor"]
                    },
                     new Setter
                     {
                         Property = Entry.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                     }
                }
            });

            // Mirrors RegularEntryStyle setter for setter, including the same placeholder lookup
            // and the same ways it can throw. Keep the two in step when changing either one.
            Application.Current.Resources.Add("RegularEditorStyle", new Style(typeof(Editor))
            {
                Setters = {
                    new Setter
                    {
                         // Both the Editor and the Entry styles read "PlaceHolderTextColor" at the
                         // same moment, so their placeholders always show the same color.
                         Property = Editor.TextColorProperty,
                        Value = Color.FromHex("#3C4858")
                    },
                    new Setter
                    {
                         Property = Editor.FontSizeProperty,
                        Value = 17
                    },
                    new Setter
                    {
                         Property = Editor.OpacityProperty,
                        Value = 30
                    },
                    new Setter
                    {
                         Property = Editor.PlaceholderColorProperty,
                        Value = (Color)Application.Current.Resources["PlaceHolderTextColor"]
                    },
                     new Setter
                     {
                         Property = Editor.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                     }
                }
            });

            // Same text color, size and Karla-Bold font as RegularEntryStyle, without the
            // placeholder lookup, so this style does not depend on "PlaceHolderTextColor".
            Application.Current.Resources.Add("RegularLabelStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         // Entry.FontFamilyProperty is used here in a Label style. In
                         // Xamarin.Forms, Entry.FontFamilyProperty and Label.FontFamilyProperty
                         // both refer to the shared FontElement font-family property, so this
                         // setter sets the Label's font. The same holds for the later Label styles
                         // that use it.
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#3C4858")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 17
                    },
                    new Setter
                    {
                         Property = Label.OpacityProperty,
                        Value = 30
                    },
                    new Setter
                    {
                         Property = Entry.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                    }
                }
            });

            // Shares its color, size and font with RegularLabelStyle.
            Application.Current.Resources.Add("RegularPickerStyle", new Style(typeof(Picker))
            {
                Setters = {
                    new Setter
                    {
                         // FontSize and FontFamily are shared FontElement properties, which Picker
                         // also implements. The size and font setters therefore style the Picker's
                         // displayed value, even though they are named through Label and Entry.
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#3C4858")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 17
                    },
                    new Setter
                    {
                         Property = Label.OpacityProperty,
                        Value = 30
                    },
                     new Setter
                     {
                         Property = Entry.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                     }
                }
            });

            // Only the text color and the font are set, so the size comes from the Label's own
            // FontSize. #AABCCA appears in no other style here. On Android the font becomes
            // "Poppins-Regular.otf#Poppins-Regular". Lookups must use this key exactly as it is
            // spelled.
            Application.Current.Resources.Add("LableStylePoppinsRegular", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#AABCCA")
                    },          
                     new Setter
                     {
                         Property = Entry.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Regular")
                     }
                }
            });

            // A horizontal divider 1 unit high that stretches to the width of its parent.
            // VerticalLineStyle is the vertical counterpart, in #4B6F8F.
            Application.Current.Resources.Add("ThinLineStyle", new Style(typeof(BoxView))
            {
                Setters = {
                    new Setter
                    {
                         // A HeightRequest set directly on a BoxView overrides the 1-unit value
                         // for that line only, because a value set on the element takes precedence
                         // over a style setter.
                         Property = BoxView.BackgroundColorProperty,
                        Value = Color.FromHex("#D7DFE6")
                    },
                    new Setter
                    {
                         Property = BoxView.HeightRequestProperty,
                        Value = 1
                    },
                    new Setter
                    {
                         Property = BoxView.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                     new Setter
                     {
                         Property = BoxView.OpacityProperty,
                        Value = 100
                     }
                }
            });

            // Uses the same #3C4858 as the entry and label group, but at size 18 in
            // Poppins-Regular instead of 17 in Karla-Bold. It sets no opacity.
            Application.Current.Resources.Add("RegularLabel18Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#3C4858")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 18
                    }
                }
            });

            // Despite sharing a naming pattern with RegularLabel18Style, this style uses #18466E
            // rather than #3C4858, so the two differ in color as well as in size. KarlaBold14Style
            // has the same color and size in Karla-Bold.
            Application.Current.Resources.Add("RegularLabel14Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#18466E")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            });

            // #DFA836 is the fill of the orange buttons. This style and BoldLabel31Style put that
            // color on text, at size 23 in Poppins-Regular and size 31 in Poppins-SemiBold.
            Application.Current.Resources.Add("PoppinsRegularLabel23Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#DFA836")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 23
                    }
                }
            });

            // No FontAttributes setter is present, so the weight of this text comes only from the
            // Poppins-SemiBold face.
            Application.Current.Resources.Add("BoldLabel31Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#DFA836")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 31
                    }
                }
            });

            // #003360 is the most widely used text color in this method, shared by this style and
            // eleven others. There is no single resource for it, so changing it everywhere means
            // editing each block.
            Application.Current.Resources.Add("KarlaRegularDark14Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            });

            // On Android, GetCustomFont turns "Poppins-Light" into
            // "Poppins-Light.otf#Poppins-Light", because the name is not one of the three Karla
            // names that get .ttf. ExtraSmallPopinsLightStyle uses the same face at size 11 with
            // no color.
            Application.Current.Resources.Add("SmallPopinsLightStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Light")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 13
                    }
                }
            });

            // This style has the same face, color and Bold attribute as
            // SmallLabelPoppinsSemiBoldStyle and PoppinsSemiBold14Style. The three differ only in
            // size: 18, 13 and 14.
            Application.Current.Resources.Add("BlueLabelHeaderStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                    new Setter
                    {
                         Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 18
                    }
                }
            });

            // Same size and color as PopUpTitlePoppinsRegularStyle; only the face differs,
            // Karla-Regular here and Poppins-Regular there. On Android, Karla-Regular maps to a
            // .ttf file: "Karla-Regular.ttf#Karla-Regular".
            Application.Current.Resources.Add("BlueLabelDetailStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 16
                    }
                }
            });

            // PopUpTitlePoppinsRegularStyle and PopUpItemPoppinsRegularStyle differ only in size,
            // 16 against 15.
            Application.Current.Resources.Add("PopUpTitlePoppinsRegularStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 16
                    }
                }
            });

            Application.Current.Resources.Add("PopUpItemPoppinsRegularStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 15
                    }
                }
            });

            // "#80003360" is alpha, then RGB. 0x80 is 128 of 255, about 50% of #003360, the color
            // that the opaque blue labels such as BlueLabelDetailStyle use.
            Application.Current.Resources.Add("BlueLabelSubItemStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         // The transparency is part of the text color itself. The Label's own
                         // Opacity stays at its default, so any background set on the label is not
                         // faded.
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#80003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            });

            // Same half-transparent blue as BlueLabelSubItemStyle, one size smaller (13 against
            // 14).
            Application.Current.Resources.Add("BlueLabelSubTitleStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#80003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 13
                    }
                }
            });

            // This style uses opaque #003360 in Karla-Bold, while BlueLabelSubTitleStyle uses the
            // half-transparent color in Karla-Regular. DarkBlueLabelSubTitleStyle10 is this style
            // at size 10 instead of 12.
            Application.Current.Resources.Add("DarkBlueLabelSubTitleStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 12
                    }
                }
            });

            // Size 10 is shared only with SemiBold10ButtonStyle; no other style here goes that
            // small.
            Application.Current.Resources.Add("DarkBlueLabelSubTitleStyle10", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 10
                    }
                }
            });

            // The text is white, so it needs a dark or colored background to be readable.
            // KarlaRegularLight14Style has the same color and size in Karla-Regular instead of
            // Poppins-Regular.
            Application.Current.Resources.Add("LightLabel14Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            });

            // No font family is set, so this style uses the platform default font with the bold
            // attribute, unlike the named-font styles around it.
            Application.Current.Resources.Add("LabelBold33Style", new Style(typeof(Label))
            {
                Setters = {
                     new Setter
                    {
                         // The color is the #3C4858 of the entry group, so this style matches
                         // RegularLabel18Style in color at a larger size, 33 against 18.
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#3C4858")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 33
                    },
                    new Setter
                    {
                         Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    }
                }
            });

            // FontAttributes.None is the property's default, so the Label keeps plain attributes
            // and its light weight comes from the Poppins-Light face alone. At size 30 this is the
            // largest white text style here.
            Application.Current.Resources.Add("PoppinsLight30Label", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Light")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 30
                    },
                    new Setter
                    {
                         Property = Label.FontAttributesProperty,
                        Value = FontAttributes.None
                    }
                }
            });

            // Same size and face as BlueLabelDetailStyle, but in #18466E instead of #003360. Each
            // setter here targets a different property, so the order in which they are listed
            // makes no difference to the result.
            Application.Current.Resources.Add("LabelKarlaRegular16Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#18466E")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 16
                    },
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    }
                }
            });

            // Lookups must use this key exactly as it is spelled. SmallLableStylePoppinsMedium is
            // this face at size 13 with no color, while this style is size 15 in #18466E. On
            // Android, Poppins-Medium becomes "Poppins-Medium.otf#Poppins-Medium".
            Application.Current.Resources.Add("LableStylePoppinsMedium", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#18466E")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 15
                    },
                     new Setter
                     {
                         Property = Entry.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Medium")
                     }
                }
            });

            // A 1-unit-wide divider that fills the height of its parent. It uses the same #4B6F8F
            // as the gray button text.
            Application.Current.Resources.Add("VerticalLineStyle", new Style(typeof(BoxView))
            {
                Setters = {
                    new Setter
                    {
                         Property = BoxView.BackgroundColorProperty,
                        Value = Color.FromHex("#4B6F8F")
                    },
                    new Setter
                    {
                         Property = BoxView.WidthRequestProperty,
                        Value = 1
                    },
                    new Setter
                    {
                         Property = BoxView.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                         Property = BoxView.OpacityProperty,
                        Value = 30
                    }
                }
            });

            // No text color is set, so the label keeps whatever color it has or inherits.
            // FontAttributes.Bold is set on top of the Poppins-SemiBold face.
            Application.Current.Resources.Add("Bold20Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 20
                    },
                    new Setter
                    {
                         Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    }
                }
            });

            Application.Current.Resources.Add("KarlaRegularLight14Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            });

            // The font size and family setters go to the shared FontElement properties, which
            // DatePicker also implements, so the date text is drawn in Karla-Bold at size 12.
            Application.Current.Resources.Add("RegularDatePickerStyle", new Style(typeof(DatePicker))
            {
                Setters = {
                    new Setter
                    {
                         Property = Entry.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },              
                     new Setter
                     {
                         Property = Entry.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                     },
                     new Setter
                    {
                         Property = Entry.FontSizeProperty,
                        Value = 12
                    }
                }
            });

            // #5C7F9E is used by no other style here. Size 17 matches the entry group, so a label
            // with this style has the same text size as a field styled with RegularEntryStyle.
            Application.Current.Resources.Add("KarlaRegularBlue17Label", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#5C7F9E")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 17
                    }
                }
            });

            // Unlike KarlaRegularBlue17Label, this style uses #18466E, not #5C7F9E. It matches
            // KarlaBold12Style in face and color at one size smaller, 11 against 12.
            Application.Current.Resources.Add("KarlaRegularBlue11Label", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#18466E")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 11
                    }
                }
            });

            // This is the largest Karla-Bold size in this method, at 26 in #003360.
            Application.Current.Resources.Add("KarlaBoldDark26Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 26
                    }
                }
            });

            // Despite its name, this style uses the Karla-Regular face.
            Application.Current.Resources.Add("KarlaBold12Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Regular")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#18466E")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 12
                    }
                }
            });

            // Sets only size and font. The text color is left to the element.
            Application.Current.Resources.Add("SmallLableStylePoppinsMedium", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 13
                    },
                     new Setter
                     {
                         Property = Entry.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Medium")
                     }
                }
            });

            Application.Current.Resources.Add("SmallLabelPoppinsSemiBoldStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                    new Setter
                    {
                         Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 13
                    }
                }
            });

            // Sets only font and size. The text color is left to the element.
            Application.Current.Resources.Add("ExtraSmallPopinsLightStyle", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-Light")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 11
                    }
                }
            });

            Application.Current.Resources.Add("RegularPicker18Style", new Style(typeof(Picker))
            {
                Setters = {
                    new Setter
                    {
                         // Unlike RegularPickerStyle, this style sets no opacity and uses #18466E
                         // at size 18 instead of #3C4858 at 17. Both use Karla-Bold.
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#18466E")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 18
                    }
                }
            });

            // Karla-Bold in #18466E at size 14. Compared with KarlaBold12Style, the face differs
            // as well as the size.
            Application.Current.Resources.Add("KarlaBold14Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#18466E")
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            });

            Application.Current.Resources.Add("PoppinsSemiBold14Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#003360")
                    },
                    new Setter
                    {
                         Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 14
                    }
                }
            });

            // Lookups must use this key exactly as it is spelled. #4B6F8F is the text color of the
            // gray and white buttons, used here for Karla-Bold text at size 16.
            Application.Current.Resources.Add("LabelKarlBold16Style", new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#4B6F8F")
                    },
                    new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 16
                    },
                    new Setter
                    {
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Karla-Bold")
                    }
                }
            });

            // This style targets Label and is added directly. It therefore never receives the
            // Android padding that SemiBoldButtonStyle gets.
            Application.Current.Resources.Add("SemiBold10ButtonStyle", new Style(typeof(Label))
            {
                Setters = {
                     new Setter
                    {
                         // The same setters as SemiBoldButtonStyle, including the VerticalOptions
                         // setter named through Button, but at size 10 instead of 14.
                         Property = Label.FontFamilyProperty,
                        Value = GetCustomFont("Poppins-SemiBold")
                    },
                     new Setter
                    {
                         Property = Label.TextColorProperty,
                        Value = Color.FromHex("#FFFFFF")
                    },
                     new Setter
                    {
                         Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                     new Setter
                    {
                         Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                     new Setter
                    {
                         Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                     new Setter
                    {
                         Property = Label.FontSizeProperty,
                        Value = 10
                    }
                }
            });
        }

        /// <summary>
        /// LoadStyles also calls this. Calling it on its own and then calling LoadStyles throws on
        /// the duplicate "NotConverter" key.
        /// </summary>
        public static void LoadConverters()
        {
            // The converter is stored as a single instance, so every binding that names this key
            // uses the same object and must not rely on any per-binding state kept in it.
            Application.Current.Resources.Add("NotConverter", new NotConverter());
        }

        /// <summary>
        /// Returns the font reference each platform expects for a font name. On Android the result
        /// has the form "file#family": the asset file name, then the family name after the '#'. For
        /// example, "Karla-Bold" gives "Karla-Bold.ttf#Karla-Bold" and "Poppins-SemiBold" gives
        /// "Poppins-SemiBold.otf#Poppins-SemiBold". On every other platform the name comes back
        /// unchanged. The result is stored in each Setter when LoadStyles runs, so it is never
        /// recomputed for a style afterwards.
        /// </summary>
        public static string GetCustomFont(string type)
        {
            // Starting from the input means the switch only has to handle the one platform that
            // changes it.
            string font = type;

            // Only the Android string is matched. Every other platform value falls through, and
            // the input is returned as given.
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    // The match is exact and case-sensitive. Only these three names get the .ttf
                    // extension, and any other name gets .otf. A font shipped as a .ttf file must
                    // be added to this condition, or Android is given a file name with the wrong
                    // extension. A null type gives ".otf#" here and null on other platforms.
                    if (type == "Karla-Bold" || type == "Karla-Italics" || type == "Karla-Regular")
                        font = string.Format("{0}.ttf#{0}", font);
                    else
                        font = string.Format("{0}.otf#{0}", font);
                    break;

            }

            // On Android, "Poppins-Medium" gives "Poppins-Medium.otf#Poppins-Medium" and
            // "Karla-Italics" gives "Karla-Italics.ttf#Karla-Italics". On iOS, both names come
            // back exactly as given.
            return font;
        }
    }
}
