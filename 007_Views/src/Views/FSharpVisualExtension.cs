/*
 * Extension methods that let F# code hook curried two-argument functions onto a StackLayout's
 * SizeChanged event and a ScrollView's Scrolled event. Each one wraps the function in the matching
 * .NET delegate, subscribes it, and returns the same control so calls can be chained while
 * building a view tree.
 */
using System;
using Xamarin.Forms;
using Microsoft.FSharp.Core;


namespace Views {
    public static class FSharpVisualExtension {
        public static StackLayout onSizeChanged(this StackLayout stackLayout, FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
            EventHandler eventFactory(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> handler) {
                // InvokeFast applies the curried function to sender and event args in one call
                // instead of building the intermediate partial application.
                return new EventHandler(
                    (sender, e) => FSharpFunc<object, EventArgs>.InvokeFast(
                        handler,
                        sender,
                        e)
                );
            }
        
            Unit eventHandlerRegisterer(EventHandler eventDelegate) {
                stackLayout.SizeChanged += eventDelegate;
                // Null is how F# represents unit, so this satisfies the Unit return type.
                return null;
            }

            Unit unregisterEvent(EventHandler eventDelegate) {
                stackLayout.SizeChanged -= eventDelegate;
                return null;
            }
            
            // The delegate is not kept anywhere, so this subscription stays for as long as the
            // layout does.
            eventHandlerRegisterer(eventFactory(callback));
            return stackLayout;
        }        
        
        public static ScrollView onScrolled(this ScrollView scrollView, FSharpFunc<object, FSharpFunc<ScrolledEventArgs, Unit>> callback) {
            EventHandler<ScrolledEventArgs> eventFactory(FSharpFunc<object, FSharpFunc<ScrolledEventArgs, Unit>> handler) {
                return new EventHandler<ScrolledEventArgs>(
                    (sender, e) => FSharpFunc<object, ScrolledEventArgs>.InvokeFast(
                        handler,
                        sender,
                        e)
                );
            }
        
            Unit eventHandlerRegisterer(EventHandler<ScrolledEventArgs> eventDelegate) {
                scrollView.Scrolled += eventDelegate;
                return null;
            }

            Unit unregisterEvent(EventHandler<ScrolledEventArgs> eventDelegate) {
                scrollView.Scrolled -= eventDelegate;
                return null;
            }
            
            // This is the same wrapping as for SizeChanged, but with the generic handler type that
            // carries ScrolledEventArgs.
            eventHandlerRegisterer(eventFactory(callback));
            
            return scrollView;
        }      
    }
}
