/*
 * Defines cases of ApiMessage.Response, each a subclass that carries the payload of one kind of
 * reply. Each case passes its own integer tag, from 11 to 19, to the Response base constructor.
 * Its CompilationMapping attributes repeat that tag together with each field's position, which is
 * how F# reflection and pattern matching tell the cases and field order apart. Constructors are
 * internal, so instances are built only within this assembly. Fields are readonly and exposed only
 * through getters, and those getters hand back the stored values without copying array contents.
 */
namespace Model {
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


public static partial class ApiMessage {
  public partial class Response : global::System.IEquatable<ApiMessage.Response>, global::System.Collections.IStructuralEquatable {
    public partial class Invitations : ApiMessage.Response {
      /// <summary>
      /// Mapped as field 0 of case tag 10, one below Sync, following the same tag-and-position
      /// scheme as the cases below.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10, 0)]
      public FSharpList<global::Model.UsersAndInstitutions.Invitation> Item { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this.item;
      } }
    }
    
    /// <summary>
    /// Case tag 11: pairs an array of QorSampledRQLAttempt values with a RowVersion.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class Sync : ApiMessage.Response {
      /// <summary>
      /// Underscore-named field backing the lowercase download property; DebuggerBrowsable Never
      /// hides it so the debugger shows the property instead.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Questions.QorSampledRQLAttempt[] _download;
      
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Model.UsersAndInstitutions.RowVersion _rowVersion;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal Sync(global::Questions.QorSampledRQLAttempt[] _download, global::Model.UsersAndInstitutions.RowVersion _rowVersion) : base(11) {
        this._download = _download;
        this._rowVersion = _rowVersion;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11, 0)]
      public global::Questions.QorSampledRQLAttempt[] download { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this._download;
      } }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11, 1)]
      public global::Model.UsersAndInstitutions.RowVersion rowVersion { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this._rowVersion;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class TestRecords : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::System.Collections.Immutable.ImmutableArray<global::EduTypes.TestRecord> item;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TestRecords(global::System.Collections.Immutable.ImmutableArray<global::EduTypes.TestRecord> item) : base(12) {
        this.item = item;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12, 0)]
      public global::System.Collections.Immutable.ImmutableArray<global::EduTypes.TestRecord> Item { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this.item;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class CodeString : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly string _code;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CodeString(string _code) : base(13) {
        this._code = _code;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 0)]
      public string code { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this._code;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class CodesForJoiningInstitution : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Model.UsersAndInstitutions.InviteCodeDisplayData[] item;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CodesForJoiningInstitution(global::Model.UsersAndInstitutions.InviteCodeDisplayData[] item) : base(14) {
        this.item = item;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 0)]
      public global::Model.UsersAndInstitutions.InviteCodeDisplayData[] Item { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this.item;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class OwnedAccesses : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Model.Subscriptions.OwnedAccess[] item;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal OwnedAccesses(global::Model.Subscriptions.OwnedAccess[] item) : base(15) {
        this.item = item;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 0)]
      public global::Model.Subscriptions.OwnedAccess[] Item { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this.item;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class PurchasableSubscriptions : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Model.Subscriptions.PurchasableSubscription[] item;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PurchasableSubscriptions(global::Model.Subscriptions.PurchasableSubscription[] item) : base(16) {
        this.item = item;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 16, 0)]
      public global::Model.Subscriptions.PurchasableSubscription[] Item { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this.item;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class Content : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::EduTypes.ContentResult<global::EduTypes.Content> item;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal Content(global::EduTypes.ContentResult<global::EduTypes.Content> item) : base(17) {
        this.item = item;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 17, 0)]
      public global::EduTypes.ContentResult<global::EduTypes.Content> Item { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this.item;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class SyncActivities : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Model.Activity.TimedActivity[] _download;
      
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Model.UsersAndInstitutions.RowVersion _rowVersion;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SyncActivities(global::Model.Activity.TimedActivity[] _download, global::Model.UsersAndInstitutions.RowVersion _rowVersion) : base(18) {
        this._download = _download;
        this._rowVersion = _rowVersion;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 18, 0)]
      public global::Model.Activity.TimedActivity[] download { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this._download;
      } }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 18, 1)]
      public global::Model.UsersAndInstitutions.RowVersion rowVersion { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this._rowVersion;
      } }
    }
    
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public class UserActivityReports : ApiMessage.Response {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Model.UsersAndInstitutions.User item1;
      
      /// <summary>
      /// Backing field named _tars is exposed under the name Reports, so code that reads the
      /// property sees Reports rather than the field name.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::System.Collections.Immutable.ImmutableArray<global::Model.Activity.TimedActivityReport> _tars;
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal UserActivityReports(global::Model.UsersAndInstitutions.User item1, global::System.Collections.Immutable.ImmutableArray<global::Model.Activity.TimedActivityReport> _tars) : base(19) {
        this.item1 = item1;
        this._tars = _tars;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 19, 0)]
      public global::Model.UsersAndInstitutions.User Item1 { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this.item1;
      } }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 19, 1)]
      public global::System.Collections.Immutable.ImmutableArray<global::Model.Activity.TimedActivityReport> Reports { [global::System.Diagnostics.DebuggerNonUserCodeAttribute] get {
          return this._tars;
      } }
    }
  }
}
}
