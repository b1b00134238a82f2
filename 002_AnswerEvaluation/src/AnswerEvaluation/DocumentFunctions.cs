/*
 * Orders column widths, counts questions still needing completion, lists every section of a nested
 * outline with its index path, and supplies small function objects that pull test items or
 * flattened elements out of document elements and element pairs. The two comparison routines share
 * one rule. An absolute width sorts before a relative one, and widths of the same kind compare by
 * their numbers. Section paths come from a recursive enumerator that visits each parent before its
 * children. The function objects either hold an optional test-item lookup, or a document, and hand
 * it to the document methods when they are invoked. The ones that hold nothing are shared through
 * a single static Instance.
 */
namespace AnswerEvaluation
{
    internal static class DocumentFunctions
    {
        /// <summary>
        /// Compares two widths. The result is negative, zero or positive, and a null obj counts as
        /// smaller, so the result is 1. The unit argument carries no data.
        /// </summary>
        internal static global::System.Int32 CompareColumnWidths(global::Document.ColumnWidth @this, global::Document.ColumnWidth obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            if (obj != null)
            {
                // Each width gets a tag: 1 for Relative and 0 for anything else, so absolute
                // widths sort first. The difference of the two tags gives the order whenever the
                // kinds differ.
                global::System.Int32 tag = @this is global::Document.ColumnWidth.Relative ? 1 : 0;
                global::System.Int32 objTag = obj is global::Document.ColumnWidth.Relative ? 1 : 0;
                if (tag == objTag)
                {
                    // A shared tag of 0 is taken to mean both widths are Absolute. A shared tag of
                    // 1 falls through to the Relative block below.
                    if (@this is global::Document.ColumnWidth.Absolute)
                    {
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        global::System.Double x = ((global::Document.ColumnWidth.Absolute) @this).item;
                        global::System.Double y = ((global::Document.ColumnWidth.Absolute) obj).item;
                        // The three direct tests settle every ordinary pair of numbers, for
                        // example 120.0 against 80.0 gives 1.
                        if (x < y) { return -1; }
                        if (x > y) { return 1; }
                        if (x == y) { return 0; }
                        // This line is reached only when at least one value is NaN, because then
                        // every one of the three tests above is false. The comparer then decides
                        // the result.
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::System.Double>(comp, x, y);
                    }
                    {
                        // Both widths are Relative here, and their fractions compare the same way
                        // as absolute sizes, with the same NaN fallback.
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        global::System.Double x = ((global::Document.ColumnWidth.Relative) @this).item;
                        global::System.Double y = ((global::Document.ColumnWidth.Relative) obj).item;
                        if (x < y) { return -1; }
                        if (x > y) { return 1; }
                        if (x == y) { return 0; }
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::System.Double>(comp, x, y);
                    }
                }
                // The kinds differ. An Absolute width against a Relative one gives 0 - 1 = -1, and
                // the reverse gives 1.
                return tag - objTag;
            }
            // A null other width sorts below this one.
            return 1;
        }

        /// <summary>
        /// Works like CompareColumnWidths, but takes the comparer from the caller so that it
        /// reaches the NaN fallback. The other width comes in twice: obj decides the null check,
        /// and objTemp is read for its kind and number.
        /// </summary>
        internal static global::System.Int32 CompareColumnWidthsWithComparer(global::System.Collections.IComparer comp, global::Document.ColumnWidth @this, global::System.Object obj, global::Document.ColumnWidth objTemp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            if ((global::Document.ColumnWidth) obj != null)
            {
                global::System.Int32 tag = @this is global::Document.ColumnWidth.Relative ? 1 : 0;
                // The tag of the other width comes from objTemp, not obj. Callers must pass the
                // same width in both.
                global::System.Int32 objTag = objTemp is global::Document.ColumnWidth.Relative ? 1 : 0;
                if (tag == objTag)
                {
                    if (@this is global::Document.ColumnWidth.Absolute)
                    {
                        global::System.Double x = ((global::Document.ColumnWidth.Absolute) @this).item;
                        global::System.Double y = ((global::Document.ColumnWidth.Absolute) objTemp).item;
                        if (x < y) { return -1; }
                        if (x > y) { return 1; }
                        if (x == y) { return 0; }
                        // The caller's comparer is used only when a NaN makes all three direct
                        // tests false.
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::System.Double>(comp, x, y);
                    }
                    {
                        global::System.Double x = ((global::Document.ColumnWidth.Relative) @this).item;
                        global::System.Double y = ((global::Document.ColumnWidth.Relative) objTemp).item;
                        if (x < y) { return -1; }
                        if (x > y) { return 1; }
                        if (x == y) { return 0; }
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::System.Double>(comp, x, y);
                    }
                }
                // Mixed kinds order by the tag difference, so Absolute comes before Relative.
                return tag - objTag;
            }
            // A null obj makes this width the greater one.
            return 1;
        }

