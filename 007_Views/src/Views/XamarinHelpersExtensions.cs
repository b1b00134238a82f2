using System;
using System.Collections.Generic;
using Gjallarhorn;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using XF = Xamarin.Forms;

namespace Views
{
    public static partial class XamarinHelpers
    {
        /// <summary>A size of n units of the device scale.</summary>
        public static double scale(double n) => n * DevicePlatform.scaleFactor;

        /// <summary>Runs f when the view is clicked: a button's Clicked, any other view's tap.</summary>
        public static void onClick(this XF.View v, Action f)
        {
            if (v is XF.Button b)
            {
                b.Clicked += (sender, e) => f();
            }
            else
            {
                AddTapGesture(v, FuncConvert.FromAction(f));
            }
        }

        /// <summary>Runs the asynchronous command on each click, the button disabled meanwhile.</summary>
        public static void onClickCmd(this XF.Button b, FSharpFunc<Unit, FSharpAsync<Unit>> cmd) => AddButtonAsyncClick(b, cmd);

        /// <summary>The entry's text, "" for none.</summary>
        public static string text(this XF.Entry e) => GetEntryText(e);

        /// <summary>Applies f to the value and returns the value.</summary>
        public static T With<T>(this T x, Action<T> f)
        {
            f(x);
            return x;
        }

        /// <summary>Applies f to the layout and returns it.</summary>
        public static T under<T>(this T x, Action<T> f) where T : XF.Layout<XF.View> => With(x, f);

        /// <summary>The asynchronous computation a, then f of its result.</summary>
        public static FSharpAsync<U> bindAsync<T, U>(this FSharpAsync<T> a, Func<T, FSharpAsync<U>> f) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(a, FuncConvert.FromFunc(f));

        /// <summary>Runs f on the option's value, if it has one.</summary>
        public static void Iterate<T>(this FSharpOption<T> o, Action<T> f)
        {
            if (o != null) f(o.Value);
        }

        /// <summary>The option of f of the value.</summary>
        public static FSharpOption<U> Map<T, U>(this FSharpOption<T> o, Func<T, U> f) =>
            o != null ? FSharpOption<U>.Some(f(o.Value)) : null;

        /// <summary>The value, or null for none.</summary>
        public static T ToObj<T>(this FSharpOption<T> o) where T : class => o != null ? o.Value : null;

        /// <summary>A signal of f of the signal's value.</summary>
        public static ISignal<U> map<T, U>(this ISignal<T> s, Func<T, U> f) => SignalModule.map(FuncConvert.FromFunc(f), s);

        /// <summary>Starts the computation on the main thread, where it runs up to its first switch.</summary>
        public static void ContinueOnUIThread(this FSharpAsync<Unit> a)
        {
            XF.Device.BeginInvokeOnMainThread(() => FSharpAsync.StartImmediate(a, null));
        }
    }
}

namespace ViewModel.Functions
{
    public static class SignalExtensions
    {
        /// <summary>Calls f with the signal's value now and with each change, on the main thread.</summary>
        public static IDisposable SubscribeOnUI<T>(this ISignal<T> s, Action<T> f) =>
            Views.XamarinHelpers.bindUi(FuncConvert.FromAction(f), s);
    }
}

namespace Controls.List
{
    public static class LayoutExtensions
    {
        /// <summary>Replaces the layout's children by the views of the sequence.</summary>
        public static void setChildrenFromSeq<V>(this Xamarin.Forms.Layout<Xamarin.Forms.View> l, IEnumerable<V> views) where V : Xamarin.Forms.View =>
            Views.XamarinHelpers.SetChildren(l, views);
    }
}
