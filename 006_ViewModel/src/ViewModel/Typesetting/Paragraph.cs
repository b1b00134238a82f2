/*
 * Holds a paragraph as an immutable sequence of flow elements built from TeX text. FromTex and
 * FromHyperTex run text through processTex, which hands it to SpanFunctions.processSpan and
 * appends each reported element to a shared builder. FromHyperTex also interleaves footnote
 * elements in document order. Combine concatenates paragraphs, and Equals compares elements
 * pairwise.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Drawing;

namespace ViewModel.Typesetting {
    [Serializable]
    public partial class Paragraph {
        internal ImmutableArray<FlowElement> elements;

        public bool HasFootnotes => elements.Any(e => e.IsFootnote);

        /// <summary>
        /// A missing style defaults to Style.Normal and a missing color to black. The error
        /// callback does nothing with what it receives, so reported violations are dropped.
        /// </summary>
        public static Paragraph FromTex(string tex, [OptionalArgument] FSharpOption<Style> style, [OptionalArgument] FSharpOption<Color> color) {
            var builder = ImmutableArray.CreateBuilder<FlowElement>();
            var violation = FSharpFunc<string, Unit>.FromConverter(_ => null);

            var actualStyle = Operators.DefaultArg(style, Style.Normal);
            var actualColor = Operators.DefaultArg(color, Color.Black);
            processTex(tex, actualStyle, actualColor, builder, violation);

            return new Paragraph(builder.ToImmutableArray());
        }

        public static Paragraph FromHyperTex(EduTypes.HyperTex hyperTex, [OptionalArgument] FSharpOption<Style> style, [OptionalArgument] FSharpOption<Color> color) {
            var builder = ImmutableArray.CreateBuilder<FlowElement>();
            var actualStyle = Operators.DefaultArg(style, Style.Normal);
            var actualColor = Operators.DefaultArg(color, Color.Black);
            var violation = FSharpFunc<string, Unit>.FromConverter(_ => null);

            // Any element that is not a Footnote is cast to Tex, so another element kind would
            // throw. All Tex runs share one builder, so a word ending one run and a word starting
            // the next are separated by a Space.
            foreach (var elem in hyperTex.Elements) {
                if (elem is EduTypes.HyperTexElement.Footnote footnote) {
                    builder.Add(FlowElement.NewFootnote(footnote.tex));
                }
                else {
                    var tex = ((EduTypes.HyperTexElement.Tex)elem).tex;
                    processTex(tex, actualStyle, actualColor, builder, violation);
                }
            }

            return new Paragraph(builder.ToImmutable());
        }

        /// <summary>
        /// Keeps list order: the first paragraph's elements, then the second's, and so on. An empty
        /// list gives an empty paragraph.
        /// </summary>
        public static Paragraph Combine(FSharpList<Paragraph> ps) => new Paragraph(ImmutableArray.CreateRange(from p in ps from fe in p.elements select fe));

        /// <summary>
        /// The length check comes first because Zip stops at the shorter array, which would
        /// otherwise let a prefix count as equal.
        /// </summary>
        public bool Equals(Paragraph other) => elements.Length == other.elements.Length && elements.Zip(other.elements, (a, b) => a.Equals(b, LanguagePrimitives.GenericEqualityComparer)).All(b => b);

        internal static void processTex(string tex, Style style, Color color, ImmutableArray<FlowElement>.Builder builder, FSharpFunc<string, Unit> reportError) {
            var spaceSeen = new FSharpRef<bool>(false);
            SpanFunctions.processSpan(tex.AsSpan(), style, color, FSharpFunc<FlowElement, Unit>.FromConverter(Update), reportError);

            Unit Update(FlowElement fe) {
                // Inserts a Space between a word already last in the builder and an incoming word.
                // Example: if the builder ends with Word a and fe is Word b, the result is a,
                // Space, b. If fe is math, nothing is inserted.
                if (!spaceSeen.Value && builder.Count > 0 && builder[builder.Count - 1] is FlowElement.Word && fe is FlowElement.Word) {
                    builder.Add(FlowElement.Space);
                }
                spaceSeen.Value = false;
                builder.Add(fe);
                return null;
            }
        }
    }
}
