/*
 * Function objects that admin and invitation views attach to buttons, pickers, switches and
 * view-model updates. The async classes chain a view-model or file call into a message label
 * through AsyncPrimitives.MakeAsync and Bind. For example, cancelling an invite runs
 * vm.CancelInvite and then shows its Ok or Error text on a label. The sequence classes are
 * resumable state machines driven by pc that yield, in display order, the controls of the
 * invite-one-member form and the upload-members steps; they splice in the invitation type buttons'
 * views and dispose that inner enumerator when it is exhausted or when enumeration is closed. The
 * handler classes take view-model results (options, Results, arrays, lists) and update grids,
 * entries, labels and buttons, and the opener classes build a view and pass it to PopUp.show.
 */
namespace QuestionViews
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Model.Navigation;
    using Model.UsersAndInstitutions;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Globalization;
    using Xamarin.Forms;
    using Views;
    using Views.Admin;
    using Views.BasicViewsAndStyling;
    using static Views.BasicViewsAndStyling.Entries;
    using static Views.BasicViewsAndStyling.Labels;
    using static Views.BasicViewsAndStyling.Pickers;
    using static Views.BasicViewsAndStyling.RoundButton;
    using static Views.BasicViewsAndStyling.SizedButton;
    using static Views.BasicViewsAndStyling.StripedGrid;
    using static Views.XamarinHelpers;
    using Standard = Views.BasicViewsAndStyling.Pickers.Standard;
    using ViewModel;
    using ViewModel.Admin;

    internal static partial class InviteCallbacks
    {
        /// <summary>
        /// Async body that completes at once with unit by calling the activation's success
        /// continuation. It holds no state, so the one shared Instance serves every use.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnUnitContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnUnitContinuation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // null is the runtime value of F# unit, so this reports success with no payload.
                return ctxt.OnSuccess(null);
            }

            internal static readonly ReturnUnitContinuation Instance = new ReturnUnitContinuation();
        }

        /// <summary>
        /// Binder placed after a label's ShowAsync. It ignores the unit it receives and returns an
        /// async that succeeds immediately, so the whole cancel-invite chain ends with unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UnitAsyncFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg2)
            {
                return AsyncPrimitives.MakeAsync<Unit>(ReturnUnitContinuation.Instance);
            }

            internal static readonly UnitAsyncFactory Instance = new UnitAsyncFactory();
        }

        /// <summary>
        /// Async body that runs computation and then the async that binder returns for
        /// computation's unit result. Both steps are wired to the caller's activation by
        /// AsyncPrimitives.Bind, so a failure in either one reaches the same continuations.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Second stage of cancelling an invite. It receives the Ok or Error message string from
        /// the view model, shows it on msgLbl, and finishes with unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ShowResultHandler : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>>
        {
            public MsgLabel msgLbl;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ShowResultHandler(MsgLabel msgLbl)
            {
                this.msgLbl = msgLbl;
            }

            public override FSharpAsync<Unit> Invoke(FSharpResult<string, string> _arg1)
            {
                var a = msgLbl.ShowAsync(_arg1, null);
                var b = UnitAsyncFactory.Instance;
                return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsync(a, b));
            }
        }

        /// <summary>
        /// Same binding shape as BindUnitAsync, except that the first computation yields a string
        /// Result. That Result is handed to binder, which here is a ShowResultHandler.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindResultAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpResult<string, string>> computation;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindResultAsync(FSharpAsync<FSharpResult<string, string>> computation, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpResult<string, string>>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Builds the cancel chain for one email: the view model's cancel async, whose Result feeds
        /// ShowResultHandler. vm.CancelInvite is called when Invoke runs, so CancelInviteDelayed
        /// controls when that happens.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CancelInviteAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AdminVM vm;

            public string email;

            public MsgLabel msgLbl;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CancelInviteAsync(AdminVM vm, string email, MsgLabel msgLbl)
            {
                this.vm = vm;
                this.email = email;
                this.msgLbl = msgLbl;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var a = vm.CancelInvite(email);
                FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> b =
                    new ShowResultHandler(this.msgLbl);
                return AsyncPrimitives.MakeAsync<Unit>(new BindResultAsync(a, b));
            }
        }

        /// <summary>
        /// Wraps CancelInviteAsync in the default async builder's Delay. Each run of the returned
        /// async therefore builds a fresh cancel chain at start time, instead of building one when
        /// this callback object is created.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CancelInviteDelayed : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AdminVM vm;

            public string email;

            public MsgLabel msgLbl;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CancelInviteDelayed(AdminVM vm, string email, MsgLabel msgLbl)
            {
                this.vm = vm;
                this.email = email;
                this.msgLbl = msgLbl;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CancelInviteAsync(this.vm, this.email, this.msgLbl));
            }
        }

        /// <summary>
        /// Reads the invite-one-member form and asks the view model to invite that person. The
        /// entries, role picker and invitation buttons are read on every Invoke, so their values at
        /// click time are what get sent.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InviteUserAction : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public InviteUserVM vm;

            public Standard rolePicker;

            public Medium firstNameEntry;

            public Medium lastNameEntry;

            public Medium emailEntry;

            public InvitationTypeButtons invButtons;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InviteUserAction(InviteUserVM vm, Standard rolePicker, Medium firstNameEntry, Medium lastNameEntry, Medium emailEntry, InvitationTypeButtons invButtons)
            {
                this.vm = vm;
                this.rolePicker = rolePicker;
                this.firstNameEntry = firstNameEntry;
                this.lastNameEntry = lastNameEntry;
                this.emailEntry = emailEntry;
                this.invButtons = invButtons;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                var a = XamarinHelpers.GetEntryText(firstNameEntry);
                var b = XamarinHelpers.GetEntryText(lastNameEntry);
                var c = XamarinHelpers.GetEntryText(emailEntry);
                Role d;

                // The picker index maps to a role by position: 0 is Admin, 1 is Student, 2 is
                // Tutor. Any other index, including -1 when nothing is selected, falls back to
                // Admin. The picker's item order must stay in step with this switch.
                switch (rolePicker.SelectedIndex)
                {
                    default:
                        d = Role.Admin;
                        break;
                    case 0:
                        d = Role.Admin;
                        break;
                    case 1:
                        d = Role.Student;
                        break;
                    case 2:
                        d = Role.Tutor;
                        break;
                }

                Role e = d;
                // The invitation type is read at the same moment as the text fields. The returned
                // async is exactly what vm.InviteUser produces; this class adds no result handling
                // of its own.
                return vm.InviteUser(a, b, c, e, invButtons.GetInvitationType());
            }
        }

        /// <summary>
        /// Lazy sequence of the invite-one-member form's controls in display order: a "Member
        /// details:" heading, the first name, last name and email entries, the role heading and
        /// picker, the invite type heading, every view from invButtons.Views, and finally msgLabel.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MemberDetailsSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<View>
        {
            public Standard rolePicker;

            public Medium firstNameEntry;

            public Medium lastNameEntry;

            public Medium emailEntry;

            public InvitationTypeButtons invButtons;

            public MsgLabel msgLabel;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerator<View> @enum;

            /// <summary>
            /// Resume state. 0 is start, 1 to 7 are the fixed items, 8 and 9 mean the inner
            /// enumerator is open, 10 comes after msgLabel was yielded, and 11 is finished.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;

            /// <summary>
            /// Value exposed through LastGenerated. It is reset to null when the sequence ends or
            /// is closed.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public View current;

            public MemberDetailsSequence(Standard rolePicker, Medium firstNameEntry, Medium lastNameEntry, Medium emailEntry, InvitationTypeButtons invButtons, MsgLabel msgLabel, global::System.Collections.Generic.IEnumerator<View> @enum, int pc, View current)
            {
                this.rolePicker = rolePicker;
                this.firstNameEntry = firstNameEntry;
                this.lastNameEntry = lastNameEntry;
                this.emailEntry = emailEntry;
                this.invButtons = invButtons;
                this.msgLabel = msgLabel;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Each call advances one step. Returning 1 means current holds the next view, and
            /// returning 0 means the sequence is over. Trace from a fresh instance: pc 0 takes the
            /// default branch, yields the heading and sets pc to 1; pc 1 yields firstNameEntry and
            /// sets pc to 2; this continues up to pc 7.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<View> next)
            {
                switch (this.pc)
                {
                    case 1:
                        this.pc = 2;
                        this.current = firstNameEntry;
                        return 1;
                    case 2:
                        this.pc = 3;
                        this.current = lastNameEntry;
                        return 1;
                    case 3:
                        this.pc = 4;
                        this.current = emailEntry;
                        return 1;
                    case 4:
                        this.pc = 5;
                        // Heading labels are created anew on every pass. The entries, picker,
                        // buttons and message label are the same objects on every enumeration, so
                        // each can only sit in one parent layout.
                        var d = new StandardSizedBold();
                        d.Text = "Member role:";
                        this.current = d;
                        return 1;
                    case 5:
                        this.pc = 6;
                        this.current = rolePicker;
                        return 1;
                    case 6:
                        this.pc = 7;
                        var f = new StandardSizedBold();
                        f.Text = "Invite type:";
                        this.current = f;
                        return 1;
                    case 7:
                        // Starts the inner enumeration of the invitation type views. pc is set to
                        // 8 before the first MoveNext, so if that call throws, Close still knows
                        // the enumerator is open and disposes it.
                        global::System.Collections.Generic.IEnumerable<View> views = this.invButtons.Views;
                        this.@enum = views.GetEnumerator();
                        this.pc = 8;
                        return this.NextInviteTypeView();
                    // Reached only when a previous step left pc at 8. It ends the inner views and
                    // moves on to msgLabel.
                    case 8:
                        return this.AfterInviteTypeViews();
                    case 9:
                        // Each further call yields the next invitation type view, until MoveNext
                        // returns false.
                        return this.NextInviteTypeView();
                    case 10:
                        // msgLabel has already been yielded, so the sequence ends here. pc 11
                        // makes every later call keep returning 0.
                        this.pc = 11;
                        this.current = null;
                        return 0;
                    case 11:
                        this.current = null;
                        return 0;
                    default:
                        this.pc = 1;
                        var b = new StandardSizedBold();
                        b.Text = "Member details:";
                        this.current = b;
                        return 1;
                }
            }

            /// <summary>
            /// Yields the inner enumerator's next view and sets pc to 9, or moves on through
            /// AfterInviteTypeViews once the enumerator is exhausted. If Views holds two items, two
            /// calls yield them and the third call yields msgLabel.
            /// </summary>
            private int NextInviteTypeView()
            {
                if (this.@enum.MoveNext())
                {
                    var g = this.@enum.Current;
                    this.pc = 9;
                    this.current = g;
                    return 1;
                }

                return this.AfterInviteTypeViews();
            }

            /// <summary>
            /// pc is set to 11 before disposal. If Dispose throws, the sequence is then already
            /// finished and Close will not try to dispose again. When disposal succeeds, pc becomes
            /// 10 and msgLabel is yielded.
            /// </summary>
            private int AfterInviteTypeViews()
            {
                this.pc = 11;
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<View>>(this.@enum);
                this.@enum = null;
                this.pc = 10;
                this.current = this.msgLabel;
                return 1;
            }

            public override void Close()
            {
                Exception e = null;
                while (this.pc != 11)
                {
                    try
                    {
                        if (this.pc == 8 || this.pc == 9)
                        {
                            this.pc = 11;
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<View>>(this.@enum);
                        }

                        this.pc = 11;
                        current = null;
                    }

                    catch (Exception ex)
                    {
                        e = ex;
                    }
                }

                if (e != null)
                {
                    throw e;
                }
            }

            /// <summary>
            /// True only while the inner enumerator is open. This tells the base class that Close
            /// has real cleanup to perform.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 8:
                        case 9:
                            return true;
                        default:
                            return false;
                    }
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override View LastGenerated
            {
                get { return this.current; }
            }

            /// <summary>
            /// Every new enumeration starts at pc 0 with no inner enumerator, while sharing the
            /// same control objects as this instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::System.Collections.Generic.IEnumerator<View> GetFreshEnumerator()
            {
                return new MemberDetailsSequence(this.rolePicker, this.firstNameEntry, this.lastNameEntry, this.emailEntry, this.invButtons, this.msgLabel, null, 0, null);
            }
        }

        /// <summary>
        /// Applies the outcome of inviting one member to the form. None hides msgLabel and empties
        /// it. Error shows the message and keeps the typed values so the user can correct them. Ok
        /// clears the three entries before showing the message.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InviteResultHandler : FSharpFunc<FSharpOption<FSharpResult<string, string>>, Unit>
        {
            public Medium firstNameEntry;

            public Medium lastNameEntry;

            public Medium emailEntry;

            public MsgLabel msgLabel;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InviteResultHandler(Medium firstNameEntry, Medium lastNameEntry, Medium emailEntry, MsgLabel msgLabel)
            {
                this.firstNameEntry = firstNameEntry;
                this.lastNameEntry = lastNameEntry;
                this.emailEntry = emailEntry;
                this.msgLabel = msgLabel;
            }

            public override Unit Invoke(FSharpOption<FSharpResult<string, string>> rOpt)
            {
                // A null reference is how F# represents None for this option.
                if (rOpt != null)
                {
                    var a = rOpt;
                    var b = a.Value;

                    // Tag 1 is the Error case of an F# Result; every other value here is Ok.
                    if (b.Tag == 1)
                    {
                        var c = b.ErrorValue;
                        this.msgLabel.Show(FSharpResult<string, string>.NewError(c), null);
                        return null;
                    }

                    {
                        var c = b.ResultValue;
                        // The entries are cleared only on success, which readies the form for the
                        // next person.
                        this.firstNameEntry.Text = "";
                        this.lastNameEntry.Text = "";
                        this.emailEntry.Text = "";
                        this.msgLabel.Show(FSharpResult<string, string>.NewOk(c), null);
                        return null;
                    }
                }

                this.msgLabel.IsVisible = false;
                this.msgLabel.Text = "";
                return null;
            }
        }

        /// <summary>
        /// Yields "None" followed by the name of every class, in array order, for the class picker.
        /// Example: classes named A and B give None, A, B. Picker index 0 is then the no-class
        /// entry, and index k stands for Classes[k-1].
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ClassNameSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<string>
        {
            public Class[] Classes;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string current;

            public ClassNameSequence(Class[] cs, int pc, string current)
            {
                this.Classes = cs;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// State 0 yields "None". State 1 builds the names array and returns 2 with next set,
            /// which hands the whole array to the base class to yield. State 2 then ends the
            /// sequence, and state 3 stays ended.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<string> next)
            {
                switch (this.pc)
                {
                    case 1:
                        this.pc = 2;

                        // A null Classes array throws only at this second step, after "None" has
                        // already been produced, so the exception surfaces from the consumer's
                        // enumeration, such as the ToArray call in ClassPickerBinder.
                        if (this.Classes == null)
                        {
                            throw new global::System.ArgumentNullException("array");
                        }

                        var array = new string[this.Classes.Length];
                        var i = 0;

                        for (; i < array.Length; i = i + 1)
                        {
                            array[i] = this.Classes[i].Name;
                        }

                        next = array;
                        return 2;
                    case 2:
                        this.pc = 3;
                        this.current = null;
                        return 0;
                    case 3:
                        this.current = null;
                        return 0;
                    default:
                        this.pc = 1;
                        this.current = "None";
                        return 1;
                }
            }

            /// <summary>
            /// No inner resource is held, so closing only marks the sequence finished.
            /// </summary>
            public override void Close()
            {
                this.pc = 3;
            }

            /// <summary>
            /// Always false, because there is nothing to dispose.
            /// </summary>
            public override bool CheckClose
            {
                get { return false; }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override string LastGenerated
            {
                get { return this.current; }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::System.Collections.Generic.IEnumerator<string> GetFreshEnumerator()
            {
                return new ClassNameSequence(this.Classes, 0, null);
            }
        }

        [global::System.Serializable]
        internal sealed partial class ClassPickerBinder : FSharpFunc<Class[], Unit>
        {
            /// <summary>
            /// The ClassNamesPicker whose inner picker is refilled on each call.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public ClassNamesPicker @this;

            /// <summary>
            /// Replaces the picker's items with "None" plus the class names and selects index 0.
            /// After every class list update, the selection therefore resets to the no-class entry.
            /// </summary>
            public override Unit Invoke(Class[] cs)
            {
                var a = SeqModule.ToArray<string>(new ClassNameSequence(cs, 0, null));
                this.@this.picker.ItemsSource = a;
                this.@this.picker.SelectedIndex = 0;
                return null;
            }
        }

        /// <summary>
        /// Continuation for a loaded member file. It passes the strings that were read, together
        /// with the invitation type captured earlier, to vm.LoadUsers.
        /// </summary>
        [global::System.Serializable]
        internal sealed class LoadUsersHandler : FSharpFunc<string[], Unit>
        {
            public UploadUsersVM vm;

            public InvitationType invType;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LoadUsersHandler(UploadUsersVM vm, InvitationType invType)
            {
                this.vm = vm;
                this.invType = invType;
            }

            public override Unit Invoke(string[] arg10)
            {
                this.vm.LoadUsers(this.invType, arg10);
                return null;
            }
        }

        /// <summary>
        /// Loads a member file and hands its contents to the view model. The invitation type is
        /// captured when Invoke runs, not when the file contents arrive. A type change made while
        /// the load is pending does not affect this load.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UploadFileAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public UploadUsersVM vm;

            public ViewModel.FileLoaderSaver.FileLoaderSaver FileLoader;

            public InvitationTypeButtons invButtons;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UploadFileAsync(UploadUsersVM vm, ViewModel.FileLoaderSaver.FileLoaderSaver fls, InvitationTypeButtons invButtons)
            {
                this.vm = vm;
                this.FileLoader = fls;
                this.invButtons = invButtons;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                var a = this.invButtons.GetInvitationType();
                return FSUtils.Async.map<string[], Unit>(new LoadUsersHandler(vm, a), this.FileLoader.LoadFileAsStringAsync());
            }
        }

        /// <summary>
        /// Projects a class to its Id, for use with Option.map.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClassIdSelector : FSharpFunc<Class, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ClassIdSelector()
            {
            }

            public override int Invoke(Class c)
            {
                return c.Id;
            }

            internal static readonly ClassIdSelector Instance = new ClassIdSelector();
        }

        /// <summary>
        /// Submits the loaded members to the view model, together with the selected class's Id. The
        /// class selection is read at click time.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AddMultipleUsersAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public UploadUsersVM vm;

            public ClassNamesPicker classP;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AddMultipleUsersAsync(UploadUsersVM vm, ClassNamesPicker classP)
            {
                this.vm = vm;
                this.classP = classP;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                // Option.map leaves None as None, so a missing class selection reaches
                // AddMultipleUsers as None rather than as an Id.
                var a = 
                    OptionModule.Map<Class, int>(ClassIdSelector.Instance, this.classP.SelectedClassOpt);

                return vm.AddMultipleUsers(a);
            }
        }

        /// <summary>
        /// Async body that completes immediately with unit. It is used at the end of the
        /// template-save chain.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SucceedUnitContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SucceedUnitContinuation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }

            internal static readonly SucceedUnitContinuation Instance = new SucceedUnitContinuation();
        }

        /// <summary>
        /// Binder that ignores its unit argument and ends the template-save chain with an async
        /// that succeeds immediately.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SucceedAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SucceedAsyncFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg2)
            {
                return AsyncPrimitives.MakeAsync<Unit>(SucceedUnitContinuation.Instance);
            }

            internal static readonly SucceedAsyncFactory Instance = new SucceedAsyncFactory();
        }

        /// <summary>
        /// Runs computation, then the async that binder returns for computation's unit result, both
        /// on the caller's activation.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindUnitAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindUnitAsyncStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Turns the boolean save outcome into a message on downloadTemplateMsg. true shows Ok
        /// "Template saved", and false shows Error "Save cancelled", so a save that does not
        /// complete is displayed in the error style.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SaveTemplateResultHandler : FSharpFunc<bool, FSharpAsync<Unit>>
        {
            public MsgLabel downloadTemplateMsg;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SaveTemplateResultHandler(MsgLabel downloadTemplateMsg)
            {
                this.downloadTemplateMsg = downloadTemplateMsg;
            }

            public override FSharpAsync<Unit> Invoke(bool _arg1)
            {
                var a = downloadTemplateMsg;

                var b =
                _arg1 ?
                FSharpResult<string, string>.NewOk("Template saved") :
                FSharpResult<string, string>.NewError("Save cancelled");

                var c = a.ShowAsync(b, null);
                var d = SucceedAsyncFactory.Instance;
                return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsyncStep(c, d));
            }
        }

        /// <summary>
        /// Binds the boolean result of the file save into SaveTemplateResultHandler.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindSaveResultAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<bool> computation;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindSaveResultAsync(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, bool>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Starts the actual save of fsd and routes its boolean result to downloadTemplateMsg.
        /// fls.SaveFileAsync is called when Invoke runs, which SaveTemplateStart defers through
        /// Delay.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SaveFileAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.FileLoaderSaver.FileLoaderSaver fls;

            public MsgLabel downloadTemplateMsg;

            public FileSaveData fsd;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SaveFileAsync(ViewModel.FileLoaderSaver.FileLoaderSaver fls, MsgLabel downloadTemplateMsg, FileSaveData fsd)
            {
                this.fls = fls;
                this.downloadTemplateMsg = downloadTemplateMsg;
                this.fsd = fsd;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var a = fls.SaveFileAsync(fsd);
                var b = new SaveTemplateResultHandler(this.downloadTemplateMsg);
                return AsyncPrimitives.MakeAsync<Unit>(new BindSaveResultAsync(a, b));
            }
        }

        /// <summary>
        /// Click handler for the download template button. It builds the template file data and
        /// delays the save, so the save begins only when the returned async is run, and again on
        /// each run.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SaveTemplateStart : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ViewModel.FileLoaderSaver.FileLoaderSaver fls;

            public MsgLabel downloadTemplateMsg;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SaveTemplateStart(ViewModel.FileLoaderSaver.FileLoaderSaver fls, MsgLabel downloadTemplateMsg)
            {
                this.fls = fls;
                this.downloadTemplateMsg = downloadTemplateMsg;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                // The template holds a fixed CSV file name and one sample row of three
                // comma-separated fields, in the same order as the FirstName, LastName, Email
                // preview columns.
                var a = new FileSaveData("AddWelviLinMembers.csv", "Alex,Sample,asample@school.example");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SaveFileAsync(fls, downloadTemplateMsg, a));
            }
        }

        /// <summary>
        /// Lazy sequence of the upload-members page in display order, numbered "Step 1:" to "Step
        /// 7:". It yields the template button and its message, an edit instruction, the load button
        /// and its message, the preview grid, the class picker, the invite type views, and the
        /// confirm instruction with addUsersMsg. Its state handling follows MemberDetailsSequence.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class InviteStepsSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<View>
        {
            public ClassNamesPicker classP;

            public MsgLabel downloadTemplateMsg;

            public MsgLabel loadUsersMsg;

            public MsgLabel addUsersMsg;

            public InvitationTypeButtons invButtons;

            public White loadUsersB;
            public ScrollingStripedGrid invitingStudentsSsg;

            public White downloadTemplateB;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerator<View> @enum;

            /// <summary>
            /// Resume state. 0 is start, 1 to 16 are the fixed items, 17 and 18 mean the enumerator
            /// over invButtons.Views is open, 19 to 21 are the tail, and 22 is finished.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public View current;

            public InviteStepsSequence(ClassNamesPicker classP, MsgLabel downloadTemplateMsg, MsgLabel loadUsersMsg, MsgLabel addUsersMsg, InvitationTypeButtons invButtons, White loadUsersB, ScrollingStripedGrid invitingStudentsSsg, White downloadTemplateB, global::System.Collections.Generic.IEnumerator<View> @enum, int pc, View current)
            {
                this.classP = classP;
                this.downloadTemplateMsg = downloadTemplateMsg;
                this.loadUsersMsg = loadUsersMsg;
                this.addUsersMsg = addUsersMsg;
                this.invButtons = invButtons;
                this.loadUsersB = loadUsersB;
                this.invitingStudentsSsg = invitingStudentsSsg;
                this.downloadTemplateB = downloadTemplateB;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Each call yields one view and moves pc forward by one. The exception is around the
            /// invite type views, where NextInviteTypeView and AfterInviteTypeViews choose the next
            /// state.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<View> next)
            {
                switch (this.pc)
                {
                    case 1:
                        this.pc = 2;
                        this.current = downloadTemplateB;
                        return 1;
                    case 2:
                        this.pc = 3;
                        this.current = downloadTemplateMsg;
                        return 1;
                    case 3:
                        this.pc = 4;
                        var d = new StandardSizedBold();
                        d.Text = "Step 2:";
                        this.current = d;
                        return 1;
                    case 4:
                        this.pc = 5;
                        var f = new StandardSized();
                        f.Text = "Add members to the template and save.";
                        this.current = f;
                        return 1;
                    case 5:
                        this.pc = 6;
                        var h = new StandardSizedBold();
                        h.Text = "Step 3:";
                        this.current = h;
                        return 1;
                    case 6:
                        this.pc = 7;
                        this.current = loadUsersB;
                        return 1;
                    case 7:
                        this.pc = 8;
                        this.current = loadUsersMsg;
                        return 1;
                    case 8:
                        this.pc = 9;
                        var j = new StandardSizedBold();
                        j.Text = "Step 4:";
                        this.current = j;
                        return 1;
                    case 9:
                        this.pc = 10;
                        var l = new StandardSized();
                        l.Text = "Check that the members to upload are correct:";
                        this.current = l;
                        return 1;
                    case 10:
                        this.pc = 11;
                        this.current = invitingStudentsSsg;
                        return 1;
                    case 11:
                        this.pc = 12;
                        var n = new StandardSizedBold();
                        n.Text = "Step 5:";
                        this.current = n;
                        return 1;
                    case 12:
                        this.pc = 13;
                        var p = new StandardSized();
                        p.Text = "Select a class, or add members without a class:";
                        this.current = p;
                        return 1;
                    case 13:
                        this.pc = 14;
                        // The inner Xamarin picker is yielded, not the ClassNamesPicker wrapper,
                        // because only a View can go into the layout.
                        this.current = classP.picker;
                        return 1;
                    case 14:
                        this.pc = 15;
                        var r = new StandardSizedBold();
                        r.Text = "Step 6:";
                        this.current = r;
                        return 1;
                    case 15:
                        this.pc = 16;
                        var t = new StandardSized();
                        t.Text = "Select the invite type:";
                        this.current = t;
                        return 1;
                    case 16:
                        // Opens the enumerator over the invite type views. pc 17 marks it as open,
                        // so Close will dispose it.
                        global::System.Collections.Generic.IEnumerable<View> views = this.invButtons.Views;
                        this.@enum = views.GetEnumerator();
                        this.pc = 17;
                        return this.NextInviteTypeView();
                    case 17:
                        // Reached only when a previous step left pc at 17. It finishes the invite
                        // type views and yields the "Step 7:" heading.
                        return this.AfterInviteTypeViews();
                    case 18:
                        return this.NextInviteTypeView();
                    case 19:
                        this.pc = 20;
                        var y = new StandardSized();
                        y.Text = "Click Confirm to invite the members.";
                        this.current = y;
                        return 1;
                    case 20:
                        this.pc = 21;
                        this.current = this.addUsersMsg;
                        return 1;
                    case 21:
                        this.pc = 22;
                        this.current = null;
                        return 0;
                    case 22:
                        this.current = null;
                        return 0;
                    default:
                        this.pc = 1;
                        var b = new StandardSizedBold();
                        b.Text = "Step 1:";
                        this.current = b;
                        return 1;
                }
            }

            /// <summary>
            /// Yields the next invite type view and sets pc to 18, or moves on to the Step 7
            /// heading when no views remain.
            /// </summary>
            private int NextInviteTypeView()
            {
                if (this.@enum.MoveNext())
                {
                    var u = this.@enum.Current;
                    this.pc = 18;
                    this.current = u;
                    return 1;
                }

                return this.AfterInviteTypeViews();
            }

            /// <summary>
            /// As in MemberDetailsSequence, pc goes to 22 before Dispose, so a throwing Dispose
            /// leaves the sequence finished. Otherwise the "Step 7:" heading is yielded with pc 19,
            /// placing it right after the last invite type view.
            /// </summary>
            private int AfterInviteTypeViews()
            {
                this.pc = 22;
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<View>>(this.@enum);
                this.@enum = null;
                this.pc = 19;
                var w = new StandardSizedBold();
                w.Text = "Step 7:";
                this.current = w;
                return 1;
            }

            /// <summary>
            /// Disposes the inner enumerator only in states 17 and 18, then marks the sequence
            /// finished. Any disposal exception is rethrown after the loop exits, and the loop runs
            /// once because pc is already 22.
            /// </summary>
            public override void Close()
            {
                Exception e = null;

                while (this.pc != 22)
                {
                    try
                    {
                        if (this.pc == 17 || this.pc == 18)
                        {
                            this.pc = 22;
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<View>>(this.@enum);
                        }

                        this.pc = 22;
                        current = null;
                    }

                    catch (Exception ex)
                    {
                        e = ex;
                    }
                }

                if (e != null)
                {
                    throw e;
                }
            }

            /// <summary>
            /// True only while the invite type enumerator is open, so that the base class calls
            /// Close for cleanup.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 17:
                        case 18:
                            return true;
                        default:
                            return false;
                    }
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override View LastGenerated
            {
                get { return this.current; }
            }

            /// <summary>
            /// A fresh enumeration starts at pc 0 but yields the same buttons, labels, grid and
            /// picker objects as this one.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::System.Collections.Generic.IEnumerator<View> GetFreshEnumerator()
            {
                return new InviteStepsSequence(this.classP, this.downloadTemplateMsg, this.loadUsersMsg, this.addUsersMsg, this.invButtons, this.loadUsersB,
                    this.invitingStudentsSsg, this.downloadTemplateB, null, 0, null);
            }
        }

        /// <summary>
        /// Shows the members parsed from an upload in the preview grid, and enables Confirm only
        /// when there is at least one member.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InvitingStudentsHandler : FSharpFunc<FSharpOption<ImmutableArray<Invitation>>, Unit>
        {
            public Red confirmB;

            public ScrollingStripedGrid invitingStudentsSsg;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InvitingStudentsHandler(Red confirmB, ScrollingStripedGrid invitingStudentsSsg)
            {
                this.confirmB = confirmB;
                this.invitingStudentsSsg = invitingStudentsSsg;
            }

            public override Unit Invoke(FSharpOption<ImmutableArray<Invitation>> invsOpt)
            {
                // The header is set on every call, whatever the result: an unnamed number column,
                // then FirstName, LastName and Email.
                this.invitingStudentsSsg.SetHeader(FSharpList<string>.Cons("", FSharpList<string>.Cons("FirstName", FSharpList<string>.Cons("LastName", FSharpList<string>.Cons("Email", FSharpList<string>.Empty)))));

                if (invsOpt != null)
                {
                    var a = invsOpt;
                    var b = a.Value;

                    // An empty array and None both disable Confirm, so nothing can be submitted
                    // until members have loaded.
                    if (b.Length > 0)
                    {
                        b = a.Value;
                        var c = b;
                        this.confirmB.IsEnabled = true;
                        // Pairs each invitation with its zero-based index. The index is the grid
                        // row, and index + 1 is the displayed number, so the first member goes in
                        // row 0 labelled "1".
                        var d = FSUtils.ImmArray.indexed<Invitation>(c);
                        var e = d.GetEnumerator();

                        while (e.MoveNext())
                        {
                            var h = e.Current;
                            var i = h.Item1;
                            var j = h.Item2;
                            var l = this.invitingStudentsSsg;
                            var m = i;
                            var o = new StandardSized();
                            var k = i + 1;
                            // The row number is formatted with the invariant culture, so it does
                            // not vary with the device locale.
                            o.Text = k.ToString(null, CultureInfo.InvariantCulture);
                            var n = o;
                            o = new StandardSized();
                            o.Text = j.FirstName;
                            var p = o;
                            o = new StandardSized();
                            o.Text = j.LastName;
                            var q = o;
                            o = new StandardSized();
                            o.Text = j.Email;
                            // The cells follow the header order: number, first name, last name,
                            // email.
                            l.SetRow(m, FSharpList<View>.Cons(n, FSharpList<View>.Cons(p, FSharpList<View>.Cons(q, FSharpList<View>.Cons(o, FSharpList<View>.Empty)))));
                        }

                        return null;
                    }

                    else
                    {
                        this.confirmB.IsEnabled = false;
                        return null;
                    }
                }

                else
                {
                    this.confirmB.IsEnabled = false;
                    return null;
                }
            }
        }

        /// <summary>
        /// Calls PopUp.close and returns unit, ignoring its argument.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClosePopUpAction : FSharpFunc<Unit, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ClosePopUpAction()
            {
            }

            public override Unit Invoke(Unit a)
            {
                PopUp.close();
                return null;
            }

            internal static readonly ClosePopUpAction Instance = new ClosePopUpAction();
        }

        [global::System.Serializable]
        internal sealed class AtPrefixer : FSharpFunc<string, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AtPrefixer()
            {
            }

            public override string Invoke(string d)
            {
                return "@" + d;
            }

            internal static readonly AtPrefixer Instance = new AtPrefixer();
        }

        /// <summary>
        /// Attaches the given handler to domainS.Toggled. SwitchToggledUnsubscriber below detaches
        /// a handler from the same event, so the two together form the add and remove functions for
        /// this switch.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SwitchToggledSubscriber : FSharpFunc<EventHandler<ToggledEventArgs>, Unit>
        {
            public StyledSwitch domainS;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SwitchToggledSubscriber(StyledSwitch domainS)
            {
                this.domainS = domainS;
            }

            public override Unit Invoke(EventHandler<ToggledEventArgs> eventDelegate)
            {
                domainS.Toggled += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches the given handler from domainS.Toggled. To remove a subscription, it must
        /// receive the same delegate that was added.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SwitchToggledUnsubscriber : FSharpFunc<EventHandler<ToggledEventArgs>, Unit>
        {
            public StyledSwitch domainS;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SwitchToggledUnsubscriber(StyledSwitch domainS)
            {
                this.domainS = domainS;
            }

            public override Unit Invoke(EventHandler<ToggledEventArgs> eventDelegate)
            {
                domainS.Toggled -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried F# callback that takes the sender and then the event args. Invoke has
        /// the (sender, args) shape an EventHandler needs, which lets the callback be used as a
        /// .NET event handler.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ToggledEventRelay
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>> callback;

            public ToggledEventRelay(FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, ToggledEventArgs delegateArg1)
            {
                var a0 = callback;
                var a1 = delegateArg0;
                var a2 = delegateArg1;
                // InvokeFast applies both arguments in a single call, instead of applying the
                // sender first and then the function that results.
                FSharpFunc<object, ToggledEventArgs>.InvokeFast<Unit>(a0, a1, a2);
            }
        }

        /// <summary>
        /// Converts a curried callback into an EventHandler&lt;ToggledEventArgs&gt; by wrapping it
        /// in a new ToggledEventRelay. Every call returns a distinct delegate.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ToggledEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>>, EventHandler<ToggledEventArgs>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ToggledEventHandlerFactory()
            {
            }

            public override EventHandler<ToggledEventArgs> Invoke(FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>> callback)
            {
                return new EventHandler<ToggledEventArgs>(new ToggledEventRelay(callback).Invoke);
            }

            internal static readonly ToggledEventHandlerFactory Instance = new ToggledEventHandlerFactory();
        }

        /// <summary>
        /// Keeps the domain entry in step with the switch. When the switch is on, the entry becomes
        /// editable and is reset to entryDefaultText. When it is off, the entry is disabled and
        /// shows "(any allowed)". Any text typed before the toggle is replaced in both cases.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EntryToggleHandler : FSharpFunc<ToggledEventArgs, Unit>
        {
            public string entryDefaultText;

            public Medium domainE;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EntryToggleHandler(string entryDefaultText, Medium domainE)
            {
                this.entryDefaultText = entryDefaultText;
                this.domainE = domainE;
            }

            public override Unit Invoke(ToggledEventArgs t)
            {
                domainE.IsEnabled = t.Value;
                this.domainE.Text =
                t.Value ?
                this.entryDefaultText :
                "(any allowed)";
                return null;
            }
        }

        /// <summary>
        /// Requests an invite code for the currently selected class, with an optional domain
        /// restriction.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InviteCodeFetcher : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public InviteCodesVM vm;

            public ClassNamesPicker classP;

            public StyledSwitch domainS;

            public Medium domainE;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InviteCodeFetcher(InviteCodesVM vm, ClassNamesPicker classP, StyledSwitch domainS, Medium domainE)
            {
                this.vm = vm;
                this.classP = classP;
                this.domainS = domainS;
                this.domainE = domainE;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                // The domain is Some(entry text) only when the switch is on. When it is off, None
                // is sent, so the "(any allowed)" placeholder shown in the disabled entry never
                // reaches the view model.
                var a = this.domainS.IsToggled ? FSharpOption<string>.Some(XamarinHelpers.GetEntryText(this.domainE)) : null;
                return this.vm.GetCode(this.classP.SelectedClassOpt, a);
            }
        }

        /// <summary>
        /// Calls PopUp.close and returns unit, ignoring its argument.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClosePopUpHandler : FSharpFunc<Unit, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ClosePopUpHandler()
            {
            }

            public override Unit Invoke(Unit a)
            {
                PopUp.close();
                return null;
            }

            internal static readonly ClosePopUpHandler Instance = new ClosePopUpHandler();
        }

        /// <summary>
        /// Deletes one specific invite code. Each row's Remove button gets its own instance, bound
        /// to that row's data.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DeleteInviteCodeAction : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public InviteCodesVM vm;

            public InviteCodeDisplayData codeData;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DeleteInviteCodeAction(InviteCodesVM vm, InviteCodeDisplayData codeData)
            {
                this.vm = vm;
                this.codeData = codeData;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return vm.DeleteInviteCode(codeData.Code);
            }
        }

        /// <summary>
        /// Renders the outstanding invite codes. None shows "Loading...". An empty array shows "No
        /// outstanding invite codes.". Otherwise the handler sets a header and adds one row per
        /// code, holding its code, class and email requirement labels and a Remove button.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InviteCodesDisplayHandler : FSharpFunc<FSharpOption<InviteCodeDisplayData[]>, Unit>
        {
            public InviteCodesVM vm;

            public ScrollingStripedGrid inviteCodesSsg;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InviteCodesDisplayHandler(InviteCodesVM vm, ScrollingStripedGrid inviteCodesSsg)
            {
                this.vm = vm;
                this.inviteCodesSsg = inviteCodesSsg;
            }

            public override Unit Invoke(FSharpOption<InviteCodeDisplayData[]> codesOpt)
            {
                if (codesOpt != null)
                {
                    var a = codesOpt;
                    var b = a.Value;

                    if (b.Length == 0)
                    {
                        this.inviteCodesSsg.DisplayAltText("No outstanding invite codes.");
                        return null;
                    }

                    this.inviteCodesSsg.SetHeader(FSharpList<string>.Cons("Code", FSharpList<string>.Cons("Class", FSharpList<string>.Cons("Email requirement", FSharpList<string>.Cons("", FSharpList<string>.Empty)))));
                    // Indexed pairs each code with its zero-based position, which is used as its
                    // grid row.
                    var c = ArrayModule.Indexed<InviteCodeDisplayData>(b);
                    var j = 0;

                    for (; j < c.Length; j = j + 1)
                    {
                        var d = c[j];
                        var e = d.Item1;
                        var f = d.Item2;
                        var g = new InviteCodeRow(f);
                        Remove i;

                        var j2 = new Remove();

                        // The margin scales with the device factor, for example 5 units at factor
                        // 1 and 10 at factor 2.
                        j2.Margin = new Thickness(5 * DevicePlatform.scaleFactor);

                        i = j2;
                        // This button's async click runs vm.DeleteInviteCode for this row's code
                        // only.
                        XamarinHelpers.AddButtonAsyncClick(i, new DeleteInviteCodeAction(this.vm, f));
                        inviteCodesSsg.SetRow(e, FSharpList<View>.Cons(g.CodeL, FSharpList<View>.Cons(g.ClassL, FSharpList<View>.Cons(g.EmailL, FSharpList<View>.Cons(i, FSharpList<View>.Empty)))));
                    }

                    return null;
                }

                {
                    this.inviteCodesSsg.DisplayAltText("Loading...");
                    return null;
                }
            }
        }

        /// <summary>
        /// Opens the invite code popup, built from the admin view model's InviteCodesVM and
        /// Classes. The new view is passed to PopUp.show twice: once wrapped as Some IDisposable,
        /// and once as the view to show.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InviteCodeDialogOpener : FSharpFunc<Unit, Unit>
        {
            public global::ServerComm.ServerComm ServerComm;

            public DisplayAlert displayAlert;

            public AdminVM vm;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InviteCodeDialogOpener(global::ServerComm.ServerComm sc, DisplayAlert displayAlert, AdminVM vm)
            {
                this.ServerComm = sc;
                this.displayAlert = displayAlert;
                this.vm = vm;
            }

            public override Unit Invoke(Unit unitVar0)
            {

                {
                    var a = new InstitutionClassInviteCodeV(this.ServerComm, this.vm.InviteCodesVM, this.vm.Classes, this.displayAlert);
                    PopUp.show(FSharpOption<IDisposable>.Some(a), a);
                    return null;
                }
            }
        }

        /// <summary>
        /// Ignores its argument and navigates to the Members page record.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NavigateMembersAction : FSharpFunc<Unit, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal NavigateMembersAction()
            {
            }

            public override Unit Invoke(Unit _arg1)
            {
                ViewModel.Navigation.goToNewPage(NavPageRecord.Members);
                return null;
            }

            internal static readonly NavigateMembersAction Instance = new NavigateMembersAction();
        }

        [global::System.Serializable]
        internal sealed partial class InviteUserDialogOpener : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// The admin view whose Subscriptions collection receives the new invite-user view.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public AdminV @this;

            public AdminVM vm;

            /// <summary>
            /// Unlike the other openers, this one adds the new view to the admin view's
            /// Subscriptions and passes None as PopUp.show's first argument.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                var a = new InviteUserToInstitutionV(this.vm.InviteUserVM);
                var b = this.@this.Subscriptions;
                b.Add(a);

                PopUp.show(null, a);
                return null;
            }
        }

        /// <summary>
        /// Opens the upload-members popup only when a file loader is available. With None, the
        /// click does nothing, because loading members and saving the template both go through that
        /// loader.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UploadUsersDialogOpener : FSharpFunc<Unit, Unit>
        {
            public DisplayAlert displayAlert;

            public FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileLSOpt;

            public AdminVM vm;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UploadUsersDialogOpener(DisplayAlert displayAlert, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileLSOpt, AdminVM vm)
            {
                this.displayAlert = displayAlert;
                this.fileLSOpt = fileLSOpt;
                this.vm = vm;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                if (this.fileLSOpt != null)
                {
                    var a = this.fileLSOpt;
                    var b = a.Value;

                    {
                        var c = new UploadUsersV(this.vm.UploadUsersVM, this.vm.Classes, b, this.displayAlert);
                        PopUp.show(FSharpOption<IDisposable>.Some(c), c);
                        return null;
                    }
                }

                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Shows the pending invites panel. An empty list hides invitesCV. Otherwise the panel is
        /// made visible and given a freshly built InvitesV on every call, which replaces any
        /// previous content.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InvitesPanelUpdater : FSharpFunc<FSharpList<Tuple<string, InstitutionalStatus>>, Unit>
        {
            public AdminVM vm;

            public ContentView invitesCV;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InvitesPanelUpdater(AdminVM vm, ContentView invitesCV)
            {
                this.vm = vm;
                this.invitesCV = invitesCV;
            }

            public override Unit Invoke(FSharpList<Tuple<string, InstitutionalStatus>> invites)
            {
                if (invites.Length > 0)
                {
                    this.invitesCV.IsVisible = true;
                    var a = this.invitesCV;
                    var b = new InvitesV(invites, this.vm);
                    // The top margin is 10 scaled by DevicePlatform.scaleFactor, for example 20 at
                    // factor 2.
                    b.Margin = new Thickness(0.0, 10 * DevicePlatform.scaleFactor, 0.0, 0.0);
                    a.Content = b;
                    return null;
                }

                else
                {
                    this.invitesCV.IsVisible = false;
                    return null;
                }
            }
        }
    }
}
