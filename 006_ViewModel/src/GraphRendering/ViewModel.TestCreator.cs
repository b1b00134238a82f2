/*
 * F# function objects for the test-creator view model, built as FSharpFunc subclasses so they can
 * be passed into F# async pipelines. Assigning a test runs AssignAfterSaveAsync, which may save
 * first, then AssignQuestionSetAsync, which posts the assignment, then AssignmentResponseHandler,
 * which turns the reply into a Result. Saving runs SaveTestAsync, which picks the test's identity
 * and posts it, then SaveResponseHandler, which writes that identity back into the view model only
 * on success. The closures share state through the TestCreatorVM's Value properties and its server
 * connection. The remaining classes are small predicates and converters.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ViewModel.TestCreator;

namespace GraphRendering
{
    /// <summary>
    /// Holder for the closures; each one is a sealed FSharpFunc, so F# code can call it like an
    /// ordinary function.
    /// </summary>
    internal static class TestCreatorContinuations
    {
        /// <summary>
        /// Returns true when the search result array has no elements; it holds no state, so the
        /// single Instance can be reused.
        /// </summary>
        [Serializable]
        internal sealed class SearchResultsEmptyCheck : FSharpFunc<ImmutableArray<EduTypes.SearchResult>, bool>
        {
            internal static readonly SearchResultsEmptyCheck Instance = new SearchResultsEmptyCheck();

            internal SearchResultsEmptyCheck()
            {
            }

            public override bool Invoke(ImmutableArray<EduTypes.SearchResult> source)
            {
                return SeqModule.IsEmpty(source);
            }
        }

        // Editing is allowed only for a loaded, non-empty test created by the current user
        [Serializable]
        internal sealed class OwnedEditableCheck : OptimizedClosures.FSharpFunc<bool, bool, int, bool>
        {
            /// <summary>
            /// Must be set before Invoke; vm.userId is read on each call, not captured when the
            /// object is built.
            /// </summary>
            public TestCreatorVM vm;

            /// <summary>
            /// Example: hue true, empty false, cbu 7 with vm.userId 7 gives true; cbu 8, or empty
            /// true, gives false.
            /// </summary>
            public override bool Invoke(bool hue, bool empty, int cbu)
            {
                return hue && !empty && cbu == vm.userId;
            }
        }

        /// <summary>
        /// Stateless boolean negation, shared through Instance.
        /// </summary>
        [Serializable]
        internal sealed class NegateBool : FSharpFunc<bool, bool>
        {
            internal static readonly NegateBool Instance = new NegateBool();

            internal NegateBool()
            {
            }

            public override bool Invoke(bool value)
            {
                return !value;
            }
        }

        /// <summary>
        /// Keeps a save's error but drops its success text, so a save result fits the unit-typed
        /// assignment pipeline. Example: Error "x" becomes Error "x" and Ok "Saved" becomes Ok ().
        /// </summary>
        [Serializable]
        internal sealed class DiscardResultValue : FSharpFunc<FSharpResult<string, string>, FSharpResult<Unit, string>>
        {
            internal static readonly DiscardResultValue Instance = new DiscardResultValue();

            internal DiscardResultValue()
            {
            }

            public override FSharpResult<Unit, string> Invoke(FSharpResult<string, string> result)
            {
                if (result.IsError)
                {
                    return FSharpResult<Unit, string>.NewError(result.ErrorValue);
                }
                // F# represents the unit value as null, so this is Ok ().
                return FSharpResult<Unit, string>.NewOk(null);
            }
        }

        /// <summary>
        /// Converts the server's reply to an assignment request into a Result and starts a
        /// background refresh of the class list.
        /// </summary>
        [Serializable]
        internal sealed class AssignmentResponseHandler : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public TestCreatorVM vm;

            internal AssignmentResponseHandler(TestCreatorVM vm)
            {
                this.vm = vm;
            }

            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(Model.ApiMessage.Response response)
            {
                // No harm in refreshing the classes early; it runs in the background
                FSharpAsync.Start(FSharpAsync.Ignore(vm.serverComm.UpdateClasses.Invoke(null)), null);

                FSharpResult<Unit, string> result;
                // Success maps to Ok, Error keeps the server's message, and any other response tag
                // becomes a generic assignment error.
                switch (response.Tag)
                {
                    case Model.ApiMessage.Response.Tags.Success:
                        result = FSharpResult<Unit, string>.NewOk(null);
                        break;
                    case Model.ApiMessage.Response.Tags.Error:
                        result = FSharpResult<Unit, string>.NewError(((Model.ApiMessage.Response.Error)response).Item);
                        break;
                    default:
                        result = FSharpResult<Unit, string>.NewError("Error assigning");
                        break;
                }
                // The result is already computed, so the returned async only hands it back.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(result);
            }
        }

        /// <summary>
        /// Second step of assigning: it runs only if the save step succeeded, then posts the
        /// question set to the class.
        /// </summary>
        [Serializable]
        internal sealed class AssignQuestionSetAsync : FSharpFunc<FSharpResult<Unit, string>, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public TestCreatorVM vm;
            public Questions.AssignmentSettings settings;
            public int classId;

            internal AssignQuestionSetAsync(TestCreatorVM vm, Questions.AssignmentSettings settings, int classId)
            {
                this.vm = vm;
                this.settings = settings;
                this.classId = classId;
            }

            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(FSharpResult<Unit, string> saveResult)
            {
                // A failed save stops the chain here and no assignment message is sent; its error
                // text is passed on unchanged.
                if (saveResult.IsError)
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpResult<Unit, string>.NewError(saveResult.ErrorValue));
                }

                // vm.guid.Value is read only now, after the save step has finished, so it is the
                // identity of the test as last saved.
                FSharpAsync<Model.ApiMessage.Response> post =
                    vm.serverComm.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewAssignQuestionSet(classId, vm.guid.Value, settings));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Model.ApiMessage.Response, FSharpResult<Unit, string>>(
                    post, new AssignmentResponseHandler(vm));
            }
        }

        /// <summary>
        /// First step of assigning: it makes sure the test is saved, then hands over to
        /// AssignQuestionSetAsync with the same settings and class id.
        /// </summary>
        [Serializable]
        internal sealed class AssignAfterSaveAsync : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public TestCreatorVM vm;
            public Questions.AssignmentSettings settings;
            public int classId;

            internal AssignAfterSaveAsync(TestCreatorVM vm, Questions.AssignmentSettings settings, int classId)
            {
                this.vm = vm;
                this.settings = settings;
                this.classId = classId;
            }

            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(Unit unitVar)
            {
                // Both flags are read when Invoke runs, not when this object is constructed.
                bool hasUnsavedEdits = vm.hasUnsavedEdits.Value;
                bool isSaveable = vm.isSaveable.Value;

                FSharpAsync<FSharpResult<Unit, string>> saveStep;
                // Unsaved and saveable edits trigger a SaveOrCreate save. Unsaved edits that
                // cannot be saved give an error. No unsaved edits skip the save with Ok.
                if (hasUnsavedEdits)
                {
                    if (isSaveable)
                    {
                        saveStep = FSUtils.Async.map<FSharpResult<string, string>, FSharpResult<Unit, string>>(
                            DiscardResultValue.Instance, vm.save(SaveOperation.SaveOrCreate));
                    }
                    else
                    {
                        saveStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Return(
                            FSharpResult<Unit, string>.NewError("Please save before assigning."));
                    }
                }
                else
                {
                    saveStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpResult<Unit, string>.NewOk(null));
                }

                // All three outcomes flow into AssignQuestionSetAsync, which decides from the
                // Result whether to post.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<FSharpResult<Unit, string>, FSharpResult<Unit, string>>(
                    saveStep, new AssignQuestionSetAsync(vm, settings, classId));
            }
        }

        /// <summary>
        /// Turns the server's reply to a save into Ok "Saved" or an error, and on success makes the
        /// view model reflect what was saved.
        /// </summary>
        [Serializable]
        internal sealed class SaveResponseHandler : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<FSharpResult<string, string>>>
        {
            public TestCreatorVM vm;
            public string newTitle;
            public Guid newGuid;
            public int newCreatedBy;

            public override FSharpAsync<FSharpResult<string, string>> Invoke(Model.ApiMessage.Response response)
            {
                FSharpResult<string, string> result;
                switch (response.Tag)
                {
                    case Model.ApiMessage.Response.Tags.Success:
                        result = FSharpResult<string, string>.NewOk("Saved");
                        break;
                    case Model.ApiMessage.Response.Tags.Error:
                        result = FSharpResult<string, string>.NewError(((Model.ApiMessage.Response.Error)response).Item);
                        break;
                    default:
                        Log.Error("Unexpected Response type from save");
                        result = FSharpResult<string, string>.NewError("Unable to save the test");
                        break;
                }

                // Only update the view model if the save succeeded
                if (!result.IsError)
                {
                    // These are the values SaveTestAsync sent, so after a SaveAs the view model
                    // refers to the new copy. Clearing hasUnsavedEdits lets a later assignment
                    // skip its save step.
                    vm.guid.Value = newGuid;
                    vm.title.Value = newTitle;
                    vm.createdByUser.Value = newCreatedBy;
                    vm.hasUnsavedEdits.Value = false;
                }

                // The returned async does no further work; it just yields the computed result.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(result);
            }
        }

        /// <summary>
        /// Sends the current test to the server, either under its existing identity or as a new
        /// copy.
        /// </summary>
        [Serializable]
        internal sealed class SaveTestAsync : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public TestCreatorVM vm;
            public SaveOperation saveOp;

            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                Tuple<Guid, string, int> target;
                // SaveOrCreate keeps the current guid, title and creator. SaveAs uses the new guid
                // and title and makes the current user the creator, so the copy passes
                // OwnedEditableCheck.
                if (saveOp.IsSaveOrCreate)
                {
                    target = new Tuple<Guid, string, int>(vm.guid.Value, vm.title.Value, vm.createdByUser.Value);
                }
                else
                {
                    var saveAs = (SaveOperation.SaveAs)saveOp;
                    target = new Tuple<Guid, string, int>(saveAs.newGuid, saveAs.newTitle, vm.userId);
                }

                // Unpacked so the same three values go into both the request and the response
                // handler.
                string newTitle = target.Item2;
                Guid newGuid = target.Item1;
                int newCreatedBy = target.Item3;

                // The test record is built from the chosen identity, not from the view model's
                // current fields, and sent together with vm.instId.
                Model.ApiMessage.Message message =
                    Model.ApiMessage.Message.NewCreateInstitutionTest(vm.getTestRecord(newGuid, newTitle, newCreatedBy), vm.instId);
                FSharpAsync<Model.ApiMessage.Response> post = vm.serverComm.sr.PostToServer.Invoke(message);

                // The chosen identity travels with the handler, so the view model changes only
                // after the server confirms success.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Model.ApiMessage.Response, FSharpResult<string, string>>(
                    post,
                    new SaveResponseHandler
                    {
                        vm = vm,
                        newTitle = newTitle,
                        newGuid = newGuid,
                        newCreatedBy = newCreatedBy
                    });
            }
        }
    }
}
