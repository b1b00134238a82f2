/*
 * Queues item indices into a blocking collection for an async loop started under cd's cancellation
 * token. addChunk queues the index held in nLoaded, and a completer runs if that loop is
 * cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using FSUtils;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Views {
  /// <summary>
  /// Automatically loads items in views asynchronously into a ScrollView. Disposal cancels the loading process
  /// </summary>
  [Serializable]
  public class LazyScrollView<a> : IDisposable {
    internal ImmutableArray<a> items;
    internal FSharpFunc<a,View> generator;
    internal ConcurrentCD cd;
    internal Int32 nLoaded;
    internal BoxView spaceTaker;
    internal StackLayout sl;
    internal BlockingCollection<Int32> viewsToBeAdded;
    internal ScrollView scrollV;
    void IDisposable.Dispose() { cd.Dispose(); }
    /// <summary>
    /// Nothing is queued once nLoaded reaches items.Length; for example, with 10 items and nLoaded
    /// at 10 the call returns at once.
    /// </summary>
    internal void addChunk() { if (nLoaded < items.Length) { viewsToBeAdded.TryAdd(nLoaded); return; } else return; }
    /// <summary>
    /// Delay builds the loop only when the async starts. TryCancelled runs the completer only on
    /// cancellation through cd's token, not on normal completion. top is a mutable counter,
    /// starting at 0, that the loop receives.
    /// </summary>
    internal void startViewProcessor() { var finallyFunc = new QuestionViews.LazyScrollHelpers.ChunkQueueCompleter<a>(this); var top = new FSharpRef<Int32>(0); var asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder; var tokenOption = FSharpOption<System.Threading.CancellationToken>.Some(cd.CancellationToken); FSharpAsync.Start(FSharpAsync.TryCancelled(asyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new QuestionViews.LazyScrollHelpers.ChunkLoadLoop<a>(this,top)),finallyFunc),tokenOption); }
  }
}
