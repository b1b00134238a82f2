/*
 * Builds the members admin screen: a class picker, a search entry, a select-all toggle, a delete
 * button and a list of selectable member cards. Values flow from MembersAdminVM observables into
 * the controls through SubscribeOnUI. AllClasses fills the picker, SelectedMembers enables or
 * disables deletion, and FilteredUsersByClass rebuilds the card list. User actions flow back as
 * calls on the view model: picking a class, toggling selection, searching and confirming a bulk
 * delete. Each card opens a details popup from its info button or navigates to the member's page
 * when clicked.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Gjallarhorn;
using ViewModel.Functions;
using Controls.List;
using Views.BasicViewsAndStyling;
using Model.UsersAndInstitutions;
using Microsoft.FSharp.Collections;
using static Views.BasicViewsAndStyling.SizedButton;
using static Views.XamarinHelpers;
using static Views.BasicViewsAndStyling.Entries;
using Model;
using ViewModel.Members;
using Microsoft.FSharp.Control;
using static Views.BasicViewsAndStyling.Pickers;

namespace Views.Members
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembersV
    {
        /// <summary>
        /// Kept in fields because deleteSelectedUsers runs outside the constructor and needs both.
        /// </summary>
        readonly ViewModel.Members.MembersAdminVM vm;
        readonly DisplayAlert displayAlert;
        /// <summary>
        /// Collects the view-model subscriptions together with every card created for the list.
        /// </summary>
        readonly FSUtils.SimpleCD Subscriptions = new FSUtils.SimpleCD();

        public MembersV(ViewModel.Members.MembersAdminVM vm, DisplayAlert displayAlert)
        {
            InitializeComponent();
            this.vm = vm;
            this.displayAlert = displayAlert;

            // Delete goes through a confirmation dialog first; select-all is handed straight to
            // the view model's ToggleAll.
            delB.onClick(() => deleteSelectedUsers());
            selectAllB.onClick(() => vm.ToggleAll());

            //**Add subscriptions here for gjallarhorn**//
            Subscriptions.Add(vm.AllClasses.SubscribeOnUI(cs => {
                setupPicker(cs);
            }));

            Subscriptions.Add(vm.SelectedMembers.SubscribeOnUI(members => {
                // Cast to View to reach IsEnabled; the button is enabled only while at least one
                // member is selected, so a count of 0 disables it and 1 enables it.
                var del = delB as Xamarin.Forms.View;
                del.IsEnabled = members.Count > 0;
            }));

            Subscriptions.Add(vm.FilteredUsersByClass.SubscribeOnUI(members => {
                var listMembers = members.Select(user => {
                    var infoB = new Views.BasicViewsAndStyling.StyledButton.BorderlessIcon(
                        "\uE805",
                        Color.FromRgb(150, 45, 62)
                    );

                    infoB.FontSize = scale(22);
                    infoB.onClick(() => {
                        // The popup receives the same view model, so role changes and deletions
                        // made there go through the admin view model.
                        PopUp.show(null, new UserDetailsPopup(vm, user.Item1, user.Item2.Role, displayAlert));
                    });
                    // Each card's selection state is bound to vm.SelectedMembers, and a selection
                    // change on the card reports the user and the new bool to
                    // SelectDeselectMember.
                    var cardType = Views.Members.MemberCardType.NewWithSelection(
                        vm.SelectedMembers,
                        FuncConvert.FromAction<bool>(b => vm.SelectDeselectMember(user.Item1, b))
                    );
                    var card = new Members.MembersCard(user.Item1, user.Item2.Role, infoB, cardType);
                    // Clicking the card body navigates to the member page keyed by the user's Id,
                    // separately from the info button, which opens the popup.
                    card.onClick(() => ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewMember(user.Item1.Id)));

                    Subscriptions.Add(card);
                    return card;
                });

                // The deferred Select runs here, so the cards are built and added to Subscriptions
                // while the stack's children are set.
                usersCV.Content = new StackLayout().under(l => {
                    l.setChildrenFromSeq(listMembers);
                });
            }));

            // Empty text clears the filter immediately; any other text is applied, lowercased,
            // only on Completed.
            searchE.TextChanged += (s, t) => {
                if (String.IsNullOrEmpty(t.NewTextValue))
                {
                    vm.MembersVM.SearchString.Value = "";
                }
            };

            searchE.Completed += (s, e) => {
                vm.MembersVM.SearchString.Value = searchE.text().ToLower();
            };

            classP.SelectedIndexChanged += (s, e) => {
                // The picker index is passed as is; it lines up with the class names array given
                // in setupPicker.
                vm.SelectClass(classP.SelectedIndex);
            };
        }

        //**Add functions here that deal with controls**//
        void setupPicker(string[] cs)
        {
            classP.ItemsSource = cs;
            // Every new class list resets the picker to the first entry; when the index changes,
            // this raises SelectedIndexChanged and so selects class 0 in the view model.
            classP.SelectedIndex = 0;
        }

        void deleteSelectedUsers()
        {
            // The count in the message is read when the dialog is built, so 3 selected members
            // give "remove 3 users(s)?". After the answer the work moves to the thread pool, and
            // only a confirmed answer calls DeletedSelectedUsers. Its Result is shown back on the
            // UI context as a "Failed." or "Success" alert carrying the error or success text.
            // Cancelling ends the workflow with no call.
            displayAlert.okCancel.Invoke(new Tuple<string, string>(
                        "Confirm", $"Are you sure you want to remove {vm.SelectedMembers.Value.Count.ToString()} users(s)?"
                        ))
                        .bindAsync(_arg1 => FSharpAsync.SwitchToThreadPool()
                        .bindAsync(x => {
                            if (_arg1)
                                return vm.DeletedSelectedUsers()
                                .bindAsync(_arg3 => XamarinHelpers.switchToUiCtx
                                .bindAsync(y => {
                                    if (_arg3.IsError)
                                        displayAlert.simple.Invoke(new Tuple<string, string>("Failed.", _arg3.ErrorValue));
                                    else
                                        displayAlert.simple.Invoke(new Tuple<string, string>("Success", _arg3.ResultValue));
                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                }));
                            else
                                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        })).ContinueOnUIThread();
        }
    }
}
