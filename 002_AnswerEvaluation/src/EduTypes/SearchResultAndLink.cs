/*
 * Defines two closed sum types. SearchResult has six cases, each wrapping one kind of record:
 * Question, RandomQuestionList, GPanel, Test, Document and Folder. Link wraps either a
 * ContentByCode or a SearchResult. Each case is a nested subclass built through the static New…
 * factories, and SearchResult keeps an integer tag that its switches read before downcasting to
 * the matching subclass. Equality and hashing look at the case first and the wrapped record
 * second, so two values match only when both agree. SearchResult also turns each case into a
 * display title, an optional difficulty, a ContentByCode and a short prefixed string;
 * Link.ToString passes through to the value it wraps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;

namespace EduTypes
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class SearchResult : IEquatable<SearchResult>, IStructuralEquatable
    {
        /// <summary>
        /// The constructor is internal, so other assemblies can only get instances through the
        /// factories. Each nested case passes its own fixed tag, 0 to 5, and every switch in this
        /// class relies on that number matching the subclass.
        /// </summary>
        [DebuggerNonUserCode]
        #pragma warning disable 1591
        internal SearchResult(int _tag) {
          this._tag = _tag;
        }
        #pragma warning restore 1591

        /// <summary>
        /// Each factory's UnionCase index equals the tag its subclass passes to the base
        /// constructor. For example, NewTest builds a Test, which stores tag 3.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static SearchResult NewQuestion(QuestionRecord item){
          return new SearchResult.Question(item);
        }
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SearchResult NewRandomQuestionList(RQLRecord item){
          return new SearchResult.RandomQuestionList(item);
        }
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static SearchResult NewGPanel(GPanelRecord item){
          return new SearchResult.GPanel(item);
        }
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static SearchResult NewTest(TestSearchRecord item){
          return new SearchResult.Test(item);
        }
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static SearchResult NewDocument(DocumentRecord item){
          return new SearchResult.Document(item);
        }
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static SearchResult NewFolder(FolderRecord item){
          return new SearchResult.Folder(item);
        }

        /// <summary>
        /// The case number: 0 Question, 1 RandomQuestionList, 2 GPanel, 3 Test, 4 Document, 5
        /// Folder. It is hidden from the debugger's member view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag {
          [DebuggerNonUserCode]
          get {
            return _tag;
          }
        }
        #pragma warning disable 1591
        /// <summary>
        /// Set once in the constructor and never changed afterwards, so a value's case is fixed for
        /// its lifetime.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        #pragma warning restore 1591


        /// <summary>
        /// Seeds num with the tag, then mixes in the wrapped record's hash as constant + itemHash +
        /// ((num &lt;&lt; 6) + (num &gt;&gt;&gt; 2)). Two cases whose records hash alike still
        /// usually differ.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp){
          if (this==null){
            return 0;
          }else {
            SearchResult _unionEqualityThis = this;
            int num = 0;
            // Tags 0 to 4 each have a branch. Tag 5 falls to the default branch.
            switch(this.Tag){
              case 0:{
                SearchResult.Question _unpack959000;
                _unpack959000 = (SearchResult.Question)_unionEqualityThis;
                num = 0;
                // With seed 0 both shift terms are 0, so a Question hashes to -1640531527 plus its
                // record's hash. For seed 1 the extra term is 64 + 0 = 64, for 2 it is 128, for 3
                // it is 192, for 4 it is 256 + 1 = 257, and for 5 it is 320 + 1 = 321.
                num = -1640531527+(_unpack959000.item.GetHashCode(comp)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }
              case 1:{
                SearchResult.RandomQuestionList _unpack959001;
                _unpack959001 = (SearchResult.RandomQuestionList)_unionEqualityThis;
                num = 1;
                // The RandomQuestionList record is hashed through FSharp.Core's generic hashing
                // with the same comparer, instead of through a comparer-taking method on the
                // record itself.
                num = -1640531527+(LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<RQLRecord>(comp, _unpack959001.item)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }
              case 2:{
                SearchResult.GPanel _unpack959002;
                _unpack959002 = (SearchResult.GPanel)_unionEqualityThis;
                num = 2;
                num = -1640531527+(_unpack959002.item.GetHashCode(comp)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }
              case 3:{
                SearchResult.Test _unpack959003;
                _unpack959003 = (SearchResult.Test)_unionEqualityThis;
                num = 3;
                num = -1640531527+(_unpack959003.item.GetHashCode(comp)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }
              case 4:{
                SearchResult.Document _unpack959004;
                _unpack959004 = (SearchResult.Document)_unionEqualityThis;
                num = 4;
                num = -1640531527+(_unpack959004.item.GetHashCode(comp)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }
              // Reached for tag 5. The cast assumes the value is a Folder, which holds because
              // only Folder passes tag 5.
              default:{
                SearchResult.Folder _unpack959005;
                _unpack959005 = (SearchResult.Folder)_unionEqualityThis;
                num = 5;
                num = -1640531527+(_unpack959005.item.GetHashCode(comp)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }
            }
          }
        }
        /// <summary>
        /// Plain hashing goes through the comparer overload with FSharp.Core's generic equality
        /// comparer, so both entry points use one formula.
        /// </summary>
        public sealed override int GetHashCode(){
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns false when obj is not a SearchResult or carries a different tag. The tag test
        /// runs before the ternary chain, so the casts of _unionEqualityThat always match the case
        /// of this. Records are then compared with the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp){
          if (this==null){
            return obj==null;
          }else {
            SearchResult _unionEqualityThis = this;
            return obj is SearchResult _unionEqualityThat
          && _unionEqualityThis._tag==_unionEqualityThat._tag &&       
          ((_unionEqualityThis is SearchResult.Question)?
              ((SearchResult.Question)_unionEqualityThis).item.Equals(((SearchResult.Question)_unionEqualityThat).item, comp)
          :(_unionEqualityThis is SearchResult.RandomQuestionList)?
              (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<RQLRecord>(comp, ((SearchResult.RandomQuestionList)_unionEqualityThis).item, ((SearchResult.RandomQuestionList)_unionEqualityThat).item))
          :(_unionEqualityThis is SearchResult.GPanel)?
              ((SearchResult.GPanel)_unionEqualityThis).item.Equals(((SearchResult.GPanel)_unionEqualityThat).item, comp)
          :(_unionEqualityThis is SearchResult.Test)?
              ((SearchResult.Test)_unionEqualityThis).item.Equals(((SearchResult.Test)_unionEqualityThat).item, comp)
          :(_unionEqualityThis is SearchResult.Document)?
              ((SearchResult.Document)_unionEqualityThis).item.Equals(((SearchResult.Document)_unionEqualityThat).item, comp)
          :       ((SearchResult.Folder)_unionEqualityThis).item.Equals(((SearchResult.Folder)_unionEqualityThat).item, comp));
          }
        }
        /// <summary>
        /// Display text for any case. Question and RandomQuestionList use TitleOrTags with a fixed
        /// fallback, GPanel, Test and Document read their title field, and Folder reads its name.
        /// </summary>
        public string Title {
          get {
            SearchResult _this = this;
            switch(_this.Tag){
              case 0:{
                SearchResult.Question _unpack959008;
                _unpack959008 = (SearchResult.Question)_this;
                string s = _unpack959008.item.TitleOrTags;
                // Only an exact empty string triggers the fallback: an empty TitleOrTags gives
                // "Question". A null TitleOrTags is not equal to "" and is returned as null.
                if(String.Equals(s,""))
                  return "Question";
                else 
                  return s;
              }
              case 1:{
                SearchResult.RandomQuestionList _unpack959009;
                _unpack959009 = (SearchResult.RandomQuestionList)_this;
                string s = _unpack959009.item.TitleOrTags;
                // Same rule as the Question branch, with "Random Question" as the fallback.
                if(String.Equals(s,""))
                  return "Random Question";
                else
                  return s;
              }
              case 2:{
                SearchResult.GPanel _unpack959010;
                _unpack959010 = (SearchResult.GPanel)_this;
                // GPanel, Test and Document titles are returned as stored, with no fallback for
                // empty text.
                return _unpack959010.item.title;
              }
              case 3:{
                SearchResult.Test _unpack959011;
                _unpack959011 = (SearchResult.Test)_this;
                return _unpack959011.item.title;
              }
              case 4:{
                SearchResult.Document _unpack959012;
                _unpack959012 = (SearchResult.Document)_this;
                return _unpack959012.item.title;
              }
              default:{
                SearchResult.Folder _unpack959013;
                _unpack959013 = (SearchResult.Folder)_this;
                // Folders use their name field where the other cases use a title.
                return _unpack959013.item.name;
              }
            }
          }
        }

        /// <summary>
        /// Returns Some for the three cases that carry a difficulty: Question and
        /// RandomQuestionList from Difficulty, and Test from dispDiff.
        /// </summary>
        public FSharpOption<DifficultyModule.DisplayDifficulty> DisplayDifficulty(){
          SearchResult _this = this;
          switch(_this.Tag){
            case 0:{
              SearchResult.Question _unpack959014;
              _unpack959014 = (SearchResult.Question)_this;
              return FSharpOption<DifficultyModule.DisplayDifficulty>.Some(_unpack959014.item.Difficulty);
            }
            case 1:{
              SearchResult.RandomQuestionList _unpack959015;
              _unpack959015 = (SearchResult.RandomQuestionList)_this;
              return FSharpOption<DifficultyModule.DisplayDifficulty>.Some(_unpack959015.item.Difficulty);
            }
            case 3:{
              SearchResult.Test _unpack959016;
              _unpack959016 = (SearchResult.Test)_this;
              return FSharpOption<DifficultyModule.DisplayDifficulty>.Some(_unpack959016.item.dispDiff);
            }
            // GPanel, Document and Folder return null, which is how FSharpOption represents None,
            // so callers must test for it before reading Value.
            default:{
              return null;
            }
          }
        }
        /// <summary>
        /// Maps each case to the matching ContentByCode case. Tags are matched by value, so the
        /// order of case 3 before case 2 here makes no difference.
        /// </summary>
        public ContentByCode ToContentByCode(){
          SearchResult _this = this;
          switch(_this.Tag){
            case 0:{
              SearchResult.Question _unpack959017;
              _unpack959017 = (SearchResult.Question)_this;
              return ContentByCode.NewQ(_unpack959017.item.code);
            }
            case 1:{
              SearchResult.RandomQuestionList _unpack959018;
              _unpack959018 = (SearchResult.RandomQuestionList)_this;
              return ContentByCode.NewRQL(_unpack959018.item.code);
            }
            case 3:{
              SearchResult.Test _unpack959019;
              _unpack959019 = (SearchResult.Test)_this;
              // Tests are keyed by testGuid, not by a code field.
              return ContentByCode.NewT(_unpack959019.item.testGuid);
            }
            case 2:{
              SearchResult.GPanel _unpack959020;
              _unpack959020 = (SearchResult.GPanel)_this;
              return ContentByCode.NewG(_unpack959020.item.code);
            }
            case 4:{
              SearchResult.Document _unpack959021;
              _unpack959021 = (SearchResult.Document)_this;
              return ContentByCode.NewD(_unpack959021.item.code);
            }
            default:{
              SearchResult.Folder _unpack959022;
              _unpack959022 = (SearchResult.Folder)_this;
              // Folders are keyed by guid, as Tests are, while the other cases pass their code.
              return ContentByCode.NewF(_unpack959022.item.guid);
            }
          }
        }
        /// <summary>
        /// Builds a case letter plus the record's key. A Question with code 42 gives "Q42", a
        /// RandomQuestionList with code 7 gives "RQL7", and Test and Folder append their guid text
        /// after "T" or "F".
        /// </summary>
        public override string ToString(){
          SearchResult _this = this;
          switch(_this.Tag){
            case 0:{
              SearchResult.Question _unpack959023;
              _unpack959023 = (SearchResult.Question)_this;
              return "Q"+(_unpack959023.item.code).ToString();
            }
            case 1:{
              SearchResult.RandomQuestionList _unpack959024;
              _unpack959024 = (SearchResult.RandomQuestionList)_this;
              return "RQL"+(_unpack959024.item.code).ToString();
            }
            case 2:{
              SearchResult.GPanel _unpack959025;
              _unpack959025 = (SearchResult.GPanel)_this;
              return "G"+(_unpack959025.item.code).ToString();
            }
            case 3:{
              SearchResult.Test _unpack959026;
              _unpack959026 = (SearchResult.Test)_this;
              return "T"+(_unpack959026.item.testGuid).ToString();
            }
            case 4:{
              SearchResult.Document _unpack959027;
              _unpack959027 = (SearchResult.Document)_this;
              return "D"+(_unpack959027.item.code).ToString();
            }
            default:{
              SearchResult.Folder _unpack959028;
              _unpack959028 = (SearchResult.Folder)_this;
              return "F"+(_unpack959028.item.guid).ToString();
            }
          }
        }
        /// <summary>
        /// Typed equality without a comparer. A null obj gives false, and a differing tag gives
        /// false before any cast is tried.
        /// </summary>
        public bool Equals(SearchResult obj){
          if (this==null){
            return obj==null;
          }else {
            SearchResult _unionEqualityThis = this;
            // Each branch tests only the runtime type of this. The tag equality above guarantees
            // obj is the same subclass, so the casts of obj cannot fail.
            return (obj != null) && _unionEqualityThis._tag==obj._tag &&       
          ((_unionEqualityThis is SearchResult.Question)?
              (((SearchResult.Question)_unionEqualityThis).item.Equals(((SearchResult.Question)obj).item))
          :(_unionEqualityThis is SearchResult.RandomQuestionList)?
              (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<RQLRecord>(((SearchResult.RandomQuestionList)_unionEqualityThis).item, ((SearchResult.RandomQuestionList)obj).item))
          :(_unionEqualityThis is SearchResult.GPanel)?
              (((SearchResult.GPanel)_unionEqualityThis).item.Equals(((SearchResult.GPanel)obj).item))
          :(_unionEqualityThis is SearchResult.Test)?
              (((SearchResult.Test)_unionEqualityThis).item.Equals(((SearchResult.Test)obj).item))
          :(_unionEqualityThis is SearchResult.Document)?
              (((SearchResult.Document)_unionEqualityThis).item.Equals(((SearchResult.Document)obj).item))
          :       (((SearchResult.Folder)_unionEqualityThis).item.Equals(((SearchResult.Folder)obj).item)));
          }
        }
        /// <summary>
        /// A non-SearchResult argument becomes null through "as", so the typed overload returns
        /// false for it.
        /// </summary>
        public sealed override bool Equals(object obj){
          return this.Equals(obj as SearchResult);
        }
        
        /// <summary>
        /// Case 0: wraps a QuestionRecord and stores tag 0.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Question: SearchResult{
          [DebuggerNonUserCode]
          internal Question(QuestionRecord item) : base(0) {
            this.item = item;
          }
          /// <summary>
          /// Read-only public view of the wrapped record. The CompilationMapping marks it as field
          /// 0 of case 0.
          /// </summary>
          [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
          [DebuggerNonUserCode]
          public QuestionRecord Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          /// <summary>
          /// The field is read directly by the base class's switches, which is why it is internal
          /// rather than private.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly QuestionRecord item;
          #pragma warning restore 1591
        }
        /// <summary>
        /// Case 1: wraps an RQLRecord and stores tag 1.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class RandomQuestionList: SearchResult{
          [DebuggerNonUserCode]
          internal RandomQuestionList(RQLRecord item) : base(1) {
            this.item = item;
          }
          [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
          [DebuggerNonUserCode]
          public RQLRecord Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly RQLRecord item;
          #pragma warning restore 1591
        }
        /// <summary>
        /// Case 2: wraps a GPanelRecord and stores tag 2.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class GPanel: SearchResult{
          [DebuggerNonUserCode]
          internal GPanel(GPanelRecord item) : base(2) {
            this.item = item;
          }
          [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
          [DebuggerNonUserCode]
          public GPanelRecord Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly GPanelRecord item;
          #pragma warning restore 1591
        }
        /// <summary>
        /// Case 3: wraps a TestSearchRecord and stores tag 3. Its testGuid is the key used by
        /// ToContentByCode and ToString.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Test: SearchResult{
          [DebuggerNonUserCode]
          internal Test(TestSearchRecord item) : base(3) {
            this.item = item;
          }
          [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
          [DebuggerNonUserCode]
          public TestSearchRecord Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly TestSearchRecord item;
          #pragma warning restore 1591
        }
        /// <summary>
        /// Case 4: wraps a DocumentRecord and stores tag 4.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Document: SearchResult{
          [DebuggerNonUserCode]
          internal Document(DocumentRecord item) : base(4) {
            this.item = item;
          }
          [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
          [DebuggerNonUserCode]
          public DocumentRecord Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly DocumentRecord item;
          #pragma warning restore 1591
        }
        /// <summary>
        /// Case 5: wraps a FolderRecord and stores tag 5. It is also the case the default branches
        /// of the switches assume.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Folder: SearchResult{
          [DebuggerNonUserCode]
          internal Folder(FolderRecord item) : base(5) {
            this.item = item;
          }
          [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
          [DebuggerNonUserCode]
          public FolderRecord Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly FolderRecord item;
          #pragma warning restore 1591
        }
    }
    /// <summary>
    /// Sum type that refers to content either directly by a ContentByCode or through a full
    /// SearchResult. Unlike SearchResult it keeps no tag field, so its case is read from the
    /// runtime type.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Link : IEquatable<Link>, IStructuralEquatable
    {
        /// <summary>
        /// Parameterless and internal. The nested cases call it implicitly and tell themselves
        /// apart only by their subclass.
        /// </summary>
        [DebuggerNonUserCode]
        internal Link() { }

        /// <summary>
        /// The factories are hidden from editor completion but remain the public way to build a
        /// Link.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Link NewContentByCode(EduTypes.ContentByCode item){
          return new Link.ContentByCode(item);
        }
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Link NewSearchResult(EduTypes.SearchResult item){
          return new Link.SearchResult(item);
        }


        /// <summary>
        /// Same mixing formula as SearchResult. The seed is 0 for ContentByCode, giving -1640531527
        /// plus the item hash, and 1 for SearchResult, which adds 64 more.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp){
            if (this==null){
              return 0;
            }else {
              Link _unionEqualityThis = this;
              int num = 0;
              // Any Link that is not a ContentByCode is treated as the SearchResult case.
              if(this is Link.ContentByCode){
                Link.ContentByCode _unpack959029;
                _unpack959029 = (Link.ContentByCode)_unionEqualityThis;
                num = 0;
                num = -1640531527+(_unpack959029.item.GetHashCode(comp)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }else {
                Link.SearchResult _unpack959030;
                _unpack959030 = (Link.SearchResult)_unionEqualityThis;
                num = 1;
                num = -1640531527+(_unpack959030.item.GetHashCode(comp)+(((num<<6)+((int)(((uint)num)>> 2)))));
                return num;
              }
            }
        }
        public sealed override int GetHashCode(){
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Checks that both values are or are not the SearchResult case, by comparing 1 or 0 flags.
        /// Only then does it cast both sides to the same subclass and compare the wrapped items
        /// with the comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp){
          if (this==null){
            return obj==null;
          }else {
            Link _unionEqualityThis = this;
            return obj is Link _unionEqualityThat
          && ((((_unionEqualityThis is Link.SearchResult)?1:0))==(((_unionEqualityThat is Link.SearchResult)?1:0))) &&       
          ((_unionEqualityThis is Link.ContentByCode)?
              ((Link.ContentByCode)_unionEqualityThis).item.Equals(((Link.ContentByCode)_unionEqualityThat).item, comp)
          :       ((Link.SearchResult)_unionEqualityThis).item.Equals(((Link.SearchResult)_unionEqualityThat).item, comp));
          }
        }
        /// <summary>
        /// Passes through to the wrapped value. A Link around a Question with code 42 prints "Q42",
        /// the same as the SearchResult itself.
        /// </summary>
        public override string ToString(){
          Link _this = this;
          if(_this is Link.SearchResult){
            Link.SearchResult _unpack959031;
            _unpack959031 = (Link.SearchResult)_this;
            return (_unpack959031.item).ToString();
          }else {
            Link.ContentByCode _unpack959032;
            _unpack959032 = (Link.ContentByCode)_this;
            return (_unpack959032.item).ToString();
          }
        }
        /// <summary>
        /// Typed equality. A null obj or a different case gives false. Otherwise the wrapped items'
        /// own Equals decides, which for a SearchResult item means its tag and record.
        /// </summary>
        public bool Equals(Link obj){
          if (this==null){
            return obj==null;
          }else {
            Link _unionEqualityThis = this;
            return (obj != null) && ((((_unionEqualityThis is Link.SearchResult)?1:0))==(((obj is Link.SearchResult)?1:0))) &&       
          ((_unionEqualityThis is Link.ContentByCode)?
              (((Link.ContentByCode)_unionEqualityThis).item.Equals(((Link.ContentByCode)obj).item))
          :       (((Link.SearchResult)_unionEqualityThis).item.Equals(((Link.SearchResult)obj).item)));
          }
        }
        /// <summary>
        /// Arguments that are not a Link become null and compare unequal.
        /// </summary>
        public sealed override bool Equals(object obj){
          return this.Equals(obj as Link);
        }

        /// <summary>
        /// Inside Link, the names ContentByCode and SearchResult refer to these nested cases, so
        /// the wrapped outer types are written with the EduTypes namespace.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ContentByCode: Link{
          [DebuggerNonUserCode]
          internal ContentByCode(EduTypes.ContentByCode item) {
            // Stores the item as given, with no null check.
            this.item = item;
          }
          [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
          [DebuggerNonUserCode]
          public EduTypes.ContentByCode Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          /// <summary>
          /// Internal so that Link's equality, hashing and ToString can read it directly.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly EduTypes.ContentByCode item;
          #pragma warning restore 1591
        }
        /// <summary>
        /// Case 1: holds an EduTypes.SearchResult. Its equality and hashing pass through to that
        /// value's tag and record.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SearchResult: Link{
          [DebuggerNonUserCode]
          internal SearchResult(EduTypes.SearchResult item) {
            this.item = item;
          }
          [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
          [DebuggerNonUserCode]
          public EduTypes.SearchResult Item {
            [DebuggerNonUserCode]
            get{
            return this.item;
            }
          }
          #pragma warning disable 1591
          /// <summary>
          /// Internal so that Link's own members can read it directly. Callers outside the assembly
          /// use Item.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly EduTypes.SearchResult item;
          #pragma warning restore 1591
        }
    }

}
