using Microsoft.FSharp.Core;
using Model.Navigation;

namespace ViewModel.TestCreator {
  public partial class TestCreatorVM {
    /// <summary>The query of a set with nothing saved to delete: a new set, or one that no user made.</summary>
    public static readonly string defQueryString = "";

    /// <summary>The set the editor opened on: a saved user-made set's Guid, else defQueryString.</summary>
    internal string queryString;
    public string QueryString => queryString;

    /// <summary>Leaves the editor for the home page.</summary>
    public FSharpFunc<Unit, Unit> goHome => FuncConvert.FromAction (() => Navigation.goToNewPage (NavPageRecord.Home));
  }
}