        /// <summary>
        /// Adds the counts of questions still needing completion for both halves of a pair. For
        /// example, 2 in the first element and 3 in the second give 5.
        /// </summary>
        internal static global::System.Int32 SumQuestionsRequiringCompletion(global::Document.DocumentElement tupledArg0, global::Document.DocumentElement tupledArg1) { return global::Document.DocumentElement.QuestionsRequiringCompletion(tupledArg0) + global::Document.DocumentElement.QuestionsRequiringCompletion(tupledArg1); }

        /// <summary>
        /// Builds the whole list of (path, section) pairs, starting with the given section under
        /// the given path. Each nested call builds its own complete list, which the parent then
        /// reads out in order.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>, global::Document.Section>> FlattenSectionPaths(global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32> tupledArg0, global::Document.Section tupledArg1) { return global::Microsoft.FSharp.Collections.SeqModule.ToList<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>, global::Document.Section>>(new SectionPathEnumerator (tupledArg0, tupledArg1)); }

        /// <summary>
        /// Wraps the captured lookup as a function from one element to its test items, each paired
        /// with a flag, by passing both to DocumentElement.TestItems.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class ElementTestItemsFunction : global::Microsoft.FSharp.Core.FSharpFunc<global::Document.DocumentElement, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>>>
        {
            /// <summary>
            /// The optional lookup from a test-item code to a test item. It is stored once and
            /// passed unchanged on every call.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>> lookup;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal ElementTestItemsFunction(global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>> lookup) { this.lookup = lookup; }

            /// <summary>
            /// Passes the stored lookup through, so the result matches a direct TestItems call on
            /// that element.
            /// </summary>
            public override global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>> Invoke(global::Document.DocumentElement arg10) { return global::Document.DocumentElement.TestItems(@lookup, arg10); }
        }

        /// <summary>
        /// Same as the element version, but for (width, element) column entries.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class ColumnElementTestItemsFunction : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Document.ColumnWidth, global::Document.DocumentElement>, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>>>
        {
            public global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>> lookup;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal ColumnElementTestItemsFunction(global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>> lookup) { this.lookup = lookup; }

            /// <summary>
            /// The column width plays no part. Only the element in Item2 is searched for test
            /// items.
            /// </summary>
            public override global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>> Invoke(global::System.Tuple<global::Document.ColumnWidth, global::Document.DocumentElement> tupledArg) { { global::Document.DocumentElement de; de = tupledArg.Item2; return global::Document.DocumentElement.TestItems(@lookup, de); } }
        }

        /// <summary>
        /// Collects test items from both elements of a pair into one list.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class ElementPairTestItemsFunction : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Document.DocumentElement, global::Document.DocumentElement>, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>>>
        {
            public global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>> lookup;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal ElementPairTestItemsFunction(global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>> lookup) { this.lookup = lookup; }

            /// <summary>
            /// The first element's items come first, then the second's, because the list is built
            /// by appending the second list to the first.
            /// </summary>
            public override global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>> Invoke(global::System.Tuple<global::Document.DocumentElement, global::Document.DocumentElement> tupledArg) { { global::Document.DocumentElement de; de = tupledArg.Item1; global::Document.DocumentElement de_1; de_1 = tupledArg.Item2; return global::Microsoft.FSharp.Core.Operators.op_Append<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>>(global::Document.DocumentElement.TestItems(@lookup, de), global::Document.DocumentElement.TestItems(@lookup, de_1)); } }
        }

        /// <summary>
        /// A stateless function from an element to its Flatten array, so one shared Instance serves
        /// every caller.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class ElementFlattener : global::Microsoft.FSharp.Core.FSharpFunc<global::Document.DocumentElement, global::System.Collections.Immutable.ImmutableArray<global::Document.DocumentElement>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal ElementFlattener() { }

            /// <summary>
            /// Created once when the class is first used. Holding no fields, it can be shared
            /// everywhere.
            /// </summary>
            internal static readonly global::AnswerEvaluation.DocumentFunctions.ElementFlattener Instance = new global::AnswerEvaluation.DocumentFunctions.ElementFlattener();

            /// <summary>
            /// Returns whatever the element's Flatten property yields, without changing it.
            /// </summary>
            public override global::System.Collections.Immutable.ImmutableArray<global::Document.DocumentElement> Invoke(global::Document.DocumentElement de) { return de.Flatten; }
        }

        /// <summary>
        /// Flattens the element of a (width, element) column entry and drops the width.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class ColumnElementFlattener : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Document.ColumnWidth, global::Document.DocumentElement>, global::System.Collections.Immutable.ImmutableArray<global::Document.DocumentElement>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal ColumnElementFlattener() { }

            internal static readonly global::AnswerEvaluation.DocumentFunctions.ColumnElementFlattener Instance = new global::AnswerEvaluation.DocumentFunctions.ColumnElementFlattener();

