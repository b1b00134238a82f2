/*
 * Builds F# async workflows that load an institution's test assignments and records into an
 * InstAssignmentsVM, and that update or delete one test assignment for an AssignmentEditorVM. Each
 * workflow starts at an entry function (FetchInstitutionalAssignments,
 * UpdateAssignedQuestionSetAsync or DeleteTestAssignmentAsync). That function posts messages
 * through the view model's ServerComm and wraps a Bind step that feeds the reply to a handler.
 * Handlers either write view-model fields, or chain the UpdateClasses refresh and then a step that
 * yields a fixed message. Otherwise they return an Error through a small class that hands a
 * captured Result to the async continuation. Every workflow completes as Async<Result<string,
 * string>>, with failure carried in the Result rather than thrown.
 */
namespace GraphRendering {
    internal static partial class AssignmentHelpers
    {
        /// <summary>
        /// Wraps each assignment with no start time (ValueNone) via the shared WrapWithStartTime
        /// instance, so the sorted lists built in LoadAssignmentsHandler receive wrappers that
        /// carry only the assignment itself.
        /// </summary>
        internal static System.Collections.Immutable.ImmutableArray<Questions.AssignmentWithStartTime> ToAssignmentsWithStartTime(System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> tas)
        {
            return FSUtils.ImmArray.map<Questions.TestAssignment, Questions.AssignmentWithStartTime>(AssignmentHelpers.WrapWithStartTime.Instance, tas);
        }
        /// <summary>
        /// Predicate used to split the institution's assignments: it accepts an assignment when the
        /// captured user's Id equals the Id of the assignment's AssignedBy user.
        /// </summary>
        [System.Serializable]
        internal sealed class AssignedByMePredicate : Microsoft.FSharp.Core.FSharpFunc<Questions.TestAssignment, bool>
        {
            /// <summary>
            /// User captured when the handler reads ServerCommData.UserData, so the split reflects
            /// the user known at the moment the reply arrives, not when the request was sent.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.User> myUserData;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AssignedByMePredicate(Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.User> myUserData)
            {
                this.myUserData = myUserData;
            }
            public override bool Invoke(Questions.TestAssignment ta)
            {
                // An F# None option is represented as null, so a missing user takes the false
                // branch and the predicate rejects every assignment.
                if (myUserData != null)
                {
                    Model.UsersAndInstitutions.User userData = myUserData.Value;
                    // Only the Id values are compared; two users with equal Ids count as the same
                    // person even if other fields differ.
                    return userData.Id == ta.AssignedBy.Id;
                }
                return false;
            }
        }
        /// <summary>
        /// Completion step for the load workflow: it hands the captured Result to the success
        /// continuation, so even an Error value ends the async normally rather than through its
        /// exception path.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnResultAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReturnResultAsync(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            /// <summary>
            /// Runs when the async built by MakeAsync is started; OnSuccess passes the stored value
            /// straight to whoever awaits the workflow.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        [System.Serializable]
        internal sealed partial class LoadAssignmentsHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            /// <summary>
            /// View model whose assignedByMe, otherInstAssignments and institutionalTestRecords
            /// fields are filled when the reply has the expected shape.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.Assignments.InstAssignmentsVM @this;
            internal LoadAssignmentsHandler(ViewModel.Assignments.InstAssignmentsVM this_) { this.@this = this_; }
            /// <summary>
            /// Turns the reply to the two-message batch into a status Result and, on success,
            /// stores the split and sorted assignments and the records on the view model. Example:
            /// a reply of [TestAssignments; TestRecords] gives Ok "". A reply of just
            /// [TestAssignments], of [TestRecords; TestAssignments], or of three items keeps the
            /// "Unexpected response" Error and leaves the view model untouched.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string> responseResult)
            {
                // Holds the outcome in one variable so that every branch funnels into the single
                // MakeAsync return at the end.
                Microsoft.FSharp.Core.FSharpResult<string, string> result;
                // Tag 1 of an F# Result is the Error case; the transport error text is passed
                // through unchanged and no view-model field is written.
                if (responseResult.Tag == 1)
                {
                    string error = responseResult.ErrorValue;
                    result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(error);
                }
                else
                {
                    // Preset to the shape-mismatch error so that any reply failing the checks
                    // below keeps this value without a separate else branch.
                    result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Unexpected response to TestAssignment or TestRecords");
                    Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response> responses = responseResult.ResultValue;
                    // An F# list with a null tail is empty, so this requires at least one reply
                    // whose first item is the tag 6 case that is cast to TestAssignments.
                    if (responses.TailOrNull != null && responses.HeadOrDefault.Tag == 6)
                    {
                        Model.ApiMessage.Response.TestAssignments assignmentsResponse = (Model.ApiMessage.Response.TestAssignments)responses.HeadOrDefault;
                        Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response> rest = responses.TailOrNull;
                        // Requires a second item of the tag 12 case (cast to TestRecords) and a
                        // null tail after it, meaning the reply holds exactly two items.
                        if (rest.TailOrNull != null && rest.HeadOrDefault.Tag == 12 && rest.TailOrNull.TailOrNull == null)
                        {
                            Model.ApiMessage.Response.TestRecords recordsResponse = (Model.ApiMessage.Response.TestRecords)rest.HeadOrDefault;
                            System.Collections.Immutable.ImmutableArray<EduTypes.TestRecord> testRecords = recordsResponse.Item;
                            System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> assignments = assignmentsResponse.Item;
                            // Reads the current user at handler time; if no user is set, the
                            // predicate built from it rejects every assignment.
                            Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.User> userData = ServerComm.ServerCommData.UserData.Value;
                            Microsoft.FSharp.Core.FSharpFunc<Questions.TestAssignment, bool> isAssignedByMe = new AssignmentHelpers.AssignedByMePredicate(userData);
                            // The code stores Item1 as the assignments assigned by this user and
                            // Item2 as the rest of the institution's assignments.
                            System.Tuple<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>, System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>> partitioned = FSUtils.ImmArray.partition<Questions.TestAssignment>(isAssignedByMe, assignments);
                            System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> others = partitioned.Item2;
                            System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> mine = partitioned.Item1;
                            // Each half is wrapped with an empty start time, sorted by
                            // AssignmentWithStartTime.Sort, and written as Some through the Value
                            // property; Some distinguishes a finished load, even of an empty list,
                            // from a field that was never loaded.
                            this.@this.assignedByMe.Value = Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>>.Some(Questions.AssignmentWithStartTime.Sort(AssignmentHelpers.ToAssignmentsWithStartTime(mine)));
                            this.@this.otherInstAssignments.Value = Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>>.Some(Questions.AssignmentWithStartTime.Sort(AssignmentHelpers.ToAssignmentsWithStartTime(others)));
                            // Records are stored as received, unsorted, alongside the two
                            // assignment lists.
                            this.@this.institutionalTestRecords.Value = Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<EduTypes.TestRecord>>.Some(testRecords);
                            // Success carries an empty message, unlike the save and delete
                            // workflows, which report fixed text.
                            result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("");
                        }
                    }
                }
                // Wraps the decided Result in an async that completes immediately, so callers see
                // the same shape whether or not the view model was changed.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.ReturnResultAsync(result));
            }
        }
        /// <summary>
        /// Async step that runs the batched server request and then passes its Result to
        /// LoadAssignmentsHandler, continuing with that handler's own async.
        /// </summary>
        [System.Serializable]
        internal sealed class BindLoadResultStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindLoadResultStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                // AsyncPrimitives.Bind starts computation, feeds its value to binder, runs the
                // returned async and finally delivers its result to ctxt.
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>>(ctxt, computation, binder);
            }
        }
        [System.Serializable]
        internal sealed partial class FetchInstitutionalAssignments : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            /// <summary>
            /// View model that supplies the institution id and server connection and that the
            /// handler later updates.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.Assignments.InstAssignmentsVM @this;
            internal FetchInstitutionalAssignments(ViewModel.Assignments.InstAssignmentsVM this_) { this.@this = this_; }
            /// <summary>
            /// Entry point of the load workflow: it builds the request, binds it to the handler and
            /// returns the combined async.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Sends assignments-at-institution first and institutional tests second; keep this
                // order in step with LoadAssignmentsHandler, which accepts only a TestAssignments
                // item followed by a TestRecords item.
                Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Message> messages = Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Message>.Cons(Model.ApiMessage.Message.NewGetTestAssignmentsAtInstitution(this.@this.institutionId), Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Message>.Cons(Model.ApiMessage.Message.NewGetInstitutionalTests(this.@this.institutionId), Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Message>.Empty));
                ServerComm.ServerComm serverComm = this.@this.ServerConnection;
                ServerComm.ServerResponder responder = serverComm.sr;
                // postManyToServer is curried: it is applied first to null, which is how F# passes
                // unit, and then to the message list.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>> responseResult = responder.postManyToServer.Invoke(null).Invoke(messages);
                // A new handler per call captures this view model, so concurrent loads for
                // different view models write to their own fields.
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Collections.FSharpList<Model.ApiMessage.Response>, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> handler = new AssignmentHelpers.LoadAssignmentsHandler(this.@this);
                // Nothing awaits here; the returned async only chains request and handler
                // together, and the handler runs after the request's async completes.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.BindLoadResultStep(responseResult, handler));
            }
        }
        /// <summary>
        /// Stateless converter from TestAssignment to AssignmentWithStartTime that always supplies
        /// ValueNone as the start time; ToAssignmentsWithStartTime reuses the one shared Instance.
        /// </summary>
        [System.Serializable]
        internal sealed class WrapWithStartTime : Microsoft.FSharp.Core.FSharpFunc<Questions.TestAssignment, Questions.AssignmentWithStartTime>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal WrapWithStartTime()
            {
            }
            public override Questions.AssignmentWithStartTime Invoke(Questions.TestAssignment ta)
            {
                return new Questions.AssignmentWithStartTime(ta, Microsoft.FSharp.Core.FSharpValueOption<FSUtils.Instant>.ValueNone);
            }
            /// <summary>
            /// Single shared instance; the class holds no fields, so one object serves every call
            /// to ToAssignmentsWithStartTime.
            /// </summary>
            internal static readonly AssignmentHelpers.WrapWithStartTime Instance = new AssignmentHelpers.WrapWithStartTime();
        }
        /// <summary>
        /// Completion step used by AssignmentUpdateHandler for replies that are neither its tag 0
        /// nor tag 1 case; like the other Return classes, it delivers its Error Result through the
        /// success continuation.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnErrorAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReturnErrorAsync(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Completion step that delivers the fixed "Assignment saved" Result built by
        /// SaveSucceededStep.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnSavedAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReturnSavedAsync(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Second step of a successful save: it runs once the UpdateClasses async has completed and
        /// yields Ok "Assignment saved".
        /// </summary>
        [System.Serializable]
        internal sealed class SaveSucceededStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SaveSucceededStep()
            {
            }
            /// <summary>
            /// The parameter receives UpdateClasses' Result; the value produced here is built only
            /// from the fixed message.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Microsoft.FSharp.Core.FSharpResult<string, string> updateResult)
            {
                Microsoft.FSharp.Core.FSharpResult<string, string> result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Assignment saved");
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.ReturnSavedAsync(result));
            }
            /// <summary>
            /// Shared instance reused by every successful update, since the step captures no state.
            /// </summary>
            internal static readonly AssignmentHelpers.SaveSucceededStep Instance = new AssignmentHelpers.SaveSucceededStep();
        }
        /// <summary>
        /// Async step that runs UpdateClasses after a successful update and then hands its Result
        /// to SaveSucceededStep.
        /// </summary>
        [System.Serializable]
        internal sealed class BindUpdateResultStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindUpdateResultStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                // Both type arguments are Result<string, string>, because the class refresh and
                // the final status share the same shape.
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Core.FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Completion step that delivers the Error built from the server's own error text in
        /// AssignmentUpdateHandler's tag 1 branch.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnErrorResultAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReturnErrorResultAsync(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        [System.Serializable]
        internal sealed partial class AssignmentUpdateHandler : Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            /// <summary>
            /// Editor view model whose serverComm supplies UpdateClasses when the update reply is
            /// the tag 0 case.
            /// </summary>
            public ViewModel.Assignments.AssignmentEditorVM @this;
            internal AssignmentUpdateHandler(ViewModel.Assignments.AssignmentEditorVM this_) { this.@this = this_; }
            /// <summary>
            /// Maps the single reply to UpdateAssignedQuestionSet onto a status Result: tag 0
            /// chains a class refresh before reporting success, tag 1 forwards the server's error
            /// text, and any other tag gives "Error updating assignment".
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Model.ApiMessage.Response response)
            {
                switch (response.Tag)
                {
                    // Tag 0 is the only case treated as success; the class refresh is chained so
                    // that the status is produced only after UpdateClasses has completed.
                    case 0:
                    {
                        // UpdateClasses is applied to null, the F# unit value, to obtain the
                        // refresh async.
                        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> updateClasses = this.@this.serverComm.UpdateClasses.Invoke(null);
                        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> next = AssignmentHelpers.SaveSucceededStep.Instance;
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.BindUpdateResultStep(updateClasses, next));
                    }
                    // Tag 1 is the case cast to Response.Error; its Item string becomes the Error
                    // message shown to the caller.
                    case 1:
                    {
                        Model.ApiMessage.Response.Error errorResponse = (Model.ApiMessage.Response.Error)response;
                        string error = errorResponse.Item;
                        Microsoft.FSharp.Core.FSharpResult<string, string> errorResult = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(error);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.ReturnErrorResultAsync(errorResult));
                    }
                    // Any other reply, for example a data-carrying case, produces a generic Error
                    // and skips the class refresh.
                    default:
                    {
                        Microsoft.FSharp.Core.FSharpResult<string, string> result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Error updating assignment");
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.ReturnErrorAsync(result));
                    }
                }
            }
        }
        /// <summary>
        /// Async step that awaits the UpdateAssignedQuestionSet reply and passes it to
        /// AssignmentUpdateHandler.
        /// </summary>
        [System.Serializable]
        internal sealed class BindUpdateResponseStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindUpdateResponseStep(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<string, string>, Model.ApiMessage.Response>(ctxt, computation, binder);
            }
        }
        [System.Serializable]
        internal sealed partial class UpdateAssignedQuestionSetAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            /// <summary>
            /// Editor view model supplying serverComm and the taId of the assignment being updated;
            /// this field and settings are set on the object before Invoke runs.
            /// </summary>
            public ViewModel.Assignments.AssignmentEditorVM @this;
            /// <summary>
            /// New settings sent with the update message; they are read when Invoke runs, not
            /// copied in earlier.
            /// </summary>
            public Questions.AssignmentSettings settings;
            /// <summary>
            /// Entry point of the update workflow: it posts one UpdateAssignedQuestionSet message
            /// for this editor's taId and binds the reply to a new AssignmentUpdateHandler.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                ServerComm.ServerComm serverComm = this.@this.serverComm;
                // PostToServer takes a single message, unlike the batched postManyToServer used
                // for loading, so the handler receives one Response rather than a list.
                Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> response = serverComm.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewUpdateAssignedQuestionSet(this.@this.taId, settings));
                Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> handler = new AssignmentHelpers.AssignmentUpdateHandler(this.@this);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.BindUpdateResponseStep(response, handler));
            }
        }
        /// <summary>
        /// Completion step that delivers the "Unexpected response to DeleteTestAssignment" Error
        /// from DeleteAssignmentHandler's default branch.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnUnexpectedAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReturnUnexpectedAsync(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Completion step that delivers the fixed "Test Assignment Deleted" Result built by
        /// DeleteSucceededStep.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnDeletedAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReturnDeletedAsync(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Second step of a successful delete: once UpdateClasses has completed, it yields Ok "Test
        /// Assignment Deleted", built only from the fixed message.
        /// </summary>
        [System.Serializable]
        internal sealed class DeleteSucceededStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DeleteSucceededStep()
            {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Microsoft.FSharp.Core.FSharpResult<string, string> updateResult)
            {
                Microsoft.FSharp.Core.FSharpResult<string, string> result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewOk("Test Assignment Deleted");
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.ReturnDeletedAsync(result));
            }
            internal static readonly AssignmentHelpers.DeleteSucceededStep Instance = new AssignmentHelpers.DeleteSucceededStep();
        }
        /// <summary>
        /// Async step that runs UpdateClasses after a successful delete and then hands its Result
        /// to DeleteSucceededStep.
        /// </summary>
        [System.Serializable]
        internal sealed class BindDeleteResultStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindDeleteResultStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Core.FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Completion step that delivers the Error built from the server's error text in
        /// DeleteAssignmentHandler's tag 1 branch.
        /// </summary>
        [System.Serializable]
        internal sealed class ReturnDeleteErrorAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<string, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReturnDeleteErrorAsync(Microsoft.FSharp.Core.FSharpResult<string, string> value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }
        /// <summary>
        /// Maps the reply to DeleteTestAssignment onto a status Result, following the same tag 0,
        /// tag 1 and default pattern as AssignmentUpdateHandler but with delete-specific messages.
        /// </summary>
        [System.Serializable]
        internal sealed class DeleteAssignmentHandler : Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            public ViewModel.Assignments.AssignmentEditorVM Editor;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DeleteAssignmentHandler(ViewModel.Assignments.AssignmentEditorVM editor)
            {
                this.Editor = editor;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Model.ApiMessage.Response response)
            {
                // Only tags 0 and 1 are distinguished; every other tag falls to the default
                // branch.
                switch (response.Tag)
                {
                    // Success path: classes are refreshed through the editor's serverComm before
                    // the deletion is reported.
                    case 0:
                    {
                        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> updateClasses = Editor.serverComm.UpdateClasses.Invoke(null);
                        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> next = AssignmentHelpers.DeleteSucceededStep.Instance;
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.BindDeleteResultStep(updateClasses, next));
                    }
                    // Tag 1 is cast to Response.Error, and its text is returned as the Error
                    // without any refresh.
                    case 1:
                    {
                        Model.ApiMessage.Response.Error errorResponse = (Model.ApiMessage.Response.Error)response;
                        string error = errorResponse.Item;
                        Microsoft.FSharp.Core.FSharpResult<string, string> errorResult = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(error);
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.ReturnDeleteErrorAsync(errorResult));
                    }
                    // Any other reply yields an Error naming DeleteTestAssignment, so the caller
                    // can tell it apart from an update failure.
                    default:
                    {
                        Microsoft.FSharp.Core.FSharpResult<string, string> result = Microsoft.FSharp.Core.FSharpResult<string, string>.NewError("Unexpected response to DeleteTestAssignment");
                        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.ReturnUnexpectedAsync(result));
                    }
                }
            }
        }
        /// <summary>
        /// Async step that awaits the DeleteTestAssignment reply and passes it to
        /// DeleteAssignmentHandler.
        /// </summary>
        [System.Serializable]
        internal sealed class BindDeleteResponseStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindDeleteResponseStep(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<string, string>> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<string, string>, Model.ApiMessage.Response>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Entry point of the delete workflow for the assignment identified by the editor's taId.
        /// </summary>
        [System.Serializable]
        internal sealed class DeleteTestAssignmentAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>>
        {
            public ViewModel.Assignments.AssignmentEditorVM Editor;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DeleteTestAssignmentAsync(ViewModel.Assignments.AssignmentEditorVM editor)
            {
                this.Editor = editor;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                ServerComm.ServerComm serverComm = Editor.serverComm;
                // taId is read when Invoke runs, so the async deletes whichever assignment the
                // editor holds at that time.
                Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> response = serverComm.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewDeleteTestAssignment(Editor.taId));
                Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>> handler = new AssignmentHelpers.DeleteAssignmentHandler(Editor);
                // Returns a cold chain of request, handler and optional refresh; the caller must
                // start or await it for the status Result.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<string, string>>(new AssignmentHelpers.BindDeleteResponseStep(response, handler));
            }
        }
    }
}
