using Microsoft.FSharp.Core;
using Model.Navigation;

namespace ViewModel.MainWindow {
    public partial class MasterItem {
        /// <summary>
        /// A side-menu entry: its icon and text, whether a page is the one it stands for, and the
        /// record of the page it opens.
        /// </summary>
        public MasterItem(FSharpFunc<NavPage, bool> selected, string icon, FSharpFunc<Unit, NavPageRecord> getNavPage, string description) {
            this.selected = selected;
            this.icon = icon;
            this.getNavPage = getNavPage;
            this.description = description;
        }

        public FSharpFunc<NavPage, bool> Selected => selected;
        public string Icon => icon;
        public FSharpFunc<Unit, NavPageRecord> GetNavPage => getNavPage;
        public string Description => description;
    }
}
