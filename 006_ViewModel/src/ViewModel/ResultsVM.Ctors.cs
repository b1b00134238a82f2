using Microsoft.FSharp.Core;
using Gjallarhorn;

namespace ViewModel {
  public static partial class Results {
    public partial class ResultsVM {
      /// <summary>
      /// The results of a question set or an assignment: the request goes out at once, and the
      /// markbook follows the data when it arrives (an assignment with a due date counts the
      /// attempts made by then).
      /// </summary>
      public ResultsVM(ResultsViewType rvt, ServerComm.ServerComm sc) {
        Server = sc;
        ViewType = rvt;
        resultsDataType = Mutable.create<FSharpOption<ResultsDataType>>(null);
        staticResultsVM = SignalModule.map(
          FuncConvert.FromFunc<FSharpOption<ResultsDataType>, FSharpOption<Results.StaticResultsVM>>(rdtOpt => StaticResultsMapper(rdtOpt, true)),
          resultsDataType);
        getAssignmentStatus = Mutable.create(FSharpResult<Unit, string>.NewOk(null));
        getResults();
      }
    }
  }
}
