/*
 * Builds the login page in code: a scroll view over a six-row grid holding a skip link, the logo,
 * welcome text, and a card with email and password entries, login and forgot-password actions.
 * Below the card come social sign-in and sign-up, then the terms and privacy links. Each tap is a
 * TapGestureRecognizer bound by name, through Tap, to a command on the view model. Styles and
 * colours come from application resources through Resource.
 */
using JuryApp.Behaviour;
using JuryApp.Controls;
using JuryApp.Core.ResourceFiles;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace JuryApp.Views
{
    public partial class Login : BaseView
    {
        /// <summary>
        /// Fields are assigned only in InitializeComponent.
        /// </summary>
        private JuryAppScrollView mainScrollView;
        private JuryAppEntry EmailEntry;
        private JuryAppEntry PasswordEntry;

        private void InitializeComponent()
        {
            BackgroundColor = Resource<Color>("HeaderBackgroundColor");

            var grid = new Grid
            {
                Padding = new Thickness(16),
                BackgroundColor = Resource<Color>("PrimaryColor"),
                RowSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Skip
            var skipLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                Style = Resource<Style>("RegularLabel18Style"),
                Text = AppResources.Skip,
                TextColor = Color.White
            };
            skipLabel.GestureRecognizers.Add(Tap("SkipTappedCommand"));
            Grid.SetRow(skipLabel, 0);
            Grid.SetColumn(skipLabel, 0);
            grid.Children.Add(skipLabel);

            // Logo
            var logoImage = new Image
            {
                Margin = new Thickness(0, 0, 0, 0),
                Source = ImageSource.FromFile("logo")
            };
            Grid.SetRow(logoImage, 1);
            Grid.SetColumn(logoImage, 0);
            grid.Children.Add(logoImage);

            // Welcome texts
            var welcomeStack = new StackLayout
            {
                Margin = new Thickness(16, 32, 0, 0),
                Padding = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                Spacing = -20
            };
            welcomeStack.Children.Add(new Label
            {
                Style = Resource<Style>("BoldLabel31Style"),
                Text = AppResources.WelcomeText,
                VerticalOptions = LayoutOptions.Start
            });
            welcomeStack.Children.Add(new Label
            {
                Margin = new Thickness(0, 6, 0, 0),
                Style = Resource<Style>("PoppinsRegularLabel23Style"),
                Text = AppResources.WelcomeText1,
                VerticalOptions = LayoutOptions.Start
            });
            Grid.SetRow(welcomeStack, 2);
            Grid.SetColumn(welcomeStack, 0);
            grid.Children.Add(welcomeStack);

            // Login card
            var cardContainer = new StackLayout
            {
                Margin = new Thickness(16, 0, 0, 0),
                Padding = new Thickness(0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            var card = new PancakeView
            {
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(20),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            card.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(40, 10, 10, 10));

            var cardContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Email
            var emailStack = new StackLayout
            {
                Margin = new Thickness(0, 8, 0, 0),
                HeightRequest = 70,
                Orientation = StackOrientation.Vertical
            };
            emailStack.Children.Add(new Label
            {
                Margin = PlatformMargin(new Thickness(0, 8, 0, 0), new Thickness(0, 8, 0, -4)),
                FontSize = 16,
                Style = Resource<Style>("RegularLabelStyle"),
                Text = AppResources.EmailPlaceHolder,
                TextColor = Resource<Color>("PlaceHolderTextColor")
            });
            EmailEntry = new JuryAppEntry
            {
                StyleId = "EmailEntry",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Email,
                PlaceholderColor = Resource<Color>("PlaceHolderTextColor"),
                Style = Resource<Style>("RegularEntryStyle"),
                VerticalOptions = LayoutOptions.End
            };
            EmailEntry.SetValue(JuryAppEntry.ReturnKeyTypeProperty, ReturnKeyTypes.Next);
            EmailEntry.SetBinding(Entry.TextProperty, "Email");
            EmailEntry.Behaviors.Add(new EntryMaxLengthValidator { MaxLength = 150 });
            emailStack.Children.Add(EmailEntry);
            emailStack.Children.Add(new BoxView
            {
                Style = Resource<Style>("ThinLineStyle"),
                VerticalOptions = LayoutOptions.End
            });
            cardContent.Children.Add(emailStack);

            // Password
            var passwordStack = new StackLayout
            {
                HeightRequest = 70,
                Orientation = StackOrientation.Vertical
            };
            passwordStack.Children.Add(new Label
            {
                Margin = PlatformMargin(new Thickness(0, 16, 0, 0), new Thickness(0, 16, 0, -4)),
                FontSize = 16,
                Style = Resource<Style>("RegularLabelStyle"),
                Text = AppResources.Password,
                TextColor = Resource<Color>("PlaceHolderTextColor")
            });
            var passwordRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            PasswordEntry = new JuryAppEntry
            {
                StyleId = "PasswordEntry",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Default,
                PlaceholderColor = Resource<Color>("PlaceHolderTextColor"),
                Style = Resource<Style>("RegularEntryStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            PasswordEntry.SetBinding(Entry.IsPasswordProperty, "IsShowPasswordEntry");
            PasswordEntry.SetValue(JuryAppEntry.ReturnKeyTypeProperty, ReturnKeyTypes.Done);
            PasswordEntry.SetBinding(Entry.TextProperty, "Password");
            PasswordEntry.Behaviors.Add(new EntryMaxLengthValidator { MaxLength = 150 });
            passwordRow.Children.Add(PasswordEntry);
            var showPasswordImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            showPasswordImage.SetBinding(Image.SourceProperty, "ShowPasswordIcon");
            showPasswordImage.GestureRecognizers.Add(Tap("ShowPasswordIconTapped"));
            passwordRow.Children.Add(showPasswordImage);
            passwordStack.Children.Add(passwordRow);
            passwordStack.Children.Add(new BoxView
            {
                Style = Resource<Style>("ThinLineStyle"),
                VerticalOptions = LayoutOptions.End
            });
            cardContent.Children.Add(passwordStack);

            // Login button
            var loginFrame = new Frame
            {
                Margin = new Thickness(6, 20, 6, 0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = Resource<Style>("YellowButtonFrameStyle")
            };
            loginFrame.GestureRecognizers.Add(Tap("LoginCommand"));
            loginFrame.Content = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Resource<Style>("SemiBoldButtonStyle"),
                Text = AppResources.Login,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            cardContent.Children.Add(loginFrame);

            // Forgot password
            var forgotStack = new StackLayout
            {
                Margin = new Thickness(6, 12, 6, 6),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = -1,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var forgotLabel = new Label
            {
                Margin = new Thickness(0, 6, 0, 0),
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Resource<Style>("KarlaRegularDark14Style"),
                Text = AppResources.ForgotPassword,
                TextColor = Resource<Color>("PrimaryColor")
            };
            forgotLabel.GestureRecognizers.Add(Tap("ForgotPwdCommand"));
            forgotStack.Children.Add(forgotLabel);
            var forgotLine = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Resource<Color>("PrimaryColor"),
                Style = Resource<Style>("ThinLineStyle"),
                VerticalOptions = LayoutOptions.End
            };
            forgotLine.GestureRecognizers.Add(Tap("ForgotPwdCommand"));
            forgotStack.Children.Add(forgotLine);
            cardContent.Children.Add(forgotStack);

            card.Content = cardContent;
            cardContainer.Children.Add(card);
            Grid.SetRow(cardContainer, 3);
            Grid.SetColumn(cardContainer, 0);
            grid.Children.Add(cardContainer);

            // Social sign in and sign up
            var signUpStack = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 8),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var socialStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };
            var facebookImage = new Image
            {
                Margin = new Thickness(0, 18, 0, 8),
                BackgroundColor = Resource<Color>("PrimaryColor"),
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("icn_facebook"),
                VerticalOptions = LayoutOptions.Center
            };
            var facebookTap = Tap("FaceBookSignInCommand");
            facebookTap.NumberOfTapsRequired = 1;
            facebookImage.GestureRecognizers.Add(facebookTap);
            socialStack.Children.Add(facebookImage);
            var appleImage = new Image
            {
                Margin = new Thickness(0, 18, 0, 8),
                BackgroundColor = Resource<Color>("PrimaryColor"),
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("icn_apple"),
                VerticalOptions = LayoutOptions.Center
            };
            appleImage.SetBinding(VisualElement.IsVisibleProperty, "IsAppleSignInAvailable");
            var appleTap = Tap("SignInWithAppleCommand");
            appleTap.NumberOfTapsRequired = 1;
            appleImage.GestureRecognizers.Add(appleTap);
            socialStack.Children.Add(appleImage);
            signUpStack.Children.Add(socialStack);
            var signUpLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = Resource<Style>("KarlaRegularLight14Style"),
                Text = AppResources.NewUserSignUpText,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            signUpLabel.GestureRecognizers.Add(Tap("CreateAccountCommand"));
            signUpStack.Children.Add(signUpLabel);
            Grid.SetRow(signUpStack, 4);
            Grid.SetColumn(signUpStack, 0);
            grid.Children.Add(signUpStack);

            // Terms and privacy policy
            var legalStack = new StackLayout
            {
                Margin = new Thickness(8, 12, 8, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            var termsStack = new StackLayout { Spacing = 0 };
            var termsLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Resource<Style>("KarlaRegularLight14Style"),
                Text = AppResources.TermsAndConditions,
                TextColor = Resource<Color>("WhiteColor50")
            };
            termsLabel.GestureRecognizers.Add(Tap("TermsAndConditionCommand"));
            termsStack.Children.Add(termsLabel);
            var termsLine = new BoxView
            {
                Margin = new Thickness(0, 0, 2, 0),
                BackgroundColor = Resource<Color>("WhiteColor50"),
                Style = Resource<Style>("ThinLineStyle"),
                VerticalOptions = LayoutOptions.End
            };
            termsLine.GestureRecognizers.Add(Tap("TermsAndConditionCommand"));
            termsStack.Children.Add(termsLine);
            legalStack.Children.Add(termsStack);
            legalStack.Children.Add(new Label
            {
                Style = Resource<Style>("KarlaRegularLight14Style"),
                Text = "|",
                TextColor = Resource<Color>("WhiteColor50")
            });
            var privacyStack = new StackLayout { Spacing = 0 };
            var privacyLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = Resource<Style>("KarlaRegularLight14Style"),
                Text = AppResources.PrivacyPolicy,
                TextColor = Resource<Color>("WhiteColor50")
            };
            privacyLabel.GestureRecognizers.Add(Tap("PrivacyPolicyCommand"));
            privacyStack.Children.Add(privacyLabel);
            var privacyLine = new BoxView
            {
                Margin = new Thickness(0, 0, 2, 0),
                BackgroundColor = Resource<Color>("WhiteColor50"),
                Style = Resource<Style>("ThinLineStyle"),
                VerticalOptions = LayoutOptions.End
            };
            privacyLine.GestureRecognizers.Add(Tap("PrivacyPolicyCommand"));
            privacyStack.Children.Add(privacyLine);
            legalStack.Children.Add(privacyStack);
            Grid.SetRow(legalStack, 5);
            Grid.SetColumn(legalStack, 0);
            grid.Children.Add(legalStack);

            // Progress overlay
            var progressView = new JuryAppProgressView();
            Grid.SetRow(progressView, 0);
            Grid.SetRowSpan(progressView, 5);
            progressView.SetBinding(VisualElement.IsVisibleProperty, "ShowProgressView");
            grid.Children.Add(progressView);

            mainScrollView = new JuryAppScrollView
            {
                StyleId = "mainScrollView",
                Content = grid
            };
            Content = mainScrollView;
        }

        private static TapGestureRecognizer Tap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            // Binds to the page's BindingContext, so the command name must match a property on the
            // view model.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static Thickness PlatformMargin(Thickness iOS, Thickness android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    // Platforms other than iOS and Android get a zero margin rather than either
                    // value.
                    return default(Thickness);
            }
        }

        private static T Resource<T>(string key)
        {
            // Throws if the key is missing from the application resources, or if the stored value
            // is not a T.
            return (T)Application.Current.Resources[key];
        }
    }
}
