/*
 * Shows how the jurors' votes on a finished case split between plaintiff and defendant. Setting
 * Case calls CasePropertyChanged. It hides the bar when the value is null, is not a Case, is still
 * ongoing or has no votes. Otherwise it counts one vote per juror and passes both shares to
 * SetColumnWidthAsPerVote, which sizes the star columns of GridPercentage and writes the two
 * percentage labels.
 */
using JuryApp.Core.Common;
using JuryApp.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Linq;

namespace JuryApp.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JuryAppVotePercentageBar : Frame
    {
        /// <summary>
        /// The binding is two-way by default, and CasePropertyChanged runs whenever the bound Case
        /// changes.
        /// </summary>
        public static BindableProperty CaseProperty =
            BindableProperty.Create("Case", typeof(Case), typeof(JuryAppVotePercentageBar), null, BindingMode.TwoWay, null, CasePropertyChanged);

        public Case Case
        {
            get { return (Case)GetValue(CaseProperty); }
            set { SetValue(CaseProperty, value); }
        }

        public JuryAppVotePercentageBar()
        {
            InitializeComponent();
        }

        private static void CasePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            JuryAppVotePercentageBar control = (JuryAppVotePercentageBar)bindable;

            if (newValue != null)
            {
                Case currentCase = newValue as Case;
                if (currentCase != null)
                {
                    // An ongoing case shows no results yet.
                    if (currentCase.IsOngoing)
                    {
                        control.IsVisible = false;
                        return;
                    }

                    // Entries without a vote are dropped first, then each JurorId keeps only its
                    // first voted entry, so repeated entries for one juror count once.
                    var jurors = currentCase.JurorList
                        .Where(v => v.VoteToUserRole != null)
                        .GroupBy(v => v.JurorId)
                        .Select(g => g.First())
                        .ToList();

                    var totalVotes = jurors.Count;
                    if (totalVotes == 0)
                    {
                        // No votes hides the bar, so a bar reused for another case shows none of its
                        // earlier percentages.
                        control.IsVisible = false;
                        return;
                    }

                    var plaintiffVotes = jurors.Where(v => v.VoteToUserRole == (int)UserRoles.Plaintiff)
                        .Count();

                    // Every counted vote that is not Plaintiff counts for the defendant, so the
                    // two shares add up to 1: for example, 3 plaintiff votes of 4 give 0.75 and
                    // 0.25.
                    var defendantVotes = totalVotes - plaintiffVotes;

                    float plaintiffPercentage = (float)plaintiffVotes / totalVotes;

                    float defendantPercentage = (float)defendantVotes / totalVotes;

                    SetColumnWidthAsPerVote(control, plaintiffPercentage, defendantPercentage);

                    control.IsVisible = true;

                    return;
                }
            }

            // Reached only for a null value or a value that is not a Case.
            control.IsVisible = false;
        }

        private static void SetColumnWidthAsPerVote(
            JuryAppVotePercentageBar control,
            float plaintiffPercentage,
            float defendantPercentage)
        {
            // Any exception while sizing or labelling is caught and ignored, so the widths and
            // labels already set stay as they are.
            try
            {
                double plaintiffWidth = plaintiffPercentage;
                // The defendant column's width is derived from the plaintiff share, so the two
                // star widths total 1.
                var defendantWidth = 1 - plaintiffWidth;
                // Both branches set the same two widths; only the order of the assignments
                // differs.
                if (plaintiffPercentage > 0)
                {
                    control.GridPercentage.ColumnDefinitions[0].Width = new GridLength(plaintiffWidth, GridUnitType.Star);
                    control.GridPercentage.ColumnDefinitions[1].Width = new GridLength(defendantWidth, GridUnitType.Star);
                }
                else
                {
                    control.GridPercentage.ColumnDefinitions[1].Width = new GridLength(defendantWidth, GridUnitType.Star);
                    control.GridPercentage.ColumnDefinitions[0].Width = new GridLength(plaintiffWidth, GridUnitType.Star);
                }

                // The "0.#" format keeps at most one decimal place: 2 of 3 votes gives "66.7%",
                // and 1 of 2 gives "50%".
                control.LabelPlaintiffPercentage.Text = $"{(plaintiffPercentage * 100).ToString("0.#")}%";
                control.LabelDefendantPercentage.Text = $"{(defendantPercentage * 100).ToString("0.#")}%";
            }
            catch (Exception)
            {

            }
        }
    }
}
