/*
 * Builds the asynchronous rename, delete and create workflows for a class as chains of F# async
 * function objects. A Start object runs from the UI, wraps its operation in Delay and starts it
 * with StartImmediate. The operation validates the name or asks for confirmation, then calls the
 * server or view model. The string Result it gets is passed down a nest of continuations: shown on
 * a message label (rename and create), handled after the XamarinHelpers.switchToUiCtx step with an
 * alert, and on success the popup is closed. Rename and delete also clear the selected class, and
 * rename and create end by re-enabling the save button. Each Bind object only hands a computation
 * and its continuation to AsyncPrimitives.Bind, so the order of steps comes entirely from how the
 * objects are nested.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using ViewModel.Classes;
using Views;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;

namespace QuestionViews
{
    internal static partial class ClassWorkflows
    {
        /// <summary>
        /// Async body that completes at once with the stored result through ctxt.OnSuccess.
        /// RenameClassOperation uses it to feed a local validation error into the same continuation
        /// chain a server reply takes, so both paths reach one presenter.
        /// </summary>
        internal sealed class ResultReturn : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            public FSharpResult<string, string> arg;

            internal ResultReturn(FSharpResult<string, string> arg)
            {
                this.arg = arg;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                return ctxt.OnSuccess(arg);
            }
        }

        /// <summary>
        /// Last step of the rename chain: it turns the save button back on whatever the result was,
        /// then ends.
        /// </summary>
        internal sealed class EnableSaveButton : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SizedButton.Red saveB;

            internal EnableSaveButton(SizedButton.Red saveB)
            {
                this.saveB = saveB;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                saveB.IsEnabled = true;
                // Zero is an async that does nothing and completes with unit, ending this branch
                // of the chain.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Ignores its unit input and returns the prepared computation, so a ready FSharpAsync can
        /// sit where Bind expects a continuation.
        /// </summary>
        internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal ReturnComputation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 and then the async that part2 returns. In RenameResultHandler this
        /// puts the alert step before the button re-enable step.
        /// </summary>
        internal sealed class SequentialBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal SequentialBind(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // AsyncPrimitives.Bind runs computation1 under ctxt and, when it succeeds, calls
                // part2 with its unit result and continues with the async part2 returns. An
                // exception in computation1 skips part2.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        internal sealed class RenameResultHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;
            public SizedButton.Red saveB;
            public FSharpResult<string, string> result;

            internal RenameResultHandler(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert, SizedButton.Red saveB, FSharpResult<string, string> result)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
                this.saveB = saveB;
                this.result = result;
            }

            /// <summary>
            /// The alert is raised while this branch runs, before any async is built, so shown is
            /// only an empty step. On Error the alert text is fixed rather than the result's error
            /// value. On Ok the selection is cleared (null is None) and the popup closed. The
            /// button is re-enabled afterwards either way.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> shown;
                if (result.IsError)
                {
                    displayAlert.simple.Invoke(Tuple.Create("Error", "Unable to rename the class."));
                    shown = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    displayAlert.simple.Invoke(Tuple.Create("Success", "Class renamed."));
                    vm.SelectedClass.Value = null;
                    XamarinHelpers.PopUp.close();
                    shown = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Delay holds back setting IsEnabled until the sequence reaches this step, after
                // the alert branch above has finished.
                FSharpAsync<Unit> enableSave = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new EnableSaveButton(saveB));
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new ReturnComputation(enableSave);
                // MakeAsync only wraps the SequentialBind body as an FSharpAsync; nothing runs
                // until the enclosing Bind reaches it.
                return AsyncPrimitives.MakeAsync<Unit>(new SequentialBind(shown, next));
            }
        }

        /// <summary>
        /// Awaits XamarinHelpers.switchToUiCtx first and only then calls the binder, so the rename
        /// handler's alert, popup and view-model changes run after that step.
        /// </summary>
        internal sealed class SwitchToUiThenBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal SwitchToUiThenBind(FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, XamarinHelpers.switchToUiCtx, binder);
            }
        }

        /// <summary>
        /// Continuation after the message label step: it builds the rename handler from the
        /// captured result and places it behind the switchToUiCtx step.
        /// </summary>
        internal sealed class RenameResultStart : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;
            public SizedButton.Red saveB;
            public FSharpResult<string, string> result;

            internal RenameResultStart(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert, SizedButton.Red saveB, FSharpResult<string, string> result)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
                this.saveB = saveB;
                this.result = result;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpFunc<Unit, FSharpAsync<Unit>> handler = new RenameResultHandler(vm, displayAlert, saveB, result);
                return AsyncPrimitives.MakeAsync<Unit>(new SwitchToUiThenBind(handler));
            }
        }

        /// <summary>
        /// Plain sequencing: runs computation, then binder with its unit result, used here to run
        /// the label step before the UI-side handling.
        /// </summary>
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindComputation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed class RenameResultPresenter : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;
            public XamarinHelpers.MsgLabel msgL;
            public SizedButton.Red saveB;

            internal RenameResultPresenter(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert, XamarinHelpers.MsgLabel msgL, SizedButton.Red saveB)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
                this.msgL = msgL;
                this.saveB = saveB;
            }

            /// <summary>
            /// Shows the result on msgL first, then continues with RenameResultStart. Later steps
            /// get the result only through the captured field, because the bind value after
            /// ShowAsync is unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpResult<string, string> result)
            {
                FSharpAsync<Unit> showMessage = msgL.ShowAsync(result, null);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new RenameResultStart(vm, displayAlert, saveB, result);
                return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(showMessage, next));
            }
        }

        internal sealed class BindRenameResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpResult<string, string>> computation;
            public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder;

            internal BindRenameResult(FSharpAsync<FSharpResult<string, string>> computation, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // The type arguments are the final result (Unit) and the intermediate value (the
                // string Result), so the presenter receives whichever Ok or Error value
                // RenameClass or ResultReturn produced.
                return AsyncPrimitives.Bind<Unit, FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }

        internal sealed class RenameClassOperation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Class ClassToRename;
            public ClassesVM vm;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;
            public XamarinHelpers.MsgLabel msgL;
            public Entry newName;
            public SizedButton.Red saveB;

            internal RenameClassOperation(Class classToRename, ClassesVM vm, ServerComm.ServerComm serverClient, XamarinHelpers.DisplayAlert displayAlert, XamarinHelpers.MsgLabel msgL, Entry newName, SizedButton.Red saveB)
            {
                this.ClassToRename = classToRename;
                this.vm = vm;
                this.ServerClient = serverClient;
                this.displayAlert = displayAlert;
                this.msgL = msgL;
                this.newName = newName;
                this.saveB = saveB;
            }

            /// <summary>
            /// Save is disabled before validation, so a rejected name also runs the full chain: it
            /// shows its message, raises the rename error alert, and only then has EnableSaveButton
            /// turn the button back on.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                saveB.IsEnabled = false;
                FSharpAsync<FSharpResult<string, string>> renaming;
                // The name must be non-empty and at least 2 characters long. "A" yields the local
                // Error result; "Ab" is sent to RenameClass with the class and the institution id
                // taken from vm.
                if (!string.IsNullOrEmpty(newName.Text) && newName.Text.Length >= 2)
                {
                    renaming = ServerClient.RenameClass(ClassToRename, vm.Institution.Id, newName.Text);
                }
                else
                {
                    // A rejected name becomes an Error result. The presenter shows this text on
                    // msgL, and RenameResultHandler then raises its generic error alert.
                    FSharpResult<string, string> invalid = FSharpResult<string, string>.NewError("Please provide a valid name");
                    renaming = AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new ResultReturn(invalid));
                }
                FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> presenter = new RenameResultPresenter(vm, displayAlert, msgL, saveB);
                return AsyncPrimitives.MakeAsync<Unit>(new BindRenameResult(renaming, presenter));
            }
        }

        internal sealed class StartRenameClass : FSharpFunc<Unit, Unit>
        {
            public Class ClassToRename;
            public ClassesVM vm;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;
            public XamarinHelpers.MsgLabel msgL;
            public Entry newName;
            public SizedButton.Red saveB;

            internal StartRenameClass(Class classToRename, ClassesVM vm, ServerComm.ServerComm serverClient, XamarinHelpers.DisplayAlert displayAlert, XamarinHelpers.MsgLabel msgL, Entry newName, SizedButton.Red saveB)
            {
                this.ClassToRename = classToRename;
                this.vm = vm;
                this.ServerClient = serverClient;
                this.displayAlert = displayAlert;
                this.msgL = msgL;
                this.newName = newName;
                this.saveB = saveB;
            }

            /// <summary>
            /// Delay keeps the operation from running until it is started. StartImmediate begins it
            /// on the calling thread, so the button is already disabled when Invoke returns, while
            /// Invoke does not wait for the server reply.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                FSharpAsync<Unit> renaming = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RenameClassOperation(ClassToRename, vm, ServerClient, displayAlert, msgL, newName, saveB));
                FSharpAsync.StartImmediate(renaming, null);
                return null;
            }
        }

        internal sealed class ClosePopupAction : FSharpFunc<Unit, Unit>
        {
            internal ClosePopupAction()
            {
            }

            /// <summary>
            /// Closes the current popup; the shared Instance holds no state.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                XamarinHelpers.PopUp.close();
                return null;
            }

            internal static readonly ClosePopupAction Instance = new ClosePopupAction();
        }

        internal sealed class ShowClassEditorPopup : FSharpFunc<Unit, Unit>
        {
            public Class ClassToEdit;
            public ClassesVM classesVM;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;

            internal ShowClassEditorPopup(Class classToEdit, ClassesVM classesVM, ServerComm.ServerComm serverClient, XamarinHelpers.DisplayAlert displayAlert)
            {
                this.ClassToEdit = classToEdit;
                this.classesVM = classesVM;
                this.ServerClient = serverClient;
                this.displayAlert = displayAlert;
            }

            /// <summary>
            /// Every call builds a fresh ClassEditor for the class and shows it inside a new
            /// PaddedPopupPage through XamarinHelpers.PopUp.show.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                var classEditor = new Views.Classes.ClassEditor(ClassToEdit, classesVM, ServerClient, displayAlert);
                var pp = new PaddedPopupPage(null);
                pp.Content = classEditor;
                XamarinHelpers.PopUp.show(null, pp);
                return null;
            }
        }

        internal sealed class DeleteClassResultHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ClassesVM classesVM;
            public XamarinHelpers.DisplayAlert displayAlert;
            public FSharpResult<string, string> result;

            internal DeleteClassResultHandler(ClassesVM classesVM, XamarinHelpers.DisplayAlert displayAlert, FSharpResult<string, string> result)
            {
                this.classesVM = classesVM;
                this.displayAlert = displayAlert;
                this.result = result;
            }

            /// <summary>
            /// Unlike rename and create, the Error alert here shows the result's own error text. On
            /// Ok the selection is cleared (null is None) and the popup closed; this workflow has
            /// no save button to restore.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                if (result.IsError)
                {
                    displayAlert.simple.Invoke(Tuple.Create("Error", result.ErrorValue));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                displayAlert.simple.Invoke(Tuple.Create("Success", "Class deleted."));
                classesVM.SelectedClass.Value = null;
                XamarinHelpers.PopUp.close();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Places DeleteClassResultHandler after the XamarinHelpers.switchToUiCtx step.
        /// </summary>
        internal sealed class SwitchToUiBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal SwitchToUiBind(FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, XamarinHelpers.switchToUiCtx, binder);
            }
        }

        internal sealed class DeleteResultHandler : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>>
        {
            public ClassesVM classesVM;
            public XamarinHelpers.DisplayAlert displayAlert;

            internal DeleteResultHandler(ClassesVM classesVM, XamarinHelpers.DisplayAlert displayAlert)
            {
                this.classesVM = classesVM;
                this.displayAlert = displayAlert;
            }

            /// <summary>
            /// Continuation for the RemoveClass reply: it captures the result in a new handler and
            /// runs it behind the switchToUiCtx step.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpResult<string, string> result)
            {
                FSharpFunc<Unit, FSharpAsync<Unit>> handler = new DeleteClassResultHandler(classesVM, displayAlert, result);
                return AsyncPrimitives.MakeAsync<Unit>(new SwitchToUiBind(handler));
            }
        }

        /// <summary>
        /// Passes the RemoveClass result on to DeleteResultHandler.
        /// </summary>
        internal sealed class BindDeleteResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpResult<string, string>> computation;
            public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder;

            internal BindDeleteResult(FSharpAsync<FSharpResult<string, string>> computation, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }

        internal sealed class DeleteClassOperation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Class ClassToDelete;
            public ClassesVM classesVM;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;
            /// <summary>
            /// The answer from the deleteCancel dialog; false makes Invoke skip the server
            /// entirely.
            /// </summary>
            public bool confirmed;

            internal DeleteClassOperation(Class classToDelete, ClassesVM classesVM, ServerComm.ServerComm serverClient, XamarinHelpers.DisplayAlert displayAlert, bool confirmed)
            {
                this.ClassToDelete = classToDelete;
                this.classesVM = classesVM;
                this.ServerClient = serverClient;
                this.displayAlert = displayAlert;
                this.confirmed = confirmed;
            }

            /// <summary>
            /// When the user declined, nothing is sent and the workflow ends with an empty
            /// computation. Only a confirmed delete calls RemoveClass, with the institution id
            /// taken from classesVM.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                if (confirmed)
                {
                    FSharpAsync<FSharpResult<string, string>> removal = ServerClient.RemoveClass(ClassToDelete, classesVM.Institution.Id);
                    FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> handler = new DeleteResultHandler(classesVM, displayAlert);
                    return AsyncPrimitives.MakeAsync<Unit>(new BindDeleteResult(removal, handler));
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Sequences the thread-pool switch before DeleteClassOperation.
        /// </summary>
        internal sealed class BindDeleteOperation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindDeleteOperation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed class DeleteConfirmedHandler : FSharpFunc<bool, FSharpAsync<Unit>>
        {
            public Class ClassToDelete;
            public ClassesVM classesVM;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;

            internal DeleteConfirmedHandler(Class classToDelete, ClassesVM classesVM, ServerComm.ServerComm serverClient, XamarinHelpers.DisplayAlert displayAlert)
            {
                this.ClassToDelete = classToDelete;
                this.classesVM = classesVM;
                this.ServerClient = serverClient;
                this.displayAlert = displayAlert;
            }

            /// <summary>
            /// The SwitchToThreadPool step runs before the deletion step, so RemoveClass starts
            /// from a pool thread. The result handler later waits for switchToUiCtx before raising
            /// alerts or closing the popup.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(bool confirmed)
            {
                FSharpAsync<Unit> toThreadPool = FSharpAsync.SwitchToThreadPool();
                FSharpFunc<Unit, FSharpAsync<Unit>> deletion = new DeleteClassOperation(ClassToDelete, classesVM, ServerClient, displayAlert, confirmed);
                return AsyncPrimitives.MakeAsync<Unit>(new BindDeleteOperation(toThreadPool, deletion));
            }
        }

        /// <summary>
        /// Binds the user's yes/no answer to DeleteConfirmedHandler.
        /// </summary>
        internal sealed class BindConfirmation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<bool> computation;
            public FSharpFunc<bool, FSharpAsync<Unit>> binder;

            internal BindConfirmation(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, bool>(ctxt, computation, binder);
            }
        }

        internal sealed class ConfirmDeleteClass : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Class ClassToDelete;
            public ClassesVM classesVM;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;

            internal ConfirmDeleteClass(Class classToDelete, ClassesVM classesVM, ServerComm.ServerComm serverClient, XamarinHelpers.DisplayAlert displayAlert)
            {
                this.ClassToDelete = classToDelete;
                this.classesVM = classesVM;
                this.ServerClient = serverClient;
                this.displayAlert = displayAlert;
            }

            /// <summary>
            /// Asks for confirmation through displayAlert.deleteCancel. Only the bool it yields is
            /// used, and in DeleteClassOperation that bool decides whether the server is called.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<bool> confirmation = displayAlert.deleteCancel.Invoke(Tuple.Create("Confirm", "This will remove the class, and all assignments. Are you sure?"));
                FSharpFunc<bool, FSharpAsync<Unit>> handler = new DeleteConfirmedHandler(ClassToDelete, classesVM, ServerClient, displayAlert);
                return AsyncPrimitives.MakeAsync<Unit>(new BindConfirmation(confirmation, handler));
            }
        }

        internal sealed class StartDeleteClass : FSharpFunc<Unit, Unit>
        {
            public Class ClassToDelete;
            public ClassesVM classesVM;
            public ServerComm.ServerComm ServerClient;
            public XamarinHelpers.DisplayAlert displayAlert;

            internal StartDeleteClass(Class classToDelete, ClassesVM classesVM, ServerComm.ServerComm serverClient, XamarinHelpers.DisplayAlert displayAlert)
            {
                this.ClassToDelete = classToDelete;
                this.classesVM = classesVM;
                this.ServerClient = serverClient;
                this.displayAlert = displayAlert;
            }

            /// <summary>
            /// Starts the confirm-then-delete chain on the calling thread with StartImmediate and
            /// returns without waiting for the answer or the server.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                FSharpAsync<Unit> deletion = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ConfirmDeleteClass(ClassToDelete, classesVM, ServerClient, displayAlert));
                FSharpAsync.StartImmediate(deletion, null);
                return null;
            }
        }

        internal sealed class ShowErrorLabel : FSharpFunc<FSharpResult<string, string>, Unit>
        {
            public XamarinHelpers.MsgLabel errLabel;

            internal ShowErrorLabel(XamarinHelpers.MsgLabel errLabel)
            {
                this.errLabel = errLabel;
            }

            /// <summary>
            /// Fire-and-forget display of a result on errLabel. Start queues the ShowAsync
            /// computation on the thread pool and Invoke returns at once, so callers get no signal
            /// when it finishes.
            /// </summary>
            public override Unit Invoke(FSharpResult<string, string> r)
            {
                FSharpAsync<Unit> showMessage = errLabel.ShowAsync(r, null);
                FSharpAsync.Start(showMessage, null);
                return null;
            }
        }

        /// <summary>
        /// Final step of the create chain: it turns the save button back on after the alert, for
        /// both Ok and Error.
        /// </summary>
        internal sealed class ReenableSaveButton : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SizedButton.Red saveB;

            internal ReenableSaveButton(SizedButton.Red saveB)
            {
                this.saveB = saveB;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                saveB.IsEnabled = true;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Returns its stored computation regardless of input, adapting it to the continuation
        /// shape Bind needs.
        /// </summary>
        internal sealed class ReturnSequence : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal ReturnSequence(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs the alert step and then the re-enable step, in that order.
        /// </summary>
        internal sealed class SequenceBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal SequenceBind(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        internal sealed class CreateClassResultHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public XamarinHelpers.DisplayAlert displayAlert;
            public SizedButton.Red saveB;
            public FSharpResult<string, string> result;

            internal CreateClassResultHandler(XamarinHelpers.DisplayAlert displayAlert, SizedButton.Red saveB, FSharpResult<string, string> result)
            {
                this.displayAlert = displayAlert;
                this.saveB = saveB;
                this.result = result;
            }

            /// <summary>
            /// The alert is raised as the branch runs. Error shows fixed text and leaves the popup
            /// open so the name can be changed; Ok closes it. The view model's selection is not
            /// touched here.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> shown;
                if (result.IsError)
                {
                    displayAlert.simple.Invoke(Tuple.Create("Error", "Unable to create the class."));
                    shown = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    displayAlert.simple.Invoke(Tuple.Create("Success", "Class created."));
                    XamarinHelpers.PopUp.close();
                    shown = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                FSharpAsync<Unit> enableSave = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReenableSaveButton(saveB));
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new ReturnSequence(enableSave);
                return AsyncPrimitives.MakeAsync<Unit>(new SequenceBind(shown, next));
            }
        }

        /// <summary>
        /// Places CreateClassResultHandler after the XamarinHelpers.switchToUiCtx step.
        /// </summary>
        internal sealed class SwitchToUiContext : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal SwitchToUiContext(FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, XamarinHelpers.switchToUiCtx, binder);
            }
        }

        /// <summary>
        /// Runs after the message label step and routes the captured result into the handler that
        /// waits for switchToUiCtx.
        /// </summary>
        internal sealed class CreateResultPresenter : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public XamarinHelpers.DisplayAlert displayAlert;
            public SizedButton.Red saveB;
            public FSharpResult<string, string> result;

            internal CreateResultPresenter(XamarinHelpers.DisplayAlert displayAlert, SizedButton.Red saveB, FSharpResult<string, string> result)
            {
                this.displayAlert = displayAlert;
                this.saveB = saveB;
                this.result = result;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpFunc<Unit, FSharpAsync<Unit>> handler = new CreateClassResultHandler(displayAlert, saveB, result);
                return AsyncPrimitives.MakeAsync<Unit>(new SwitchToUiContext(handler));
            }
        }

        /// <summary>
        /// Sequences the message label computation before CreateResultPresenter.
        /// </summary>
        internal sealed class BindCreateResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindCreateResult(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed class ShowCreateResult : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>>
        {
            public XamarinHelpers.DisplayAlert displayAlert;
            public XamarinHelpers.MsgLabel msgL;
            public SizedButton.Red saveB;

            internal ShowCreateResult(XamarinHelpers.DisplayAlert displayAlert, XamarinHelpers.MsgLabel msgL, SizedButton.Red saveB)
            {
                this.displayAlert = displayAlert;
                this.msgL = msgL;
                this.saveB = saveB;
            }

            /// <summary>
            /// Shows the vm.CreateClass result on msgL, then continues to the alert and re-enable
            /// steps with that same result.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpResult<string, string> result)
            {
                FSharpAsync<Unit> showMessage = msgL.ShowAsync(result, null);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new CreateResultPresenter(displayAlert, saveB, result);
                return AsyncPrimitives.MakeAsync<Unit>(new BindCreateResult(showMessage, next));
            }
        }

        /// <summary>
        /// Feeds the CreateClass result into ShowCreateResult.
        /// </summary>
        internal sealed class BindCreateOutcome : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpResult<string, string>> computation;
            public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder;

            internal BindCreateOutcome(FSharpAsync<FSharpResult<string, string>> computation, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }

        internal sealed class EmptyAsyncResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal EmptyAsyncResult()
            {
            }

            /// <summary>
            /// Completes at once with unit, which is null here; ReturnNoOpAsync wraps this as an
            /// already finished continuation.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }

            internal static readonly EmptyAsyncResult Instance = new EmptyAsyncResult();
        }

        /// <summary>
        /// Shared, stateless continuation that ends the rejected-name path without further work.
        /// </summary>
        internal sealed class ReturnNoOpAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ReturnNoOpAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(EmptyAsyncResult.Instance);
            }

            internal static readonly ReturnNoOpAsync Instance = new ReturnNoOpAsync();
        }

        /// <summary>
        /// Runs the message label step, then the no-op continuation.
        /// </summary>
        internal sealed class BindNoOp : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindNoOp(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed class CreateClassOperation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;
            public XamarinHelpers.MsgLabel msgL;
            public Entry newName;
            public SizedButton.Red saveB;

            internal CreateClassOperation(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert, XamarinHelpers.MsgLabel msgL, Entry newName, SizedButton.Red saveB)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
                this.msgL = msgL;
                this.newName = newName;
                this.saveB = saveB;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The text must pass Validation.isValidWordString and be longer than 2 characters.
                // "Ab" fails the length test; "Abc" passes it if the word check also accepts it.
                // This is one character stricter than the rename check.
                if (Validation.isValidWordString(XamarinHelpers.GetEntryText(newName)) && newName.Text.Length > 2)
                {
                    // Save is disabled only for an accepted name; ReenableSaveButton restores it
                    // after the reply has been shown and alerted.
                    saveB.IsEnabled = false;
                    FSharpAsync<FSharpResult<string, string>> creation = vm.CreateClass(XamarinHelpers.GetEntryText(newName));
                    FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> presenter = new ShowCreateResult(displayAlert, msgL, saveB);
                    return AsyncPrimitives.MakeAsync<Unit>(new BindCreateOutcome(creation, presenter));
                }
                // A rejected name only shows the error on msgL and ends. The save button was never
                // disabled on this path, so nothing needs restoring.
                FSharpAsync<Unit> showMessage = msgL.ShowAsync(FSharpResult<string, string>.NewError("Please provide a valid name"), null);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = ReturnNoOpAsync.Instance;
                return AsyncPrimitives.MakeAsync<Unit>(new BindNoOp(showMessage, next));
            }
        }

        internal sealed class StartCreateClass : FSharpFunc<Unit, Unit>
        {
            public ClassesVM vm;
            public XamarinHelpers.DisplayAlert displayAlert;
            public XamarinHelpers.MsgLabel msgL;
            public Entry newName;
            public SizedButton.Red saveB;

            internal StartCreateClass(ClassesVM vm, XamarinHelpers.DisplayAlert displayAlert, XamarinHelpers.MsgLabel msgL, Entry newName, SizedButton.Red saveB)
            {
                this.vm = vm;
                this.displayAlert = displayAlert;
                this.msgL = msgL;
                this.newName = newName;
                this.saveB = saveB;
            }

            /// <summary>
            /// Starts the create workflow on the calling thread. Validation and disabling the
            /// button happen before Invoke returns; the CreateClass result is handled later.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                FSharpAsync<Unit> creation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CreateClassOperation(vm, displayAlert, msgL, newName, saveB));
                FSharpAsync.StartImmediate(creation, null);
                return null;
            }
        }

        internal sealed class ClosePopupNoOp : FSharpFunc<Unit, Unit>
        {
            internal ClosePopupNoOp()
            {
            }

            /// <summary>
            /// Closes the current popup, just as ClosePopupAction does, with its own shared
            /// Instance.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                XamarinHelpers.PopUp.close();
                return null;
            }

            internal static readonly ClosePopupNoOp Instance = new ClosePopupNoOp();
        }
    }
}
