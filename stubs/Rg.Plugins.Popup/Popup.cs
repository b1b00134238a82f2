// Stand-in for the Rg.Plugins.Popup library: popup pages shown over the app on a stack of their own.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Pages
{
    /// A page shown over the app's pages.
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// The popups shown, the top one last.
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();
    }

    /// Shows a popup by putting it on top of the stack, under the application so that its
    /// resources reach it; the popup appears, and disappears when popped. As the library's
    /// platform part does, the popup and every view in it (as they come and go) are put on the
    /// screen, and the popup is laid out over the screen, as the host does for the main page.
    internal sealed class PopupStackNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> stack = new List<PopupPage>();

        private static void PutOnScreen(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement v) v.IsPlatformEnabled = true;
        }

        private static void TakeOffScreen(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement v) v.IsPlatformEnabled = false;
        }

        public IReadOnlyList<PopupPage> PopupStack { get { lock (stack) return stack.ToArray(); } }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (stack)
            {
                if (stack.Contains(page))
                    return Task.FromException(new InvalidOperationException("The page is already shown as a popup."));
                stack.Add(page);
            }
            if (page.Parent == null) page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            foreach (var e in page.Descendants()) PutOnScreen(page, new ElementEventArgs(e));
            page.DescendantAdded += PutOnScreen;
            page.DescendantRemoved += TakeOffScreen;
            var screen = Device.Info.ScaledScreenSize;
            page.Layout(new Rectangle(0, 0, screen.Width, screen.Height));
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (stack)
            {
                if (stack.Count == 0)
                    return Task.FromException(new InvalidOperationException("No popup page to pop."));
                page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }
            page.SendDisappearing();
            page.DescendantAdded -= PutOnScreen;
            page.DescendantRemoved -= TakeOffScreen;
            page.IsPlatformEnabled = false;
            if (page.Parent == Application.Current) page.Parent = null;
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// Named by the app's usings; it calls none of its members.
    public static class NavigationExtensions
    {
    }
}
