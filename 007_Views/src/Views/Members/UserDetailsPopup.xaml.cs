/*
 * Shows a popup with one user's name and email, a role picker and a delete action, all backed by
 * MembersAdminVM. Changing the role or deleting first asks for confirmation through
 * displayAlert.okCancel. The view-model call then runs on the thread pool, and the code returns to
 * the UI context to react to its Result. On success the popup is closed and a simple alert shows
 * the returned text; on failure the error goes to msgLabel and the popup stays open.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Views.XamarinHelpers;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Views.BasicViewsAndStyling;
using Model.UsersAndInstitutions;
using Model;
using ViewModel.Members;
using static Views.BasicViewsAndStyling.Pickers;
using System.Linq;
using Xamarin.Forms.Xaml;
using Microsoft.FSharp.Control;

namespace Views.Members
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserDetailsPopup
	{
        readonly MembersAdminVM vm;
        readonly DisplayAlert displayAlert;
        /// <summary>
        /// Index of the user's role when the popup opened; it never changes, and the picker is
        /// reset to it after a declined or failed role change.
        /// </summary>
        readonly int rolePos;

        public UserDetailsPopup (MembersAdminVM vm, User user, Model.UsersAndInstitutions.Role currentRole, DisplayAlert displayAlert)
		{
			InitializeComponent ();
            this.vm = vm;
            this.displayAlert = displayAlert;

            nameL.Text = user.FullName;
            emailL.Text = user.Email;

            //Roles
            rolePicker.ItemsSource = RoleModule.names;
            // Picker items come from RoleModule.names while the index is looked up in
            // RoleModule.all, so both must list roles in the same order; FindIndex gives -1 when
            // the role is absent, leaving the picker with no selection.
            rolePos = RoleModule.all.ToList().FindIndex(y => currentRole.Equals(y));
            rolePicker.SelectedIndex = rolePos;

            rolePicker.SelectedIndexChanged += (s, e) =>
            {
                // Programmatic resets back to rolePos also raise this event, and this check keeps
                // them from starting another update; with rolePos 1, choosing index 2 passes
                // RoleModule.all[2] to updateUserRole.
                if (rolePicker.SelectedIndex != rolePos)
                {
                    var role = Model.UsersAndInstitutions.RoleModule.all[rolePicker.SelectedIndex];
                    updateUserRole(user, role);
                }
            };

            //Delete User
            deleteL.onClick(() =>
            {
                deleteUser(user);
            });
        }

        void updateUserRole(User user, Model.UsersAndInstitutions.Role role)
        {
            displayAlert.okCancel.Invoke(new Tuple<string, string>(
                "Confirm user role change", $"Please confirm you would like to give {user.FullName} the role of {RoleModule.toString(role)}."
                ))
                .bindAsync(_arg1 => {
                    // A declined confirmation skips the view-model call and puts the picker back
                    // on the original role.
                    if (_arg1)
                        return FSharpAsync.SwitchToThreadPool()
                        .bindAsync(x => {
                            return vm.UpdateUserRole(user.Id, role)
                            .bindAsync(_arg4 => {
                                // On error the message label shows the error first, then the
                                // picker is restored on the UI context, so the popup stays open
                                // with the old role.
                                if (_arg4.IsError)
                                    return msgLabel.ShowAsync(_arg4, null)
                                    .bindAsync(_arg8 => XamarinHelpers.switchToUiCtx
                                    .bindAsync(_arg10 =>
                                    {
                                        rolePicker.SelectedIndex = rolePos;
                                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                    }));
                                else
                                    return XamarinHelpers.switchToUiCtx
                                    .bindAsync(_arg9 =>
                                    {
                                        // Success closes the popup and then shows the returned
                                        // text in an "Updated" alert.
                                        PopUp.close();
                                        displayAlert.simple.Invoke(new Tuple<string, string>("Updated", _arg4.ResultValue));
                                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                    });
                            });
                        });
                    else
                    {
                        rolePicker.SelectedIndex = rolePos;
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                }).ContinueOnUIThread();
        }

        void deleteUser(User user)
        {
            displayAlert.okCancel.Invoke(new Tuple<string, string>(
                "Confirm", $"Are you sure you want to remove {user.FullName}?"
                ))
                .bindAsync(_arg1 => FSharpAsync.SwitchToThreadPool()
                .bindAsync(x => {
                    // Only a confirmed answer reaches DeleteUser; an error is shown in msgLabel
                    // and leaves the popup open, while success closes it and reports the returned
                    // text. Unlike role updates, the answer is checked after switching to the
                    // thread pool.
                    if (_arg1)
                        return vm.DeleteUser(user.Id)
                        .bindAsync(_arg3 => {
                            if (_arg3.IsError)
                                return msgLabel.ShowAsync(_arg3, null);
                            else
                                return XamarinHelpers.switchToUiCtx.bindAsync(_arg4 => {
                                    PopUp.close();
                                    displayAlert.simple.Invoke(new Tuple<string, string>("User deleted", _arg3.ResultValue));
                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                });
                        });
                    else
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                })).ContinueOnUIThread();
        }
    }
}
