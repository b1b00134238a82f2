/*
 * A vertical list that turns an item array into views lazily, 50 at a time, as the user nears the
 * bottom of its ScrollView. Scroll and size events call addChunk, which queues the current loaded
 * count. A background F# async loop started in the constructor takes those requests and hands each
 * matching one to LazyScrollHelpers.LoadChunkAsync, which adds views on the main thread and
 * advances nLoaded. Cancelling cd's token stops the loop and closes the queue.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using QuestionViews;


namespace Views{
    public class LazyScrollView<T>{
        public readonly T[] items;

        public readonly FSharpFunc<T, View> generator;
        public readonly StackLayout sl = new StackLayout{Orientation = StackOrientation.Vertical};
        public View sv => scrollV;
        public readonly ScrollView scrollV = new ScrollView();
        public readonly View loadArrow;
        public readonly View spaceTaker;
        public readonly CancellationDisposable cd;
        
        public readonly BlockingCollection<int> viewsToBeAdded;
        /// <summary>
        /// Count of items already turned into views; it is also the index of the next item to
        /// generate.
        /// </summary>
        public int nLoaded;

        private bool visible = true;
        // visible should refer to the visibility of the whole scrollview,
        public bool Visible{get => visible; set {
            visible=value;
        }}
        public LazyScrollView(T[] items, FSharpFunc<T, View> generator){
            this.items = items;
            this.generator = generator;
            var overlayLoadArrow= new StackLayout {Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill};
            loadArrow = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,

            };
            var spaceTakerOverlay = new StackLayout {Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill};
            spaceTaker = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            // Size changes matter because a freshly laid out or still short list can sit at the
            // bottom without any scrolling, so the same near-bottom test requests another chunk.
            sl.onSizeChanged(FuncConvert.FromFunc<object, FSharpFunc<EventArgs, Unit>>(
                sender => LazyScrollHelpers.CreateScrollHandler<T, EventArgs>(this)));
            scrollV.onScrolled(FuncConvert.FromFunc<object, FSharpFunc<ScrolledEventArgs, Unit>>(
                sender => LazyScrollHelpers.CreateScrollHandler<T, ScrolledEventArgs>(this)));
            overlayLoadArrow.Children.Add(loadArrow);
            spaceTakerOverlay.Children.Add(spaceTaker);
            scrollV.Content=sl;
             
            viewsToBeAdded = new BlockingCollection<int>();

            cd = new CancellationDisposable();
            var comp = addChunksToBeLoaded();
            // The loop runs under cd's token; on cancellation the queue is marked complete and
            // disposed.
            FSharpAsync.Start(FSharpAsync.TryCancelled(
            comp,

            FuncConvert.FromAction<OperationCanceledException>(exc=>{
                viewsToBeAdded.CompleteAdding();
                viewsToBeAdded.Dispose();
                
            })),
            FSharpOption<System.Threading.CancellationToken>.Some(cd.Token));
        }

        public void addChunk(){
            // Only a position is queued. Repeated events at the same scroll position enqueue the
            // same value, and the loop drops the extras.
            if (!cd.DisposedRequested) viewsToBeAdded.TryAdd(nLoaded);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "<Pending>")]
        public FSharpAsync<Unit> addChunksToBeLoaded(){
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            var currentNLoaded = 0;
            return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unitVar =>
                builder.While(
                    FuncConvert.FromFunc<Unit, bool>(unitVar0 => !cd.DisposedRequested),
                    builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unitVar1 => {
                        // The 200 ms timeout lets the loop recheck DisposedRequested even when no
                        // requests arrive.
                        if (viewsToBeAdded.TryTake(out currentNLoaded, 200)){
                    
                            // A request counts only if it still matches nLoaded, because older
                            // queued values become stale once a chunk is added.
                            if (nLoaded==currentNLoaded && nLoaded<items.Length){
                            int lastToLoad;
                            // Example: 120 items load as 0 to 49, then 50 to 99, then 100 to 119,
                            // where nLoaded+50 is 150 and the end is clamped to 119.
                            var tmp = nLoaded+50;
                            if (tmp<items.Length) lastToLoad = tmp-1 ;
                            else lastToLoad= items.Length-1;
                            // Binding waits for the main-thread load to finish before the next
                            // take, so chunks never overlap.
                            return builder.Bind(
                                LazyScrollHelpers.LoadChunkAsync(this, lastToLoad),
                                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unitVar2 => builder.Return<Unit>(null)));
                            } else return builder.Zero();
                        } else return builder.Zero();
                    })))));
        }
    }
    

}
