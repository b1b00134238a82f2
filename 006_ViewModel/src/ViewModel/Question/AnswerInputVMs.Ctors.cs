using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Questions;
using TeX;

namespace ViewModel.Question
{
    using QP = Questions.Question2;

    public partial class OrderVM
    {
        /// <summary>
        /// The items of an ordering part, shown in the order of the previous answer (its items
        /// first) with the rest after them in random order.
        /// </summary>
        public OrderVM(FSharpOption<QPAns> prevAns, Tuple<string, FSharpOption<QP>>[] avi)
        {
            this.prevAns = prevAns;
            this.avi = avi;
            n = avi.Length;
            var answered = prevAns != null && prevAns.Value is QPAns.Order o
                ? o.Item.Select(t => t.Item1).Where(i => i >= 0 && i < n).Distinct().ToArray()
                : new int[0];
            order = extendPermutationRandomly(answered, n);
        }
    }

    public partial class MCfVM
    {
        /// <summary>
        /// A multiple choice with formula options: p maps each shown position to its option in l
        /// (a random order when the part asks for one), and the previous choice is kept.
        /// </summary>
        public MCfVM(ParsingContext settings, FSharpList<Tuple<string, bool>> l, bool randomize, FSharpOption<Tuple<int, FSharpOption<Formulas.Formula>>> prevMCfAns)
        {
            this.settings = settings;
            this.l = l;
            p = randomize ? FSUtils.Misc.randomPermutation(l.Length) : Enumerable.Range(0, l.Length).ToArray();
            scrambledL = ListModule.OfSeq(p.Select(i => l[i]));
            this.prevMCfAns = prevMCfAns;
        }
    }
}
