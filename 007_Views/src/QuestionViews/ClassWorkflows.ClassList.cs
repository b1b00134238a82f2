/*
 * Function objects behind the class list screen, each invoked from the F# side and returning null,
 * which is how F# unit appears in C#. A list refresh takes a (result, set, bool) tuple, clears
 * vm.SelectedClass and fills classListCV with class items or an error label. The card sequence
 * gives each class card a tap handler; a tap marks only that card as selected and stores its class
 * as Some in vm.SelectedClass. The class viewer handler takes such an optional class and shows an
 * editor or a placeholder. The bool passed to the orientation handler switches the container
 * between horizontal and vertical.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using ViewModel.Classes;
using Views;
using Views.BasicViewsAndStyling;
using Views.Classes;
using Xamarin.Forms;
using ClassSetResult = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, string>;

namespace QuestionViews
{
    internal static partial class ClassWorkflows
    {
        /// <summary>
        /// Opens the new-class form by wrapping a NewClassPopup in a PaddedPopupPage and showing it
        /// through XamarinHelpers.PopUp.
        /// </summary>
        internal sealed class ShowNewClassPopup : FSharpFunc<Unit, Unit>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;

            internal ShowNewClassPopup(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
            }

            public override Unit Invoke(Unit unit)
            {
                var p = new PaddedPopupPage(null);
                p.Content = new NewClassPopup(vm, displayAlert);
                XamarinHelpers.PopUp.show(null, p);
                return null;
            }
        }

        internal sealed class ClassCardFactory : FSharpFunc<Class, ClassCard>
        {
            internal ClassCardFactory()
            {
            }

            public override ClassCard Invoke(Class cls)
            {
                return new ClassCard(cls);
            }

            /// <summary>
            /// The factory holds no state, so this one shared instance serves every
            /// Class-to-ClassCard mapping.
            /// </summary>
            internal static readonly ClassCardFactory Instance = new ClassCardFactory();
        }

        internal sealed class SelectClassCard : FSharpFunc<Unit, Unit>
        {
            public ClassesVM vm;
            public ImmutableArray<ClassCard> classCards;
            public ClassCard cc;

            internal SelectClassCard(ClassesVM vm, ImmutableArray<ClassCard> classCards, ClassCard cc)
            {
                this.vm = vm;
                this.classCards = classCards;
                this.cc = cc;
            }

            /// <summary>
            /// Makes the tapped card the only selected one. With three cards and the second one
            /// tapped, the Selected flags become false, true, false, and that card's class is
            /// stored as Some in vm.SelectedClass.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                // classCards is the same full array captured by every card's handler, so each tap
                // also resets every other card.
                foreach (ClassCard c in classCards)
                {
                    c.Selected = object.Equals(c, cc);
                }
                vm.SelectedClass.Value = FSharpOption<Class>.Some(cc.Class);
                return null;
            }
        }

        internal sealed class ClassCardsSequence : IEnumerable<View>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;
            public ImmutableArray<ClassCard> classCards;

            public ClassCardsSequence(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert, ImmutableArray<ClassCard> classCards)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
                this.classCards = classCards;
            }

            public IEnumerator<View> GetEnumerator()
            {
                // Each card is yielded with a tap handler that closes over the whole array,
                // letting one tap clear the other cards.
                foreach (ClassCard cc in classCards)
                {
                    XamarinHelpers.AddTapGesture(cc, new SelectClassCard(vm, classCards, cc));
                    yield return cc;
                }
                // The add card always comes after every class card and is built anew on each
                // enumeration. With an empty array it is the only element, 350 units wide scaled
                // by DevicePlatform.scaleFactor.
                var addClassCard = new AddClassCard(vm, displayAlert);
                addClassCard.WidthRequest = 350.0 * DevicePlatform.scaleFactor;
                yield return addClassCard;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        internal sealed class TeacherToggleHandler : FSharpFunc<bool, Unit>
        {
            public Labels.StandardSized teacherL;
            public LabelledSwitch LabelledSwitchView;

            internal TeacherToggleHandler(Labels.StandardSized teacherL, LabelledSwitch labelledSwitchView)
            {
                this.teacherL = teacherL;
                this.LabelledSwitchView = labelledSwitchView;
            }

            /// <summary>
            /// True shows the switch and hides the teacher label; false does the reverse and also
            /// forces the switch off, so a hidden switch is never left toggled on.
            /// </summary>
            public override Unit Invoke(bool isV)
            {
                LabelledSwitchView.IsVisible = isV;
                teacherL.IsVisible = !isV;
                if (isV)
                {
                    return null;
                }
                LabelledSwitchView.ToggleSwitch.IsToggled = false;
                return null;
            }
        }

        internal sealed class ClassListUpdater : FSharpFunc<Tuple<ClassSetResult, FSharpSet<Class>, bool>, Unit>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;
            public Labels.Header0 headerL;
            public ContentView classListCV;

            internal ClassListUpdater(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert, Labels.Header0 headerL, ContentView classListCV)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
                this.headerL = headerL;
                this.classListCV = classListCV;
            }

            /// <summary>
            /// isW picks both the header text and the source set. When true the classes come from
            /// the Ok value of errM; when false they come from sc. An Error in errM replaces the
            /// list with an error label in either case.
            /// </summary>
            public override Unit Invoke(Tuple<ClassSetResult, FSharpSet<Class>, bool> update)
            {
                ClassSetResult errM = update.Item1;
                FSharpSet<Class> sc = update.Item2;
                bool isW = update.Item3;
                // Setting null (None) first means any earlier selection is dropped whenever the
                // list is rebuilt, even if the same class is still listed.
                vm.SelectedClass.Value = null;
                headerL.Text = isW ? "All Classes" : "My Classes";
                View content;
                if (errM.IsError)
                {
                    var errorLabel = new Labels.StandardSized();
                    errorLabel.Text = "Error: " + errM.ErrorValue;
                    content = errorLabel;
                }
                else
                {
                    // Example: with isW false, errM Ok {A, B} and sc {A}, only A is shown under
                    // "My Classes". With isW true, A and B are shown under "All Classes".
                    FSharpSet<Class> scToUse = isW ? errM.ResultValue : sc;
                    content = new ClassItems(scToUse, vm, displayAlert);
                }
                classListCV.Content = content;
                return null;
            }
        }

        /// <summary>
        /// Packs three curried arguments into the tuple that ClassListUpdater takes; the shared
        /// Instance holds no state.
        /// </summary>
        internal sealed class TupleFactory : OptimizedClosures.FSharpFunc<ClassSetResult, FSharpSet<Class>, bool, Tuple<ClassSetResult, FSharpSet<Class>, bool>>
        {
            internal TupleFactory()
            {
            }

            public override Tuple<ClassSetResult, FSharpSet<Class>, bool> Invoke(ClassSetResult c, FSharpSet<Class> mc, bool b)
            {
                return new Tuple<ClassSetResult, FSharpSet<Class>, bool>(c, mc, b);
            }

            internal static readonly TupleFactory Instance = new TupleFactory();
        }

        internal sealed partial class LineOrientationHandler : FSharpFunc<bool, Unit>
        {
            public ClassesV owner;
            public ContentView lineCV;

            /// <summary>
            /// True lays the stack out horizontally with a vertical divider 2 units wide, scaled.
            /// False stacks vertically with a horizontal divider 2 units high. A new BoxView
            /// replaces the old one each time.
            /// </summary>
            public override Unit Invoke(bool isW)
            {
                BoxView line;
                if (isW)
                {
                    line = new BoxView();
                    line.Color = Color.LightGray;
                    line.WidthRequest = 2.0 * DevicePlatform.scaleFactor;
                }
                else
                {
                    line = new BoxView();
                    line.Color = Color.LightGray;
                    line.HeightRequest = 2.0 * DevicePlatform.scaleFactor;
                }
                lineCV.Content = line;
                owner.StackContainer.Orientation = isW ? StackOrientation.Horizontal : StackOrientation.Vertical;
                return null;
            }
        }

        internal sealed partial class ClassViewerUpdater : FSharpFunc<FSharpOption<Class>, Unit>
        {
            public ClassesV owner;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;
            public ClassesVM vm;
            public ContentView classViewerCV;

            /// <summary>
            /// A non-null option (Some) builds a ClassViewerEditor for that class and registers it
            /// in owner.Subscriptions. Null (None) shows a top-aligned "No class selected" label
            /// instead.
            /// </summary>
            public override Unit Invoke(FSharpOption<Class> co)
            {
                View content;
                if (co != null)
                {
                    var cve = new ClassViewerEditor(co.Value, vm, ServerClient, displayAlert);
                    owner.Subscriptions.Add(cve);
                    content = cve;
                }
                else
                {
                    var noClassLabel = new Labels.StandardSized();
                    noClassLabel.Text = "No class selected";
                    noClassLabel.VerticalOptions = LayoutOptions.Start;
                    content = noClassLabel;
                }
                classViewerCV.Content = content;
                return null;
            }
        }
    }
}
