/*
 * Builds a floating strip of controls (a title label plus one icon button per action) that sits
 * over scrolling content and slides up out of view as the user scrolls down. The strip comes back
 * when the user scrolls up or nears the bottom. ActionButtonsSequence lazily yields the strip's
 * children, and each button click goes through ClickActionHandler. The subscriber, unsubscriber
 * and factory classes turn curried F# functions into .NET LayoutChanged and Scrolled handlers that
 * can be attached and detached. FixedContentPaddingUpdater pushes the fixed content below the
 * strip, and ScrollVisibilityHandler keeps a shared last-scroll-position cell across Scrolled
 * events to tell scroll direction.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using EventCallback = Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>;
using ScrolledCallback = Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Xamarin.Forms.ScrolledEventArgs, Microsoft.FSharp.Core.Unit>>;

namespace QuestionViews
{
    static class FloatingControlsScroll
    {
        /// <summary>
        /// Starts a 100 ms vertical translate with x fixed at 0 and default easing, only when the
        /// strip is not already at the target. Without the check, every Scrolled event with the
        /// same target would restart the animation. The returned task is not awaited, so the call
        /// returns while the animation runs.
        /// </summary>
        internal static void AnimateTranslationY(Xamarin.Forms.StackLayout floatingControls, double finalValue)
        {
            if (floatingControls.TranslationY != finalValue)
            {
                Xamarin.Forms.VisualElement visualElement = floatingControls;
                System.Threading.Tasks.Task<bool> task = visualElement.TranslateTo(0d, finalValue, 100u, default(Xamarin.Forms.Easing));
            }
        }

        /// <summary>
        /// Closure over the server, alert callback and one action; invoking it runs that action's
        /// Click, and null is returned as the F# unit value.
        /// </summary>
        internal sealed class ClickActionHandler : FSharpFunc<Unit, Unit>
        {
            public ServerComm.ServerComm Server;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public Views.ContentV.ContentAction action;

            internal ClickActionHandler(ServerComm.ServerComm server, Views.XamarinHelpers.DisplayAlert displayAlert, Views.ContentV.ContentAction action)
            {
                this.Server = server;
                this.displayAlert = displayAlert;
                this.action = action;
            }

            public override Unit Invoke(Unit unit)
            {
                action.Click(Server, displayAlert);
                return null;
            }
        }

        /// <summary>
        /// Hand-written sequence state machine. State 0 (or any other unknown value) yields the
        /// title and moves to 1. State 1 opens the actions enumerator and tries the first button.
        /// State 3 yields each following button. State 4 is finished. For example, two actions give
        /// three elements: label, button, button, then end.
        /// </summary>
        internal sealed class ActionButtonsSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<View>
        {
            public string title;
            public FSharpList<Views.ContentV.ContentAction> actions;
            public ServerComm.ServerComm Server;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public IEnumerator<Views.ContentV.ContentAction> enumerator;
            public int StateIndex;
            public View current;

            public ActionButtonsSequence(string title, FSharpList<Views.ContentV.ContentAction> actions, ServerComm.ServerComm server, Views.XamarinHelpers.DisplayAlert displayAlert, IEnumerator<Views.ContentV.ContentAction> enumerator, int stateIndex, View current)
            {
                this.title = title;
                this.actions = actions;
                this.Server = server;
                this.displayAlert = displayAlert;
                this.enumerator = enumerator;
                this.StateIndex = stateIndex;
                this.current = current;
            }

            /// <summary>
            /// Returns 1 when a new element is in current (read through LastGenerated) and 0 at the
            /// end; next is not assigned here.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<View> next)
            {
                switch (StateIndex)
                {
                    case 1:
                        // The enumerator is opened only on the step after the title, and the state
                        // is set to 2 before the first MoveNext.
                        enumerator = ((IEnumerable<Views.ContentV.ContentAction>)actions).GetEnumerator();
                        StateIndex = 2;
                        if (TryYieldNextButton())
                        {
                            return 1;
                        }
                        break;
                    case 2:
                        break;
                    case 3:
                        if (TryYieldNextButton())
                        {
                            return 1;
                        }
                        break;
                    case 4:
                        current = null;
                        return 0;
                    default:
                        StateIndex = 1;
                        current = CreateTitleLabel();
                        return 1;
                }

                // Reached when the actions run out or state 2 is seen. The enumerator is disposed
                // and the state set to 4, so later calls return 0 at once.
                StateIndex = 4;
                enumerator?.Dispose();
                enumerator = null;
                current = null;
                return 0;
            }

            /// <summary>
            /// Phones show the title on one line with tail truncation; other device types wrap it
            /// over several lines.
            /// </summary>
            private View CreateTitleLabel()
            {
                Views.BasicViewsAndStyling.Labels.Standard label = new Views.BasicViewsAndStyling.Labels.Standard();
                label.Text = title;
                label.VerticalOptions = LayoutOptions.Center;
                label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                // Sizes are multiplied by DevicePlatform.scaleFactor as with the button sizes below, so all
                // spacing scales together.
                label.Padding = new Thickness(10d * DevicePlatform.scaleFactor, 0d);
                label.Margin = new Thickness(0d);
                label.LineBreakMode = DevicePlatform.deviceType != PlatformType.DeviceType.Phone
                    ? LineBreakMode.WordWrap
                    : LineBreakMode.TailTruncation;
                return label;
            }

            /// <summary>
            /// State 3 is set before building the button, so the next GenerateNext resumes by
            /// advancing the enumerator. Feedback actions get one icon glyph and every other action
            /// another. Sizes scale with the device: a scaleFactor of 1.5 gives a 75 by 75 button
            /// with font size 27.
            /// </summary>
            private bool TryYieldNextButton()
            {
                if (!enumerator.MoveNext())
                {
                    return false;
                }

                Views.ContentV.ContentAction action = enumerator.Current;
                StateIndex = 3;
                string icon = action is Views.ContentV.ContentAction.Feedback ? "\uF27B" : "\uE844";
                Views.BasicViewsAndStyling.StyledButton.BorderlessIcon button = new Views.BasicViewsAndStyling.StyledButton.BorderlessIcon(icon, Color.Black);
                Views.XamarinHelpers.AddButtonClick(button, new ClickActionHandler(Server, displayAlert, action));
                button.FontSize = 18d * DevicePlatform.scaleFactor;
                button.HorizontalOptions = LayoutOptions.End;
                button.BackgroundColor = Color.Transparent;
                button.HeightRequest = 50d * DevicePlatform.scaleFactor;
                button.WidthRequest = 50d * DevicePlatform.scaleFactor;
                current = button;
                return true;
            }

            /// <summary>
            /// Loops until state 4, disposing the enumerator only in states 2 and 3, where it is
            /// open. The state is set to 4 before Dispose, so a throwing Dispose still ends the
            /// loop. The caught exception is rethrown after cleanup.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (StateIndex != 4)
                {
                    try
                    {
                        if (StateIndex == 2 || StateIndex == 3)
                        {
                            StateIndex = 4;
                            enumerator?.Dispose();
                        }
                        StateIndex = 4;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// True only while the actions enumerator is open, which is when Close has something to
            /// dispose.
            /// </summary>
            public override bool CheckClose
            {
                get { return StateIndex == 2 || StateIndex == 3; }
            }

            public override View LastGenerated
            {
                get { return current; }
            }

            /// <summary>
            /// Each fresh enumerator starts at state 0 with no enumerator, so every enumeration
            /// yields the title again, then a new set of buttons built from the same actions list.
            /// </summary>
            public override IEnumerator<View> GetFreshEnumerator()
            {
                return new ActionButtonsSequence(title, actions, Server, displayAlert, null, 0, null);
            }
        }

        /// <summary>
        /// Adds the given handler to the strip's LayoutChanged. LayoutChangedUnsubscriber can
        /// remove it only if it is passed the same delegate instance.
        /// </summary>
        internal sealed class LayoutChangedSubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Xamarin.Forms.StackLayout floatingControls;

            internal LayoutChangedSubscriber(Xamarin.Forms.StackLayout floatingControls)
            {
                this.floatingControls = floatingControls;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                floatingControls.LayoutChanged += eventDelegate;
                return null;
            }
        }

        internal sealed class LayoutChangedUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Xamarin.Forms.StackLayout floatingControls;

            internal LayoutChangedUnsubscriber(Xamarin.Forms.StackLayout floatingControls)
            {
                this.floatingControls = floatingControls;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                floatingControls.LayoutChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback (sender, then args) to the .NET handler signature;
        /// InvokeFast applies both arguments in one call.
        /// </summary>
        internal sealed class EventCallbackInvoker
        {
            public EventCallback callback;

            public EventCallbackInvoker(EventCallback callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, EventArgs e)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        /// <summary>
        /// Shared single instance. Each call wraps the callback in a new invoker, so two calls with
        /// the same callback give different delegates; the one that was added must be kept to
        /// unsubscribe it.
        /// </summary>
        internal sealed class EventHandlerFactory : FSharpFunc<EventCallback, EventHandler>
        {
            internal EventHandlerFactory()
            {
            }

            public override EventHandler Invoke(EventCallback callback)
            {
                return new EventHandler(new EventCallbackInvoker(callback).Invoke);
            }

            internal static readonly EventHandlerFactory Instance = new EventHandlerFactory();
        }

        // Layout height needs to be set for accurate padding calculation
        internal sealed class FixedContentPaddingUpdater
        {
            public Xamarin.Forms.StackLayout floatingControls;
            public Xamarin.Forms.ContentView fixedContentView;

            public FixedContentPaddingUpdater(Xamarin.Forms.StackLayout floatingControls, Xamarin.Forms.ContentView fixedContentView)
            {
                this.floatingControls = floatingControls;
                this.fixedContentView = fixedContentView;
            }

            /// <summary>
            /// Sets the top padding to the strip's current height, with the other sides at zero.
            /// For example, a 60-unit strip gives the content a 60-unit top inset, so it starts
            /// below the floating controls.
            /// </summary>
            internal void Invoke(object sender, EventArgs e)
            {
                fixedContentView.Padding = new Thickness(0d, floatingControls.Height, 0d, 0d);
            }
        }

        /// <summary>
        /// Adds the given handler to the ScrollView's Scrolled event; ScrolledUnsubscriber removes
        /// it, again needing the same delegate instance.
        /// </summary>
        internal sealed class ScrolledSubscriber : FSharpFunc<EventHandler<ScrolledEventArgs>, Unit>
        {
            public Xamarin.Forms.ScrollView scrollViewer;

            internal ScrolledSubscriber(Xamarin.Forms.ScrollView scrollViewer)
            {
                this.scrollViewer = scrollViewer;
            }

            public override Unit Invoke(EventHandler<ScrolledEventArgs> eventDelegate)
            {
                scrollViewer.Scrolled += eventDelegate;
                return null;
            }
        }

        internal sealed class ScrolledUnsubscriber : FSharpFunc<EventHandler<ScrolledEventArgs>, Unit>
        {
            public Xamarin.Forms.ScrollView scrollViewer;

            internal ScrolledUnsubscriber(Xamarin.Forms.ScrollView scrollViewer)
            {
                this.scrollViewer = scrollViewer;
            }

            public override Unit Invoke(EventHandler<ScrolledEventArgs> eventDelegate)
            {
                scrollViewer.Scrolled -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Scrolled counterpart of EventCallbackInvoker, passing sender and ScrolledEventArgs to
        /// the curried callback in one call.
        /// </summary>
        internal sealed class ScrolledCallbackInvoker
        {
            public ScrolledCallback callback;

            public ScrolledCallbackInvoker(ScrolledCallback callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, ScrolledEventArgs e)
            {
                FSharpFunc<object, ScrolledEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        /// <summary>
        /// Shared single instance that wraps each scroll callback in a new invoker delegate, as
        /// EventHandlerFactory does for plain events.
        /// </summary>
        internal sealed class ScrolledHandlerFactory : FSharpFunc<ScrolledCallback, EventHandler<ScrolledEventArgs>>
        {
            internal ScrolledHandlerFactory()
            {
            }

            public override EventHandler<ScrolledEventArgs> Invoke(ScrolledCallback callback)
            {
                return new EventHandler<ScrolledEventArgs>(new ScrolledCallbackInvoker(callback).Invoke);
            }

            internal static readonly ScrolledHandlerFactory Instance = new ScrolledHandlerFactory();
        }

        /// <summary>
        /// lastScrollPos is an F# ref cell held by reference, so the position written by one
        /// Scrolled event is read by the next.
        /// </summary>
        internal sealed class ScrollVisibilityHandler
        {
            public StackLayout floatingControls;
            public ScrollView scrollViewer;
            public FSharpRef<double> lastScrollPos;

            public ScrollVisibilityHandler(StackLayout floatingControls, ScrollView scrollViewer, FSharpRef<double> lastScrollPos)
            {
                this.floatingControls = floatingControls;
                this.scrollViewer = scrollViewer;
                this.lastScrollPos = lastScrollPos;
            }

            /// <summary>
            /// Worked example with a strip height of 60, content height 1000 and viewport 500.
            /// Going from 20 down to 30: 30 &lt; 60 and not upward, so the strip moves directly to
            /// -30 and tracks the content. Going from 90 down to 100: 1000-100-500 = 400 is not
            /// under 60, so it animates to -60 and hides. Going back up to 95 animates it to 0. At
            /// 460, 1000-460-500 = 40 &lt; 60, so it is near the bottom and shows.
            /// </summary>
            internal void Invoke(object sender, ScrolledEventArgs e)
            {
                double scrollY = e.ScrollY;
                double controlsHeight = floatingControls.Height;
                // An unchanged position counts as not scrolling up.
                bool scrollingUp = scrollY - lastScrollPos.contents < 0d;
                if (scrollY < controlsHeight && !scrollingUp)
                {
                    floatingControls.TranslationY = -scrollY;
                }
                else
                {
                    bool nearBottom = scrollViewer.ContentSize.Height - scrollY - scrollViewer.Height < controlsHeight;
                    AnimateTranslationY(floatingControls, scrollingUp || nearBottom ? 0d : -controlsHeight);
                }
                // Stored after the decision, so the next event compares against this one.
                lastScrollPos.contents = scrollY;
            }
        }
    }
}
