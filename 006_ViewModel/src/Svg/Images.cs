/*
 * Exposes a fixed set of SVG image strings through static classes that F# sees as modules, whose
 * read-only properties forward to fields of GraphRendering.SvgResources. The first read of any
 * such property runs the SvgResources static constructor. It records the executing assembly,
 * stores a manifest-resource stream reader, and then fills all sixteen string fields by calling
 * Loader.readSvg once per resource key. Later reads return those stored strings without loading
 * anything again. ManifestResourceReader opens a named manifest resource from the assembly that
 * SvgResources recorded.
 */
using System;

namespace Svg {
    /// <summary>
    /// The module mapping makes F# treat Bracket as a module and its properties as values. Required
    /// qualified access means F# code must write Bracket.OpenBracket, not OpenBracket alone.
    /// </summary>
    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class Bracket
    {
        /// <summary>
        /// On first use, reading this or any other image property here triggers SvgResources
        /// initialization, which loads every image rather than just this one.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string OpenBracket { get { return global::GraphRendering.SvgResources.BracketLSvg; } }
        /// <summary>
        /// Returns the string stored from the BracketR key; there is no setter, so callers cannot
        /// replace the image at run time.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string CloseBracket { get { return global::GraphRendering.SvgResources.BracketRSvg; } }
    }
    /// <summary>
    /// Qualified access is required, so callers write WelviLinLogo.WithText rather than WithText
    /// alone.
    /// </summary>
    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class WelviLinLogo
    {
        /// <summary>
        /// Follows the same pattern as the other properties: the value is fixed once SvgResources
        /// has been initialized and never changes after that.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string WithText { get { return global::GraphRendering.SvgResources.WelviLinLogoSvg; } }
    }
    /// <summary>
    /// Radio has two states; callers pick Checked or Unchecked and get the SVG string stored for
    /// that state.
    /// </summary>
    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class Radio
    {
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string Checked { get { return global::GraphRendering.SvgResources.RadioCheckedSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string Unchecked { get { return global::GraphRendering.SvgResources.RadioUncheckedSvg; } }
    }
    /// <summary>
    /// Box offers five states, Crossed, Unchecked, Checked, GiveUp and Corrected, each mapped
    /// one-to-one to its own SvgResources field and resource key.
    /// </summary>
    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class Box
    {
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string Crossed { get { return global::GraphRendering.SvgResources.BoxCrossedSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string Unchecked { get { return global::GraphRendering.SvgResources.BoxUncheckedSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string Checked { get { return global::GraphRendering.SvgResources.BoxCheckedSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string GiveUp { get { return global::GraphRendering.SvgResources.BoxGiveUpSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string Corrected { get { return global::GraphRendering.SvgResources.BoxCorrectedSvg; } }
    }
    /// <summary>
    /// Property names here mix lower case (question, test, doc, exam) with Pascal case (RqlIcon,
    /// GpIcon). Callers refer to them by exact, case-sensitive spelling, so renaming one breaks
    /// those callers.
    /// </summary>
    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class ContentIcon
    {
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string question { get { return global::GraphRendering.SvgResources.QuestionIconSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string RqlIcon { get { return global::GraphRendering.SvgResources.RqlIconSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string GpIcon { get { return global::GraphRendering.SvgResources.GpIconSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string test { get { return global::GraphRendering.SvgResources.TestIconSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string doc { get { return global::GraphRendering.SvgResources.DocIconSvg; } }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static string exam { get { return global::GraphRendering.SvgResources.ExamIconSvg; } }
    }
    [global::Microsoft.FSharp.Core.AutoOpenAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class Loader {
        /// <summary>
        /// Returns the reader stored in SvgResources.StreamResolver, so reading it forces
        /// SvgResources initialization if that has not yet run.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static global::Microsoft.FSharp.Core.FSharpFunc<string, global::System.IO.Stream> resolve { get { return global::GraphRendering.SvgResources.StreamResolver; } }
        /// <summary>
        /// Returns the assembly recorded by SvgResources; ManifestResourceReader reads resources
        /// from it on every call.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static global::System.Reflection.Assembly ResourceAssembly { get { return global::GraphRendering.SvgResources.ExecutingAssembly; } }
        /// <summary>
        /// An F# function object from resource name to Stream, so it can be passed wherever F# code
        /// expects a string-to-Stream function.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ManifestResourceReader : global::Microsoft.FSharp.Core.FSharpFunc<string, global::System.IO.Stream> {
            /// <summary>
            /// Marked as non-user code, so the debugger steps over it when Just My Code is enabled;
            /// the body is empty.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ManifestResourceReader() { }
            /// <summary>
            /// Looks up the name in ResourceAssembly on each call. GetManifestResourceStream
            /// returns null rather than throwing when no resource has that name. If
            /// ResourceAssembly is still null, this call throws instead.
            /// </summary>
            public override global::System.IO.Stream Invoke(string arg00) { return Svg.Loader.ResourceAssembly.GetManifestResourceStream(arg00); }
            /// <summary>
            /// The reader has no fields, so one shared instance serves every caller.
            /// </summary>
            internal static readonly Loader.ManifestResourceReader Instance = new Loader.ManifestResourceReader();
        }
    }
}
namespace GraphRendering {
    /// <summary>
    /// All fields are static readonly, so only the static constructor below can set them. The
    /// runtime runs that constructor once, before the first access to any member.
    /// </summary>
    internal static class SvgResources
    {
        /// <summary>
        /// Hidden from the debugger's variable windows, as are all the other fields in this class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Microsoft.FSharp.Core.FSharpFunc<string, global::System.IO.Stream> StreamResolver;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::System.Reflection.Assembly ExecutingAssembly;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string QuestionIconSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string RqlIconSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string GpIconSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string TestIconSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string DocIconSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string ExamIconSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string BoxCrossedSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string BoxUncheckedSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string BoxCheckedSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string BoxGiveUpSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string BoxCorrectedSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string RadioCheckedSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string RadioUncheckedSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string WelviLinLogoSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string BracketLSvg;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly string BracketRSvg;
        /// <summary>
        /// If any statement here throws, the type stays uninitialized. Every later access to any of
        /// its members, including all the image properties above, then throws
        /// TypeInitializationException.
        /// </summary>
        static SvgResources() {
            // Assigned first because ManifestResourceReader.Invoke reads this field through
            // Loader.ResourceAssembly. Until this line runs the field is null, and any resource
            // lookup through the reader would throw.
            ExecutingAssembly = global::System.Reflection.Assembly.GetExecutingAssembly();
            // Set before the readSvg calls, so Loader.resolve already returns the reader while
            // this constructor is still running.
            StreamResolver = global::Svg.Loader.ManifestResourceReader.Instance;
            // Each readSvg call takes one resource key. The pairing of key and field is the only
            // link between a property above and its image; for example, ContentIcon.question reads
            // QuestionIconSvg, which comes from the key IconQuestion.
            QuestionIconSvg = global::Svg.Loader.readSvg("IconQuestion");
            RqlIconSvg = global::Svg.Loader.readSvg("IconRQL");
            GpIconSvg = global::Svg.Loader.readSvg("IconGP");
            TestIconSvg = global::Svg.Loader.readSvg("IconTest");
            DocIconSvg = global::Svg.Loader.readSvg("IconDoc");
            ExamIconSvg = global::Svg.Loader.readSvg("IconExam");
            BoxCrossedSvg = global::Svg.Loader.readSvg("BoxCrossed");
            BoxUncheckedSvg = global::Svg.Loader.readSvg("BoxUnchecked");
            BoxCheckedSvg = global::Svg.Loader.readSvg("BoxChecked");
            BoxGiveUpSvg = global::Svg.Loader.readSvg("BoxGiveUp");
            BoxCorrectedSvg = global::Svg.Loader.readSvg("BoxCorrected");
            RadioCheckedSvg = global::Svg.Loader.readSvg("RadioChecked");
            RadioUncheckedSvg = global::Svg.Loader.readSvg("RadioUnchecked");
            // The resource key uses the spelling "Welvilin", which differs in case from the field
            // name.
            WelviLinLogoSvg = global::Svg.Loader.readSvg("WelvilinLogoWithText");
            // BracketL backs Bracket.OpenBracket and BracketR backs Bracket.CloseBracket.
            BracketLSvg = global::Svg.Loader.readSvg("BracketL");
            BracketRSvg = global::Svg.Loader.readSvg("BracketR");
        }
    }
}
