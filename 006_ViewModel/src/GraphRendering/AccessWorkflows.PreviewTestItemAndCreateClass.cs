/*
 * Loads preview content, loads test items and creates classes, as asynchronous workflows built by
 * hand from F# function objects. Each loader class is a Unit-to-async function:
 * PreviewableContentLoader and TestItemLoader first try a local lookup and answer at once through
 * a Succeed class, or else ask the server and chain the reply through a Bind class into a mapper.
 * CreateClassAndLoadInstitutionClasses sends two messages in one batch, and BindResponsesResult
 * with ResponsesToResultMapper turns the replies into a string result. That mapper also writes the
 * fetched class set into the shared ServerCommDataStore.institutionClasses store.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;

namespace GraphRendering {
  internal static partial class AccessWorkflows {

    internal sealed partial class BindPreviewableContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>>, Microsoft.FSharp.Control.AsyncReturn> {

      /// <summary>
      /// Runs the server computation and, on success, hands its Response to the binder, whose async
      /// then supplies the preview result under the same continuation context.
      /// </summary>
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>> ctxt
      ) {
        // The type arguments are the final result type first and the intermediate Response second,
        // so the binder must map a Response to an async ContentResult.
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<EduTypes.ContentResult<EduTypes.PreviewableContent>, Model.ApiMessage.Response>(
          ctxt,
          this.computation,
          this.binder
        );
      }
    }

    /// <summary>
    /// An async step that finishes at once with a value computed beforehand, used when preview
    /// content is found locally and no server round trip is needed.
    /// </summary>
    [System.Serializable]
    internal sealed class SucceedPreviewableContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public EduTypes.ContentResult<EduTypes.PreviewableContent> value;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SucceedPreviewableContent(
        EduTypes.ContentResult<EduTypes.PreviewableContent> value
      )
      {
        this.value = value;
      }

      /// <summary>
      /// Calls the success continuation directly, so the stored value reaches the caller without
      /// scheduling any other work.
      /// </summary>
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<EduTypes.ContentResult<EduTypes.PreviewableContent>> ctxt
      ) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Loads previewable content for one content code: from local data when it is there, otherwise
    /// from the server.
    /// </summary>
    [System.Serializable]
    internal sealed class PreviewableContentLoader : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>> {
      /// <summary>
      /// The server connection used only on the remote path; its sr.PostToServer function sends the
      /// request.
      /// </summary>
      public ServerComm.ServerComm Server;
      /// <summary>
      /// The code looked up locally and, on a miss, sent in the GetContent request and given to the
      /// response handler.
      /// </summary>
      public EduTypes.ContentByCode ContentCode;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PreviewableContentLoader(
        ServerComm.ServerComm t,
        EduTypes.ContentByCode cbc
      ) {
        this.Server = t;
        this.ContentCode = cbc;
      }

      /// <summary>
      /// The local lookup below runs as soon as this function is invoked, not when the returned
      /// async is later started.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>> Invoke(
        Microsoft.FSharp.Core.Unit unitVar
      ) {
        // An F# option: IsNone means the content is not available locally and the server path
        // below is taken.
        var tryGetLocalPreviewableContent = ContentByCode.tryGetLocalPreviewableContent(this.ContentCode);
        if (tryGetLocalPreviewableContent.IsNone) {
          // Builds the request async; PostToServer returns a computation, and the message is sent
          // when the bound async runs.
          FSharpAsync<Model.ApiMessage.Response> computation = this.Server.sr.PostToServer.Invoke(
            Model.ApiMessage.Message.NewGetContent(this.ContentCode)
          );
          // PreviewableResponseHandler receives the content code too, so it can build the result
          // for that code from the server Response.
          FSharpFunc<Model.ApiMessage.Response, FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>>> binder = new PreviewableResponseHandler(this.ContentCode);
          return AsyncPrimitives.MakeAsync(new BindPreviewableContent(computation, binder));
        }
        else {
          var pc = tryGetLocalPreviewableContent.Value;
          // Access is worked out at lookup time from the current value of the shared
          // CoursesAccessible store, so the same local content can report different access as that
          // store changes.
          var accessible = LocalDbTypesQueries.Access.ExistsInCourses(this.ContentCode, ServerComm.ServerCommData.CoursesAccessible.Value);
          EduTypes.ContentResult<EduTypes.PreviewableContent> value = EduTypes.ContentResult<EduTypes.PreviewableContent>.NewFoundContent(pc, accessible);
          // Wraps the ready FoundContent result so both branches return the same async type.
          return AsyncPrimitives.MakeAsync(new SucceedPreviewableContent(value));
        }
      }
    }

    /// <summary>
    /// Completes at once with the ValueNone given by ContentToTestItemMapper when content cannot be
    /// turned into a test item.
    /// </summary>
    [System.Serializable]
    internal sealed class SucceedWithNoTestItem : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<Questions.TestItem> value;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SucceedWithNoTestItem(
        FSharpValueOption<Questions.TestItem> value
      ) {
        this.value = value;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>> ctxt
      ) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Completes at once with a test item built from a single question.
    /// </summary>
    [System.Serializable]
    internal sealed class SucceedWithQuestionItem : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<Questions.TestItem> value;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SucceedWithQuestionItem(
        FSharpValueOption<Questions.TestItem> value
      ) {
        this.value = value;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>> ctxt
      ) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Completes at once with a test item built from a random question list.
    /// </summary>
    [System.Serializable]
    internal sealed class SucceedWithRandomQuestionItem : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<Questions.TestItem> value;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SucceedWithRandomQuestionItem(
        FSharpValueOption<Questions.TestItem> value
      ) {
        this.value = value;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>> ctxt
      ) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Turns a fetched content result into an optional test item; only question and random question
    /// list content can become test items.
    /// </summary>
    [System.Serializable]
    internal sealed class ContentToTestItemMapper : FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, FSharpAsync<FSharpValueOption<Questions.TestItem>>> {

      /// <summary>
      /// The mapper holds no state, so one shared instance serves every TestItemLoader.
      /// </summary>
      internal static readonly ContentToTestItemMapper Instance = new ContentToTestItemMapper();

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ContentToTestItemMapper() {
      }

      public override FSharpAsync<FSharpValueOption<Questions.TestItem>> Invoke(EduTypes.ContentResult<EduTypes.Content> _arg19) {
        // Any result other than FoundContent, such as content that was not found, falls through to
        // ValueNone below.
        if (_arg19 is EduTypes.ContentResult<EduTypes.Content>.FoundContent foundContent) {
          switch (foundContent.Item1.Tag) {
            // Tag 3 is the case cast here to Content.Q; the question is wrapped as TestItem.Q.
            case 3: {
              Questions.Question q = ((EduTypes.Content.Q)foundContent.Item1).Item;
              var vso = FSharpValueOption<Questions.TestItem>.NewValueSome(Questions.TestItem.NewQ(q));
              return AsyncPrimitives.MakeAsync(new SucceedWithQuestionItem(vso));
            }
            // Tag 4 is the case cast here to Content.RQL; the list is wrapped as TestItem.RQL.
            case 4: {
              Questions.RandomQuestionList rql = ((EduTypes.Content.RQL)foundContent.Item1).Item;
              var vso = FSharpValueOption<Questions.TestItem>.NewValueSome(Questions.TestItem.NewRQL(rql));
              return AsyncPrimitives.MakeAsync(new SucceedWithRandomQuestionItem(vso));
            }
          }
        }
        // Reached for found content of any other kind as well as for results that are not
        // FoundContent, so callers get ValueNone rather than an error.
        var none = FSharpValueOption<Questions.TestItem>.ValueNone;
        return AsyncPrimitives.MakeAsync(new SucceedWithNoTestItem(none));
      }
    }

    /// <summary>
    /// Chains the server's content lookup into the mapper that yields the optional test item.
    /// </summary>
    [System.Serializable]
    internal sealed class BindTestItemContent : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<FSharpValueOption<Questions.TestItem>>> binder;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BindTestItemContent(
        Microsoft.FSharp.Control.FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation,
        Microsoft.FSharp.Core.FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, Microsoft.FSharp.Control.FSharpAsync<FSharpValueOption<Questions.TestItem>>> binder
      )
      {
        this.computation = computation;
        this.binder = binder;
      }

      /// <summary>
      /// The fetched ContentResult is passed to the binder only after the computation succeeds;
      /// failures go to the context's other continuations.
      /// </summary>
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>> ctxt
      ) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<FSharpValueOption<Questions.TestItem>, EduTypes.ContentResult<EduTypes.Content>>(
          ctxt,
          this.computation,
          this.binder
        );
      }
    }

    /// <summary>
    /// Completes at once with a test item found in local data.
    /// </summary>
    [System.Serializable]
    internal sealed class SucceedWithTestItem : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpValueOption<Questions.TestItem> value;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SucceedWithTestItem(
        FSharpValueOption<Questions.TestItem> value
      ) {
        this.value = value;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<FSharpValueOption<Questions.TestItem>> ctxt
      ) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Loads a test item by type and code, using local data first and the server as a fallback.
    /// </summary>
    [System.Serializable]
    internal sealed class TestItemLoader : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<FSharpValueOption<Questions.TestItem>>> {
      public ServerComm.ServerComm Server;
      /// <summary>
      /// Its Type picks which content kind is asked for and its Code names the item.
      /// </summary>
      public EduTypes.TestItemByCode tibc;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TestItemLoader(
        ServerComm.ServerComm t,
        EduTypes.TestItemByCode tibc
      ) {
        this.Server = t;
        this.tibc = tibc;
      }

      public override FSharpAsync<FSharpValueOption<Questions.TestItem>> Invoke(
        Microsoft.FSharp.Core.Unit unitVar
      ) {
        // On a hit the server is not contacted at all and the item is returned wrapped in
        // ValueSome.
        var tryGetLocalTestItem = ContentByCode.tryGetLocalTestItem(this.tibc);
        if (tryGetLocalTestItem.IsNone) {
          FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> computation;
          // Q and RQL are the only types handled; for example a Q item with some code becomes
          // ContentByCode.NewQ of that code before it is sent to tryGetContentAndAuth.
          switch (tibc.Type) {
            case var type when type == EduTypes.TestItemType.Q: {
              computation = this.Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewQ(this.tibc.Code));
              break;
            }
            case var type when type == EduTypes.TestItemType.RQL: {
              computation = this.Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewRQL(this.tibc.Code));
              break;
            }
            // Any other type raises MatchFailureException synchronously when Invoke runs, before
            // any async is returned.
            default:
              throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\ServerComm.fs", 400, 26);
          }
          // The mapper gives ValueNone when the server returns something other than a question or
          // random question list.
          FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, FSharpAsync<FSharpValueOption<Questions.TestItem>>> binder = ContentToTestItemMapper.Instance;
          return AsyncPrimitives.MakeAsync(new BindTestItemContent(computation, binder));
        }
        else {
          // The local item is wrapped in ValueSome to match the shape of the server path's result.
          var ti = tryGetLocalTestItem.Value;
          var v = FSharpValueOption<Questions.TestItem>.NewValueSome(ti);
          return AsyncPrimitives.MakeAsync(new SucceedWithTestItem(v));
        }
      }
    }

    /// <summary>
    /// Interprets the replies to the create-class batch: on success it stores the institution's
    /// classes and returns Ok with an empty string, otherwise Error with a message.
    /// </summary>
    [System.Serializable]
    internal sealed class ResponsesToResultMapper : Microsoft.FSharp.Core.FSharpFunc<FSharpList<Model.ApiMessage.Response>, FSharpResult<string, string>> {

      /// <summary>
      /// Stateless, so one shared instance is used by BindResponsesResult.
      /// </summary>
      internal static readonly ResponsesToResultMapper Instance = new ResponsesToResultMapper();

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ResponsesToResultMapper() {
      }

      public override FSharpResult<string, string> Invoke(
        FSharpList<Model.ApiMessage.Response> responses
      ) {
        // An empty F# list has a null tail, so this tests for at least one response; an empty list
        // goes to the error at the end.
        if (responses.TailOrNull != null) {
          switch (responses.HeadOrDefault.Tag) {
            // Requires a second response; a single response with tag 0 fails this guard and falls
            // to the default case.
            case 0 when responses.TailOrNull.TailOrNull != null: {
              FSharpList<Model.ApiMessage.Response> rest = responses.TailOrNull;
              // The second response must be Classes and must be the last one, so the list holds
              // exactly two responses; three or more give the error.
              if (rest.HeadOrDefault is Model.ApiMessage.Response.Classes classes_ &&
                  rest.TailOrNull.TailOrNull == null
              ) {
                FSharpList<Model.UsersAndInstitutions.Class> data = classes_.Item;
                // Side effect on shared state: the class list replaces the stored institution
                // classes as a set, so duplicate entries collapse; for example a list of c1, c2,
                // c1 is stored as the set of c1 and c2.
                ServerComm.Helpers.ServerCommDataStore.institutionClasses.Value = FSharpResult<Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, string>.NewOk(Microsoft.FSharp.Collections.SetModule.OfList(data));
                // Success carries no text; the new classes are read from the shared store, not
                // from this result.
                return FSharpResult<string, string>.NewOk("");
              }
              else {
                return FSharpResult<string, string>.NewError("Unexpected response type");
              }
            }
            // Tag 1 is the case cast below to Error; it applies only when there are exactly two
            // responses, and the second is then ignored.
            case 1 when responses.TailOrNull.TailOrNull != null && responses.TailOrNull.TailOrNull.TailOrNull == null: {
              Model.ApiMessage.Response.Error e = (Model.ApiMessage.Response.Error)responses.HeadOrDefault;
              string errorMessage = e.Item;
              return FSharpResult<string, string>.NewError(errorMessage);
            }
            // Covers a first response of any other kind and the counts that the guards above
            // reject.
            default: {
              return FSharpResult<string, string>.NewError("Unexpected response type");
            }
          }
        }
        else {
          // Reached only for an empty response list.
          return FSharpResult<string, string>.NewError("Unexpected response type");
        }
      }
    }

    /// <summary>
    /// Completes at once with the string result already worked out by ResponsesToResultMapper.
    /// </summary>
    [System.Serializable]
    internal sealed class SucceedWithResultString : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpResult<string, string> value;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SucceedWithResultString(
        FSharpResult<string, string> value
      ) {
        this.value = value;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<FSharpResult<string, string>> ctxt) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Receives the batch's transport-level result and turns it into the final string result.
    /// </summary>
    [System.Serializable]
    internal sealed class BindResponsesResult : Microsoft.FSharp.Core.FSharpFunc<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>, FSharpAsync<FSharpResult<string, string>>> {

      internal static readonly BindResponsesResult Instance = new BindResponsesResult();

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BindResponsesResult() {
      }

      public override FSharpAsync<FSharpResult<string, string>> Invoke(
        FSharpResult<FSharpList<Model.ApiMessage.Response>, string> _arg20
      ) {
        // Result.bind leaves a transport Error string as it is and passes only an Ok list of
        // responses to the mapper, so both kinds of failure reach the caller as Error strings.
        var result = Microsoft.FSharp.Core.ResultModule.Bind(ResponsesToResultMapper.Instance, _arg20);

        return AsyncPrimitives.MakeAsync(new SucceedWithResultString(result));
      }
    }

    /// <summary>
    /// Chains the batched server call into BindResponsesResult under the caller's continuation
    /// context.
    /// </summary>
    [System.Serializable]
    internal sealed class BindResultString : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpResult<string, string>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>, Microsoft.FSharp.Control.FSharpAsync<FSharpResult<string, string>>> binder;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BindResultString(
        Microsoft.FSharp.Control.FSharpAsync<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>> computation,
        Microsoft.FSharp.Core.FSharpFunc<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>, Microsoft.FSharp.Control.FSharpAsync<FSharpResult<string, string>>> binder
      )
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<FSharpResult<string, string>> ctxt
      ) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<FSharpResult<string, string>, FSharpResult<FSharpList<Model.ApiMessage.Response>, string>>(
          ctxt,
          this.computation,
          this.binder
        );
      }
    }

    /// <summary>
    /// Creates a class in an institution and then reloads that institution's class list in the same
    /// server batch.
    /// </summary>
    [System.Serializable]
    internal sealed class CreateClassAndLoadInstitutionClasses : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<FSharpResult<string, string>>> {
      public ServerComm.ServerComm Server;
      /// <summary>
      /// Sent as the new class's name in the CreateClass message.
      /// </summary>
      public string className;
      /// <summary>
      /// Used for both messages, so the class list fetched is for the institution the class was
      /// created in.
      /// </summary>
      public short instId;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateClassAndLoadInstitutionClasses(
        ServerComm.ServerComm t,
        string className,
        short instId
      ) {
        this.Server = t;
        this.className = className;
        this.instId = instId;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<FSharpResult<string, string>> Invoke(
        Microsoft.FSharp.Core.Unit unitVar
      ) {
        // postManyToServer is applied to null and then to the message list; CreateClass comes
        // first and GetInstitutionClasses second, and ResponsesToResultMapper relies on the
        // Classes reply being second of exactly two.
        FSharpAsync<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>> computation = this.Server.sr.postManyToServer.Invoke(
          null
        ).Invoke(
          FSharpList<Model.ApiMessage.Message>.Cons(
            Model.ApiMessage.Message.NewCreateClass(this.className, this.instId),
            FSharpList<Model.ApiMessage.Message>.Cons(
              Model.ApiMessage.Message.NewGetInstitutionClasses(this.instId),
              FSharpList<Model.ApiMessage.Message>.Empty
            )
          )
        );
        // The shared binder instance runs after the batch completes, which is when the class store
        // is updated.
        FSharpFunc<FSharpResult<FSharpList<Model.ApiMessage.Response>, string>, FSharpAsync<FSharpResult<string, string>>> binder = BindResponsesResult.Instance;
        return AsyncPrimitives.MakeAsync(new BindResultString(computation, binder));
      }
    }

    /// <summary>
    /// Completes at once with a login result that is either Ok unit or a LoginError.
    /// </summary>
    [System.Serializable]
    internal sealed class SucceedWithLoginResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, Authentication.LoginError>>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpResult<Microsoft.FSharp.Core.Unit, Authentication.LoginError> value;

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SucceedWithLoginResult(
        FSharpResult<Microsoft.FSharp.Core.Unit, Authentication.LoginError> value
      ) {
        this.value = value;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        Microsoft.FSharp.Control.AsyncActivation<FSharpResult<Microsoft.FSharp.Core.Unit, Authentication.LoginError>> ctxt
      ) => ctxt.OnSuccess(this.value);
    }

    [System.Serializable]
    internal sealed partial class CreateUserResultMapper : Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<FSharpResult<Microsoft.FSharp.Core.Unit, Authentication.LoginError>>> {

      /// <summary>
      /// The constructor takes nothing, so instances capture no state; the type maps one server
      /// Response to an async login result.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateUserResultMapper() {
      }
    }
  }
}
