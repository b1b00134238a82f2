/*
 * Builds in code the named controls that the rest of these partial classes read, plus the row used
 * for each member. Each InitializeComponent assigns its fields and then lays them out, so those
 * fields stay null until it has run. MembersCard adds an optional check box whose tick follows a
 * shared selection signal.
 */
using System;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

// The elements that MembersV, ClassMembersV and UserDetailsPopup look up by name, built in code
// (the views were laid out in XAML; these builders make the same named elements).
namespace Views.Members
{
    public partial class MembersV
    {
        internal SizedButton.Red delB;
        internal SizedButton.White selectAllB;
        internal ContentView usersCV;
        internal Entries.Standard searchE;
        internal Pickers.Standard classP;

        /// <summary>The members page of an institution, over a new view model of its members.</summary>
        public MembersV(DisplayAlert displayAlert, ServerComm.ServerComm sc, Institution inst)
            : this(new ViewModel.Members.MembersAdminVM(sc, inst), displayAlert)
        {
        }

        /// <summary>
        /// Controls run along one row above a divider and the users area; Delete starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.classP = new Pickers.Standard { Title = "Class", HorizontalOptions = LayoutOptions.FillAndExpand };
            this.searchE = new Entries.Standard { Placeholder = "Search", HorizontalOptions = LayoutOptions.FillAndExpand };
            this.selectAllB = new SizedButton.White { Text = "Select all" };
            this.delB = new SizedButton.Red { Text = "Delete", IsEnabled = false };
            this.usersCV = new ContentView();
            var controls = new StackLayout { Orientation = StackOrientation.Horizontal };
            AddChildren(controls, new View[] { this.classP, this.searchE, this.selectAllB, this.delB });
            this.Padding = new Thickness(scale(10.0));
            AddChildren(this, new View[] { controls, new HorizontalLine(), this.usersCV });
        }
    }

    public partial class ClassMembersV
    {
        internal ContentView usersCV;
        internal ContentView otherUsersCV;
        internal Entries.Standard searchE;

        /// <summary>
        /// Current class members sit above the divider; the search box filters only the other
        /// members below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.usersCV = new ContentView();
            this.otherUsersCV = new ContentView();
            this.searchE = new Entries.Standard { Placeholder = "Search", HorizontalOptions = LayoutOptions.FillAndExpand };
            this.Padding = new Thickness(scale(10.0));
            AddChildren(this, new View[] {
                new Labels.Header2 { Text = "Class members" }, this.usersCV,
                new HorizontalLine(),
                new Labels.Header2 { Text = "Other members" }, this.searchE, this.otherUsersCV });
        }
    }

    public partial class UserDetailsPopup
    {
        internal Labels.StandardSizedBold nameL;
        internal Labels.StandardSized emailL;
        internal Labels.LinkLabel deleteL;

        private void InitializeComponent()
        {
            this.nameL = new Labels.StandardSizedBold();
            this.emailL = new Labels.StandardSized();
            this.rolePicker = new Pickers.Standard { Title = "Role" };
            this.msgLabel = new MsgLabel { IsVisible = false };
            this.deleteL = new Labels.LinkLabel("Remove user", FuncConvert.FromAction(() => { }), FSharpOption<Color>.Some(Palette.Red));
            var roleRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            AddChildren(roleRow, new View[] { new Labels.StandardSized { Text = "Role:" }, this.rolePicker });
            this.Content = PaddedPopupPage.StandardPopup("User details",
                ListModule.OfArray(new View[] { this.nameL, this.emailL, roleRow, this.deleteL, this.msgLabel }),
                ListModule.OfArray(new Button[] { PaddedPopupPage.PopupCancelB() }));
        }
    }

    partial class MembersCard
    {
        /// <summary>
        /// A row for one member: a check box when the card selects (ticked while the member is in
        /// the selection, a tap reports the new state), name, email, role and the action button.
        /// </summary>
        internal MembersCard(User user, Role role, View button, MemberCardType cardType)
        {
            // Subscriptions holds the check box and its binding, so disposing the card stops the
            // box from following the selection.
            this.Subscriptions = new FSUtils.SimpleCD();
            var grid = new Grid { ColumnSpacing = scale(10.0) };
            var cells = new System.Collections.Generic.List<Tuple<GridLength, View>>();
            if (cardType is MemberCardType.WithSelection ws)
            {
                var box = new CheckBoxV(false, false, true) { VerticalOptions = LayoutOptions.Center };
                this.Subscriptions.Add(box);
                // Whenever the selection signal changes, the box is ticked if this user is in the
                // set.
                this.Subscriptions.Add(bindUi(FuncConvert.FromAction<FSharpSet<User>>(sel => box.Selected = sel.Contains(user)), ws._selectedMembers));
                // The reported state is the opposite of the user's membership when clicked, not
                // the box's own state: a member who is already selected reports false.
                box.Clicked.AddHandler((sender, e) => ws._onChecked.Invoke(!ws._selectedMembers.Value.Contains(user)));
                cells.Add(Tuple.Create(GridLength.Auto, (View)box));
            }
            // Name and email take star columns and split the leftover width equally; the box, role
            // and button get only what they need.
            cells.Add(Tuple.Create(GridLength.Star, (View)new Labels.StandardSizedBold { Text = user.FullName }));
            cells.Add(Tuple.Create(GridLength.Star, (View)new Labels.StandardSized { Text = user.Email }));
            cells.Add(Tuple.Create(GridLength.Auto, (View)new Labels.StandardSized { Text = RoleModule.toString(role) }));
            cells.Add(Tuple.Create(GridLength.Auto, button));
            this.Content = new SingleRowGrid(cells);
        }
    }
}
