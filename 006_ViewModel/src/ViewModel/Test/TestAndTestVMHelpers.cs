/*
 * Gets a question test for a stored test record and supplies small function objects that a test
 * view model uses. FromTestRecord builds the test from locally held items and falls back to asking
 * the server for the whole test. Most helper objects carry an owning TestVM in their @this or
 * Owner field and read its test, nItems, serverComm or cd. The others are stateless singletons
 * exposed through a static Instance. Optional values follow F# conventions: a null FSharpOption is
 * None, so each check compares against null.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using EduTypes;
using FSUtils;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using LocalDbTypesQueries;
using Model.Activity;
using LocalDb;

using BaseTest = Questions.Test;


namespace ViewModel.Test {
    public static class Test {

        /// <summary>
        /// Returns a delayed async, so neither the local lookups nor the server call run until the
        /// caller starts it; the result is ValueNone when the test cannot be obtained.
        /// </summary>
        public static FSharpAsync<FSharpValueOption<BaseTest>> FromTestRecord(TestRecord tr, ServerComm.ServerComm sc) {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<FSharpValueOption<BaseTest>>>(_ => {
                // Each item code in the record is looked up locally, and the combined result is
                // then checked as a whole.
                var itemOpts = FSUtils.ValueOption.ofImmArray<Questions.TestItem>(
                    FSUtils.ImmArray.map<TestItemByCode, FSharpValueOption<Questions.TestItem>>(
                        FuncConvert.FromFunc((TestItemByCode ti) => ContentByCode.tryGetLocalTestItem(ti)),
                        tr.ItemsByCode));
                if (itemOpts.IsNone) {
                    // When the combined local result is ValueNone, the server is asked for the
                    // whole test by the record's Guid instead of for single items, and that server
                    // test is returned as is.
                    return builder.Bind(sc.tryGetContentAndAuth(EduTypes.ContentByCode.NewT(tr.Guid)),
                        FuncConvert.FromFunc((ContentResult<EduTypes.Content> cResAuthor) => {
                            // Unknown content is logged with the record's Guid and gives ValueNone
                            // rather than an exception.
                            if (cResAuthor.IsUnknownContent) {
                                Log.Error("Unable to load the test record: " + tr.Guid.ToString());
                                return builder.Return(FSharpValueOption<BaseTest>.ValueNone);
                            } else {
                                var cAuthor = ((ContentResult<EduTypes.Content>.FoundContent)cResAuthor).Item1;
                                // Only content of the test case is accepted; any other kind of
                                // content is logged and gives ValueNone.
                                if (cAuthor.IsT) {
                                    var test_ = ((EduTypes.Content.T)cAuthor).Item;
                                    return builder.Return(FSharpValueOption<BaseTest>.NewValueSome(test_));
                                } else {
                                    Log.Error("Unexpected content type returned from FromTestRecord");
                                    return builder.Return(FSharpValueOption<BaseTest>.ValueNone);
                                }
                            }
                        }));

                }
                else {
                    var items = itemOpts.Item;
                    // The test is rebuilt from the record's own fields plus the local items, with
                    // an empty string as the fifth constructor argument.
                    FSharpValueOption<BaseTest> test = FSharpValueOption<BaseTest>.NewValueSome(
                        new BaseTest(tr.Guid, tr.Title, items, tr.Tags, "", tr.CreatedByUser, tr.InstitutionId));

                    return builder.Return(test);
                }
            }));
        }
    }
}

namespace GraphRendering
{
	/// <summary>
	/// Function objects that are passed where F# functions are expected; those holding a TestVM
	/// need that field set before Invoke is called.
	/// </summary>
	internal static class TestVMHelpers
	{
		[System.Serializable]
		internal sealed class AssignmentSettingsFactory : Microsoft.FSharp.Core.FSharpFunc<Questions.TestAssignment, ViewModel.Question.AssignmentSettingsVM>
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public ViewModel.Test.TestVM @this;
			public override ViewModel.Question.AssignmentSettingsVM Invoke(Questions.TestAssignment ta)
			{
				// Each call creates a new settings view model sharing the owner's serverComm and
				// adds it to the owner's cd before returning it.
				var asm__ = new ViewModel.Question.AssignmentSettingsVM(ta, this.@this.serverComm);
				this.@this.cd.Add(asm__);
				return asm__;
			}
		}
		[System.Serializable]
		internal sealed class ItemAtIndex : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpOption<Questions.TestItem>>
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public ViewModel.Test.TestVM @this;
			public override Microsoft.FSharp.Core.FSharpOption<Questions.TestItem> Invoke(int i)
			{
				// Relies on nItems not exceeding the length of test.Items. For example, with
				// nItems 3, index 2 gives Some(items[2]) and index 3 gives None (null).
				if (i < this.@this.nItems)
				{
					var items = this.@this.test.Items;
					return Microsoft.FSharp.Core.FSharpOption<Questions.TestItem>.Some(items[i]);
				}
				else
					return null;
			}
		}
		[System.Serializable]
		internal sealed class OptionItemBinder : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.FSharpOption<Questions.TestItem>>
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpOption<Questions.TestItem>> binder;
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal OptionItemBinder(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpOption<Questions.TestItem>> binder)
			{
				this.binder = binder;
			}
			public override Microsoft.FSharp.Core.FSharpOption<Questions.TestItem> Invoke(Microsoft.FSharp.Core.FSharpOption<int> option)
			{
				// Option.Bind leaves None as None and passes the index inside Some to the wrapped
				// lookup, so a missing index yields no item.
				return Microsoft.FSharp.Core.OptionModule.Bind<int, Questions.TestItem>(this.binder, option);
			}
		}
		[System.Serializable]
		internal sealed class StartAttemptAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public ViewModel.Test.TestVM @this;
			public Microsoft.FSharp.Core.FSharpOption<Questions.TestAssignment> assignmentOpt;
			public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
			{
				{
					var vm = this.@this;
					// Data is refreshed before the attempt is recorded, and syncing starts only
					// after the activity has been stored.
					vm.updateData();
					// With no assignment (null option), the attempt is recorded against the test
					// itself by its Guid; otherwise it is recorded against the assignment's Id.
					// Both are stamped with the current instant.
					if (assignmentOpt == null)
						LocalDbTypesQueries.Activities.AddTimedActivity(new Model.Activity.TimedActivity(Model.Activity.Activity.NewAttempt(Model.Activity.AttemptContext.NewQuestionSet(vm.test.Guid)), FSUtils.Instant.Now));
					else
					{
						var assignment = this.assignmentOpt.Value;
						LocalDbTypesQueries.Activities.AddTimedActivity(new Model.Activity.TimedActivity(Model.Activity.Activity.NewAttempt(Model.Activity.AttemptContext.NewAssignment(assignment.Id)), FSUtils.Instant.Now));
					}
					// Null is passed because F# unit is represented as null here, and the returned
					// unit is passed straight back.
					return vm.serverComm.StartSync.Invoke(null);
				}
			}
		}
		[System.Serializable]
		internal sealed class IsSomeIndex : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, bool>
		{
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal IsSomeIndex()
			{
			}
			public override bool Invoke(Microsoft.FSharp.Core.FSharpOption<int> option)
			{
				// True for Some, since None is represented by null; one shared instance is created
				// in the static constructor because the predicate holds no state.
				return option != null;
			}
			internal static readonly GraphRendering.TestVMHelpers.IsSomeIndex Instance;
			static IsSomeIndex()
			{
				GraphRendering.TestVMHelpers.IsSomeIndex.Instance = new GraphRendering.TestVMHelpers.IsSomeIndex();
			}
		}
		[System.Serializable]
		internal sealed class IsPresentIndex : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, bool>
		{
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal IsPresentIndex()
			{
			}
			public override bool Invoke(Microsoft.FSharp.Core.FSharpOption<int> option)
			{
				// Same test as IsSomeIndex, true when an index is present.
				return option != null;
			}
			internal static readonly GraphRendering.TestVMHelpers.IsPresentIndex Instance;
			static IsPresentIndex()
			{
				GraphRendering.TestVMHelpers.IsPresentIndex.Instance = new GraphRendering.TestVMHelpers.IsPresentIndex();
			}
		}
		[System.Serializable]
		internal sealed class IsNoItem : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Questions.TestItem>, bool>
		{
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal IsNoItem()
			{
			}
			public override bool Invoke(Microsoft.FSharp.Core.FSharpOption<Questions.TestItem> option)
			{
				// True only when no item is present, i.e. the option is None.
				return !(option != null);
			}
			internal static readonly GraphRendering.TestVMHelpers.IsNoItem Instance;
			static IsNoItem()
			{
				GraphRendering.TestVMHelpers.IsNoItem.Instance = new GraphRendering.TestVMHelpers.IsNoItem();
			}
		}
		[System.Serializable]
		internal sealed class IdentityBool : Microsoft.FSharp.Core.FSharpFunc<bool, bool>
		{
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal IdentityBool()
			{
			}
			public override bool Invoke(bool x)
			{
				// Serves as the predicate for FindFirstTrueIndex, so each flag is its own match.
				return x;
			}
			internal static readonly GraphRendering.TestVMHelpers.IdentityBool Instance;
			static IdentityBool()
			{
				GraphRendering.TestVMHelpers.IdentityBool.Instance = new GraphRendering.TestVMHelpers.IdentityBool();
			}
		}
		[System.Serializable]
		internal sealed class FindFirstTrueIndex : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<bool>, Microsoft.FSharp.Core.FSharpOption<int>>
		{
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal FindFirstTrueIndex()
			{
			}
			public override Microsoft.FSharp.Core.FSharpOption<int> Invoke(System.Collections.Immutable.ImmutableArray<bool> source)
			{
				// Gives the position of the first true flag. For example, [false, true, true]
				// gives Some 1, while an array that is empty or all false gives None.
				return Microsoft.FSharp.Collections.SeqModule.TryFindIndex<bool>(GraphRendering.TestVMHelpers.IdentityBool.Instance, source);
			}
			internal static readonly GraphRendering.TestVMHelpers.FindFirstTrueIndex Instance;
			static FindFirstTrueIndex()
			{
				GraphRendering.TestVMHelpers.FindFirstTrueIndex.Instance = new GraphRendering.TestVMHelpers.FindFirstTrueIndex();
			}
		}
		[System.Serializable]
		internal sealed class IncrementFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.FSharpOption<int>>>
		{
			public ViewModel.Test.TestVM Owner;
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal IncrementFunc(ViewModel.Test.TestVM owner)
			{
				this.Owner = owner;
			}
			public override Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.FSharpOption<int>> Invoke(int inc)
			{
				// Curried: applying a step size returns the owner's increment function for that
				// step, which then maps an optional index to an optional index.
				return this.Owner.increment(inc);
			}
		}
		[System.Serializable]
		internal sealed class IncrementFuncAlt : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.FSharpOption<int>>>
		{
			public ViewModel.Test.TestVM Owner;
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal IncrementFuncAlt(ViewModel.Test.TestVM owner)
			{
				this.Owner = owner;
			}
			public override Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.FSharpOption<int>> Invoke(int inc)
			{
				// Same behaviour as IncrementFunc, delegating the step to the owner's increment.
				return this.Owner.increment(inc);
			}
		}
		[System.Serializable]
		internal sealed class UnfinishedItemFilter : Microsoft.FSharp.Core.FSharpFunc<Questions.TestItem, bool>
		{
			public FSUtils.Instant until;
			public FSUtils.Instant from;
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal UnfinishedItemFilter(FSUtils.Instant until, FSUtils.Instant from)
			{
				this.until = until;
				this.from = from;
			}
			public override bool Invoke(Questions.TestItem ti)
			{
				// Used as a filter predicate over test items, checking each item against the same
				// fixed time window.
				return LocalDb.Attempts.isUnfinished(ti, this.from, this.until);
			}
		}
		[System.Serializable]
		internal sealed class OffsetIndex : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpOption<int>>
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public ViewModel.Test.TestVM @this;
			public int inc;
			internal OffsetIndex(ViewModel.Test.TestVM this_, int inc_) { this.@this = this_; this.inc = inc_; }
			public override Microsoft.FSharp.Core.FSharpOption<int> Invoke(int ind)
			{
				{
					// Moves an index by inc and keeps it only if it lands inside test.Items. For
					// example, with 5 items, 2 + 1 gives Some 3, 4 + 1 gives None and 0 − 1 gives
					// None.
					var newInd = ind + this.inc;
					if (newInd >= 0)
					{
						var items = this.@this.test.Items;
						if (newInd < items.Length)
							return Microsoft.FSharp.Core.FSharpOption<int>.Some(newInd);
						else
							return null;
					}
					else
						return null;
				}
			}
		}
		[System.Serializable]
		internal sealed class OffsetIndexBinder : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.FSharpOption<int>>
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpOption<int>> binder;
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal OffsetIndexBinder(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpOption<int>> binder)
			{
				this.binder = binder;
			}
			public override Microsoft.FSharp.Core.FSharpOption<int> Invoke(Microsoft.FSharp.Core.FSharpOption<int> option)
			{
				// Lets OffsetIndex be chained over an optional index: None stays None, and Some
				// passes through the bounds-checked offset.
				return Microsoft.FSharp.Core.OptionModule.Bind<int, int>(this.binder, option);
			}
		}
	}
}
