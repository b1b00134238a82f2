/*
 * Builds the pieces of a paged carousel. A page factory turns each (labels, image, animation path)
 * tuple into a view through an onboarding object, and an advance action moves the carousel to the
 * next page or hands off to a skip action after the last one. Several callbacks compute sizes and
 * button positions from a relative layout's current width and height, with fixed margins scaled by
 * DevicePlatform.scaleFactor.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace QuestionViews
{
    internal static partial class OnboardingHelpers
    {
        [Serializable]
        internal sealed partial class PageViewFactory : FSharpFunc<Tuple<Tuple<string, string>, string, string>, View>
        {
            /// <summary>
            /// Must be assigned before Invoke runs, since no constructor sets it and a null value
            /// would throw on the call below.
            /// </summary>
            public Views.Onboarding.OnboardingV onboarding;

            public override View Invoke(Tuple<Tuple<string, string>, string, string> page)
            {
                Tuple<string, string> labels = page.Item1;
                string image = page.Item2;
                string animationPath = page.Item3;
                return onboarding.viewPage(labels, image, animationPath);
            }
        }

        [Serializable]
        internal sealed class CarouselAdvance : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<Unit, Unit> skip;
            public FSharpList<Tuple<Tuple<string, string>, string, string>> pages;
            public Views.TypedCardsView.TypedCardsView<Tuple<Tuple<string, string>, string, string>> carouselV;

            internal CarouselAdvance(
                FSharpFunc<Unit, Unit> skip,
                FSharpList<Tuple<Tuple<string, string>, string, string>> pages,
                Views.TypedCardsView.TypedCardsView<Tuple<Tuple<string, string>, string, string>> carouselV)
            {
                this.skip = skip;
                this.pages = pages;
                this.carouselV = carouselV;
            }

            public override Unit Invoke(Unit unit)
            {
                // With 3 pages, indices 0 and 1 advance to 1 and 2; at index 2 the test 3 < 3
                // fails, so skip runs instead of moving past the end.
                if (carouselV.SelectedIndex + 1 < pages.Length)
                {
                    carouselV.SelectedIndex = carouselV.SelectedIndex + 1;
                    // Null stands for the F# unit value.
                    return null;
                }
                return skip.Invoke(null);
            }
        }

        internal static class RelativeWidth
        {
            internal static double Invoke(RelativeLayout parent)
            {
                // Passes the parent's current width straight through, so a relative constraint
                // using it tracks the layout's size.
                return parent.Width;
            }
        }

        internal static class RelativeHeight
        {
            internal static double Invoke(RelativeLayout parent)
            {
                return parent.Height;
            }
        }

        [Serializable]
        internal sealed class SkipButtonOffset
        {
            public Views.BasicViewsAndStyling.StyledButton.Borderless skipB;

            public SkipButtonOffset(Views.BasicViewsAndStyling.StyledButton.Borderless skipB)
            {
                this.skipB = skipB;
            }

            internal double Invoke(RelativeLayout parent)
            {
                // For width 400, button width 80 and scale 2, x is 400 - 80 - 40 = 280, leaving a
                // scaled 20 margin at the right edge.
                return parent.Width - skipB.Width - 20d * DevicePlatform.scaleFactor;
            }
        }

        [Serializable]
        internal sealed class NextButtonWidthOffset
        {
            public Views.BasicViewsAndStyling.StyledButton.BorderlessIcon nextB;

            public NextButtonWidthOffset(Views.BasicViewsAndStyling.StyledButton.BorderlessIcon nextB)
            {
                this.nextB = nextB;
            }

            internal double Invoke(RelativeLayout parent)
            {
                // Same right-edge placement as the skip button, with a wider scaled margin of 40.
                return parent.Width - nextB.Width - 40d * DevicePlatform.scaleFactor;
            }
        }

        [Serializable]
        internal sealed class NextButtonHeightOffset
        {
            public Views.BasicViewsAndStyling.StyledButton.BorderlessIcon nextB;

            public NextButtonHeightOffset(Views.BasicViewsAndStyling.StyledButton.BorderlessIcon nextB)
            {
                this.nextB = nextB;
            }

            internal double Invoke(RelativeLayout parent)
            {
                // The y position keeps the button's bottom a scaled 80 above the parent's bottom
                // edge.
                return parent.Height - nextB.Height - 80d * DevicePlatform.scaleFactor;
            }
        }

        [Serializable]
        internal sealed class ClosePopUp : FSharpFunc<Unit, Unit>
        {
            internal ClosePopUp()
            {
            }

            public override Unit Invoke(Unit unit)
            {
                Views.XamarinHelpers.PopUp.close();
                return null;
            }

            /// <summary>
            /// The class holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly ClosePopUp Instance = new ClosePopUp();
        }
    }
}
