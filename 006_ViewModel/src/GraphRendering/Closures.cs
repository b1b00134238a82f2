/*
 * Function objects that F# library calls such as Option.map, Signal.map and Seq.forall invoke
 * while section and document view models are built. SectionViewModelFactory creates one child
 * SectionVM per subsection index and threads a running count of required test items through the
 * shared reference cell qReqCBef, so each child starts where the previous one ended.
 * RequiredCompletionSignal and RequiredCountAtLeast turn the document's signal holding the first
 * test item that requires completion into a per-section bool signal. CompletionMessage turns the
 * array of unfinished flags into status text, and the remaining closures test, split and filter
 * (test item, flag) tuples.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using EduTypes;
using ViewModel.Document;

namespace GraphRendering
{
    internal static class Closures
    {
        [Serializable]
        internal sealed class NumberLabeler : FSharpFunc<string, string>
        {
            public int Offset;

            internal NumberLabeler(int offset)
            {
                this.Offset = offset;
            }

            /// <summary>
            /// Appends the one-based number and a period to the prefix, so p "2." with Offset 0
            /// gives "2.1." and with Offset 2 gives "2.3.".
            /// </summary>
            public override string Invoke(string p)
            {
                return p + (Offset + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + ".";
            }
        }

        [Serializable]
        internal sealed class SectionViewModelFactory : OptimizedClosures.FSharpFunc<int, Document.Section, SectionVM>
        {
            public SectionVM @this;
            /// <summary>
            /// Shared between calls: each Invoke reads it as the required-item count before this
            /// subsection and overwrites it with the count after, so subsections must be built one
            /// at a time in index order.
            /// </summary>
            public FSharpRef<int> qReqCBef;

            public override SectionVM Invoke(int i, Document.Section subS)
            {
                // Numbers the parent's prefix with this subsection's index; a parent with no
                // prefix gives children no prefix.
                FSharpOption<string> prefix_ = OptionModule.Map(new NumberLabeler(i), this.@this.prefix);
                // With ShowFirst only the subsection at index 0 starts expanded. HideAll collapses
                // all of them and ShowAll expands all of them.
                bool show = (this.@this).section.InitSubsectionDisplay switch {
                    Document.InitSubsectionDisplay.HideAll => false,
                    Document.InitSubsectionDisplay.ShowFirst => i == 0,
                    Document.InitSubsectionDisplay.ShowAll => true,
                    var _e => throw new MatchFailureException (@"D:\a\1\s\ViewModels\DocumentVM.fs", 44, 22),
                };
                // The child sits one level below the parent and receives the parent's signal for
                // the test item requiring completion.
                SectionVM r_ = new SectionVM(subS, prefix_, (this.@this).sectionLevel + 1, i, show, qReqCBef.contents, (this.@this).indexOfTestItemRequiringCompletion);
                // Hands this child's end count to the next subsection; e.g. if the count before is
                // 2 and this child holds 3 required items, the next child starts from its
                // RequiredTIsAtEnd.
                qReqCBef.contents = (r_).RequiredTIsAtEnd;
                return r_;
            }
        }

        [Serializable]
        internal sealed class RequiredCountAtLeast : FSharpFunc<FSharpOption<int>, bool>
        {
            public int cachedCurrentRequiredTIs;

            internal RequiredCountAtLeast(int cachedCurrentRequiredTIs)
            {
                this.cachedCurrentRequiredTIs = cachedCurrentRequiredTIs;
            }

            /// <summary>
            /// None means no test item currently requires completion, giving true. Some 3 gives
            /// true when the cached count is 3 or less and false when it is 4 or more.
            /// </summary>
            public override bool Invoke(FSharpOption<int> _arg1)
            {
                if (_arg1 != null) {
                    return _arg1.Value >= cachedCurrentRequiredTIs;
                } else {
                    return true;
                }
            }
        }

        [Serializable]
        internal sealed class RequiredCompletionSignal : FSharpFunc<Unit, ISignal<bool>>
        {
            public SectionVM Section;
            public int cachedCurrentRequiredTIs;

            internal RequiredCompletionSignal(SectionVM section, int cachedCurrentRequiredTIs)
            {
                this.Section = section;
                this.cachedCurrentRequiredTIs = cachedCurrentRequiredTIs;
            }

            /// <summary>
            /// Each call creates a new mapped signal over the section's shared index signal, with
            /// the count fixed when this object was constructed.
            /// </summary>
            public override ISignal<bool> Invoke(Unit unitVar0)
            {
                return SignalModule.map(new RequiredCountAtLeast(cachedCurrentRequiredTIs), (Section).indexOfTestItemRequiringCompletion);
            }
        }

        [Serializable]
        internal sealed class TestItemLookup : FSharpFunc<TestItemByCode, FSharpValueOption<Questions.TestItem>>
        {
            public ServerComm.ServerComm Server;

            internal TestItemLookup(ServerComm.ServerComm server)
            {
                this.Server = server;
            }

            public override FSharpValueOption<Questions.TestItem> Invoke(TestItemByCode x)
            {
                // Blocks the calling thread until the server lookup finishes.
                return FSharpAsync.RunSynchronously(Server.tryGetTestItem(x), null, null);
            }
        }

        [Serializable]
        internal sealed class FirstRequiringCompletionIndex : FSharpFunc<ImmutableArray<bool>, FSharpOption<int>>
        {
            public DocumentVM @this;

            public override FSharpOption<int> Invoke(ImmutableArray<bool> unfinished)
            {
                // Lets the document's own rule compute the index whenever the unfinished-flags
                // signal changes.
                return this.@this.getIndexOfTestItemRequiringCompletion(unfinished);
            }
        }

        [Serializable]
        internal sealed class NotPredicate : FSharpFunc<bool, bool>
        {
            internal NotPredicate()
            {
            }

            public override bool Invoke(bool value)
            {
                return !value;
            }

            /// <summary>
            /// Stateless, so one shared instance serves all callers.
            /// </summary>
            internal static readonly NotPredicate Instance = new NotPredicate();
        }

        [Serializable]
        internal sealed class CompletionMessage : FSharpFunc<ImmutableArray<bool>, string>
        {
            public DocumentVM @this;

            /// <summary>
            /// The checks run in order. With an empty test the result is "" even though ForAll over
            /// an empty array would be true. When every flag is false the lesson counts as
            /// complete. Otherwise the text is singular if some item blocks progress and plural if
            /// none does.
            /// </summary>
            public override string Invoke(ImmutableArray<bool> unfinished)
            {
                if ((this.@this).fullTest.Length == 0) {
                    return "";
                } if (SeqModule.ForAll(NotPredicate.Instance, unfinished)) {
                    return "Lesson completed - well done!";
                } if ((this.@this).getIndexOfTestItemRequiringCompletion(unfinished) != null) {
                    return "Answer the question to continue.";
                } else {
                    return "Answer the questions to complete the lesson.";
                }
            }
        }

        [Serializable]
        internal sealed class IsUnfinishedTestItem : FSharpFunc<Tuple<Questions.TestItem, bool>, bool>
        {
            internal IsUnfinishedTestItem()
            {
            }

            /// <summary>
            /// Only the test item is consulted; its attempts are checked over the whole span from
            /// the earliest instant up to now.
            /// </summary>
            public override bool Invoke(Tuple<Questions.TestItem, bool> tupledArg)
            {
                Questions.TestItem t = tupledArg.Item1;
                return LocalDb.Attempts.isUnfinished(t, FSUtils.Instant.MinValue, FSUtils.Instant.Now);
            }

            internal static readonly IsUnfinishedTestItem Instance = new IsUnfinishedTestItem();
        }

        [Serializable]
        internal sealed class PairWithFlag : FSharpFunc<bool, Tuple<bool, bool>>
        {
            public bool reqCompletion;

            internal PairWithFlag(bool reqCompletion)
            {
                this.reqCompletion = reqCompletion;
            }

            public override Tuple<bool, bool> Invoke(bool unf)
            {
                return new Tuple<bool, bool>(reqCompletion, unf);
            }
        }

        [Serializable]
        internal sealed class SplitTestItemFlag : FSharpFunc<Tuple<Questions.TestItem, bool>, FSharpFunc<bool, Tuple<bool, bool>>>
        {
            internal SplitTestItemFlag()
            {
            }

            /// <summary>
            /// Curried in two steps: the tuple supplies the requires-completion flag, and the
            /// returned function pairs that flag with the unfinished flag given later.
            /// </summary>
            public override FSharpFunc<bool, Tuple<bool, bool>> Invoke(Tuple<Questions.TestItem, bool> tupledArg)
            {
                Questions.TestItem t = tupledArg.Item1;
                bool reqCompletion = tupledArg.Item2;
                return new PairWithFlag(reqCompletion);
            }

            internal static readonly SplitTestItemFlag Instance = new SplitTestItemFlag();
        }

        [Serializable]
        internal sealed class ValueSomeIfRequired : FSharpFunc<Tuple<bool, bool>, FSharpValueOption<bool>>
        {
            internal ValueSomeIfRequired()
            {
            }

            /// <summary>
            /// (true, false) gives ValueSome false and (true, true) gives ValueSome true, while any
            /// (false, _) gives ValueNone, so only items that require completion contribute a
            /// value.
            /// </summary>
            public override FSharpValueOption<bool> Invoke(Tuple<bool, bool> tupledArg)
            {
                bool reqCompletion = tupledArg.Item1;
                bool unf = tupledArg.Item2;
                if (reqCompletion) {
                    return FSharpValueOption<bool>.NewValueSome(unf);
                } else {
                    return FSharpValueOption<bool>.ValueNone;
                }
            }

            internal static readonly ValueSomeIfRequired Instance = new ValueSomeIfRequired();
        }

        [Serializable]
        internal sealed class IdentityBool : FSharpFunc<bool, bool>
        {
            internal IdentityBool()
            {
            }

            /// <summary>
            /// Returns its argument unchanged; used where a predicate over bools is needed as is.
            /// </summary>
            public override bool Invoke(bool x)
            {
                return x;
            }

            internal static readonly IdentityBool Instance = new IdentityBool();
        }
    }
}