            /// <summary>
            /// Only Item2 is flattened, so entries with different widths and the same element give
            /// the same array.
            /// </summary>
            public override global::System.Collections.Immutable.ImmutableArray<global::Document.DocumentElement> Invoke(global::System.Tuple<global::Document.ColumnWidth, global::Document.DocumentElement> tupledArg) { return tupledArg.Item2.Flatten; }
        }

        /// <summary>
        /// Picks the first element of a pair, for mapping over element pairs.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class FirstElementSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Document.DocumentElement, global::Document.DocumentElement>, global::Document.DocumentElement>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal FirstElementSelector() { }

            internal static readonly global::AnswerEvaluation.DocumentFunctions.FirstElementSelector Instance = new global::AnswerEvaluation.DocumentFunctions.FirstElementSelector();

            /// <summary>
            /// Returns Item1 as it is.
            /// </summary>
            public override global::Document.DocumentElement Invoke(global::System.Tuple<global::Document.DocumentElement, global::Document.DocumentElement> tupledArg) { return tupledArg.Item1; }
        }

        /// <summary>
        /// Picks the second element of a pair, the counterpart of FirstElementSelector.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class SecondElementSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Document.DocumentElement, global::Document.DocumentElement>, global::Document.DocumentElement>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal SecondElementSelector() { }

            internal static readonly global::AnswerEvaluation.DocumentFunctions.SecondElementSelector Instance = new global::AnswerEvaluation.DocumentFunctions.SecondElementSelector();

            public override global::Document.DocumentElement Invoke(global::System.Tuple<global::Document.DocumentElement, global::Document.DocumentElement> tupledArg) { return tupledArg.Item2; }
        }

        /// <summary>
        /// A separate stateless function from an element to its Flatten array, with the same
        /// behaviour as ElementFlattener.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class ElementFlattenFunction : global::Microsoft.FSharp.Core.FSharpFunc<global::Document.DocumentElement, global::System.Collections.Immutable.ImmutableArray<global::Document.DocumentElement>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal ElementFlattenFunction() { }

            internal static readonly global::AnswerEvaluation.DocumentFunctions.ElementFlattenFunction Instance = new global::AnswerEvaluation.DocumentFunctions.ElementFlattenFunction();

            /// <summary>
            /// Returns the element's Flatten array unchanged.
            /// </summary>
            public override global::System.Collections.Immutable.ImmutableArray<global::Document.DocumentElement> Invoke(global::Document.DocumentElement de) { return de.Flatten; }
        }

        /// <summary>
        /// Lazily yields a section and then every section beneath it, depth first and parent first.
        /// Each result carries the path of child indexes that leads to it.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class SectionPathEnumerator : global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>, global::Document.Section>>
        {
            /// <summary>
            /// The index path of the starting section, extended by one index for each level below.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32> tupledArg0;
            /// <summary>
            /// The section whose subtree is listed.
            /// </summary>
            public global::Document.Section tupledArg1;

            public SectionPathEnumerator(global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32> tupledArg0, global::Document.Section tupledArg1)
            {
                this.tupledArg0 = tupledArg0;
                this.tupledArg1 = tupledArg1;
            }

            /// <summary>
            /// The order is the starting section first, then each subsection's whole subtree in
            /// list order. For example, path [] with subsections A (holding C) and B gives
            /// ([],root), ([0],A), ([0,0],C), ([1],B).
            /// </summary>
            public global::System.Collections.Generic.IEnumerator<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>, global::Document.Section>> GetEnumerator()
            {
                // The starting section comes before anything below it, so a parent always precedes
                // its children.
                yield return new global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>, global::Document.Section>(this.tupledArg0, this.tupledArg1);

                // List indexing counts from 0, so the first subsection adds index 0 to the path.
                foreach (global::System.Tuple<global::System.Int32, global::Document.Section> indexed in global::Microsoft.FSharp.Collections.ListModule.Indexed<global::Document.Section>(this.tupledArg1.subsections))
                {
                    global::Document.Section header = indexed.Item2;
                    global::System.Int32 n = indexed.Item1;
                    // The child's path is a new list made of the parent path plus n. Sibling paths
                    // share no tail that could change, for example [2] leads to [2,0] and [2,1].
                    foreach (global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>, global::Document.Section> sectionId in DocumentFunctions.FlattenSectionPaths(global::Microsoft.FSharp.Core.Operators.op_Append<global::System.Int32>(this.tupledArg0, global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>.Cons(n, global::Microsoft.FSharp.Collections.FSharpList<global::System.Int32>.Empty)), header))
                    {
                        yield return sectionId;
                    }
                }
            }

            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
        }

        /// <summary>
        /// Holds a document and waits for the optional lookup. When invoked with it, it returns
        /// that document's test items with their flags.
        /// </summary>
        [global::System.Serializable ()]
        internal sealed class DocumentTestItemsFunction : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>>, global::System.Collections.Immutable.ImmutableArray<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>>>
        {
            /// <summary>
            /// The document whose test items are read on each call.
            /// </summary>
            public global::Document.Document Source;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute ()]
            internal DocumentTestItemsFunction(global::Document.Document t) { this.Source = t; }

            /// <summary>
            /// Each call hands the lookup to getTestItems on the stored document, so different
            /// lookups can be tried against the same document.
            /// </summary>
            public override global::System.Collections.Immutable.ImmutableArray<global::System.Tuple<global::Questions.TestItem, global::System.Boolean>> Invoke(global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::EduTypes.TestItemByCode, global::Microsoft.FSharp.Core.FSharpValueOption<global::Questions.TestItem>>> lookup) { return this.Source.getTestItems(@lookup); }
        }
    }
}
