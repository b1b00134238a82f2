/*
 * Helpers for LazyScrollView: a test that asks for another chunk once the scroll position nears
 * the bottom, and a main-thread step that appends one chunk of generated views and shrinks the
 * placeholder below them.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Views;

namespace QuestionViews{
    internal static class LazyScrollHelpers {
        internal static FSharpFunc<TArg, Unit> CreateScrollHandler<T, TArg>(LazyScrollView<T> view) =>
            FuncConvert.FromAction<TArg>(args => {
                // This fires when the offset is within 5 units of the lowest reachable offset;
                // content shorter than the viewport makes the right side negative, so it fires at
                // once.
                if (view.scrollV.ScrollY >= view.sl.Height - view.scrollV.Height - 5){
                    view.addChunk();
                }
            });

        internal static FSharpAsync<Unit> LoadChunkAsync<T>(LazyScrollView<T> view, int lastToLoad) =>
            FSharpAsync.AwaitTask(Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() => {
                int iStart = view.nLoaded;
                if (lastToLoad>=iStart) for(int i= iStart; i != lastToLoad+1; i++)
                    if (!view.cd.DisposedRequested) {
                        view.sl.Children.Add(view.generator.Invoke(view.items[i]));
                    }
                view.nLoaded = lastToLoad+1;

                // Example: 120 items after a first chunk of 50 leaves 70, so the placeholder is
                // asked for 7000 times the scale factor.
                var loadLeft=view.items.Length - view.nLoaded;
                if (loadLeft==0) view.spaceTaker.IsVisible=false;
                else view.spaceTaker.HeightRequest = 100d * DevicePlatform.scaleFactor * loadLeft;
            }));
    }
}
