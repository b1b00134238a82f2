/*
 * Builds the class-membership screen as two lists of member cards: users already in the class and
 * other users. Both lists are rebuilt whenever vm.FilteredUsers publishes a new pair. Each card
 * carries an icon button. In the first list it is bound to the view model's remove-from-class
 * command for that user, and in the second to its add-by-id command. The search entry writes into
 * vm.MembersVM.SearchString.
 */
using System;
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
using System.Linq;

namespace Views.Members
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassMembersV
    {
        /// <summary>
        /// Collects the view-model subscription and each card built below in one container.
        /// </summary>
        readonly FSUtils.SimpleCD Subscriptions = new FSUtils.SimpleCD();

        public ClassMembersV(ClassMembersVM vm, DisplayAlert displayAlert)
        {
            InitializeComponent();

            //**Add subscriptions here for gjallarhorn**//
            Subscriptions.Add(vm.FilteredUsers
                .SubscribeOnUI(tupledArg => {
                    // Item1 holds the users already in the class and Item2 the rest; each element
                    // is itself a pair of a user and an entry whose Role is shown on the card.
                    var members = tupledArg.Item1;
                    var otherMembers = tupledArg.Item2;
                    var users = members.Select(u => {
                        var ib = new Views.BasicViewsAndStyling.StyledButton.BorderlessIcon(
                            "\uE835",
                            Color.FromRgb(150, 45, 62)
                        );
                        // The remove command is built per user, so each button acts only on the
                        // user of its own card.
                        ib.onClickCmd(vm.RemoveUserFromClass<Unit>(u.Item1));
                        var card = new Members.MembersCard(u.Item1, u.Item2.Role, ib, MemberCardType.Standard);
                        Subscriptions.Add(card);
                        return card;
                    });
                    // Select is deferred, so the cards, their commands and their Subscriptions
                    // entries are created only when setChildrenFromSeq enumerates the sequence.
                    usersCV.Content = new StackLayout().under(l => {
                        l.setChildrenFromSeq(users);
                    });


                    var oUsers = otherMembers.Select(u => {
                        var ib = new Views.BasicViewsAndStyling.StyledButton.BorderlessIcon(
                            "\uE83B",
                            Color.FromRgb(150, 45, 62)
                        );
                        // Unlike the remove command, adding goes by the user's Id rather than by
                        // the user value.
                        ib.onClickCmd(vm.AddUserToClassByUserId<Unit>(u.Item1.Id));
                        var card = new Members.MembersCard(u.Item1, u.Item2.Role, ib, MemberCardType.Standard);
                        Subscriptions.Add(card);
                        return card;
                    });
                    otherUsersCV.Content = new StackLayout().under(l => {
                        l.setChildrenFromSeq(oUsers);
                    });
                }));

            searchE.TextChanged += (s, t) =>
            {
                // Clearing the entry resets the search at once, while non-empty text is applied
                // only on Completed below.
                if (String.IsNullOrEmpty(t.NewTextValue))
                {
                    vm.MembersVM.SearchString.Value = "";
                }
            };

            searchE.Completed += (s, e) =>
            {
                // The term is lowercased before it is stored, so typing "Smith" or "smith" sets
                // the same value.
                vm.MembersVM.SearchString.Value = searchE.text().ToLower();
            };
        }
    }
}
