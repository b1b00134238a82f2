using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;

namespace Mathematics {

[CompilationMapping (SourceConstructFlags.Module)]
public static class GraphTheory
{
    /// <summary>
    /// Tries to give row u a column, moving earlier rows to other columns if needed, and returns
    /// true on success. seen stops a column being tried twice in one search, which bounds the
    /// recursion.
    /// </summary>
    [CompilationArgumentCounts (new int [] { 1, 1, 1, 1, 1 })]
    internal static bool searchBipartiteMatch
    (
        int V,
        bool[,] bgraph,
        int u,
        bool[] seen,
        FSharpValueOption<int>[] matchRes
    )
    {
        var ans = false;
        for (var v = 0; v < V && ! ans; ++ v)
            if (bgraph [u, v] && ! seen [v])
            {
                seen [v] = true;

                var mr = matchRes [v];
                if (mr.IsSome)
                {
                    var x = mr.Value;
                    // Column v already belongs to row x, so v passes to u only if x can be moved
                    // elsewhere.
                    if (searchBipartiteMatch (V, bgraph, x, seen, matchRes))
                    {
                        matchRes [v] = FSharpValueOption<int>.NewValueSome (u);
                        ans = true;
                    }
                }
                else
                {
                    matchRes [v] = FSharpValueOption<int>.NewValueSome (u);
                    ans = true;
                }
            }

        return ans;
    }


    /// <summary>
    /// The result is indexed by column and holds the matched row or ValueNone. Example: row 0 links
    /// columns 0 and 1, and row 1 links only column 0. The result is [Some 1, Some 0].
    /// </summary>
    public static ImmutableArray<FSharpValueOption<int>>
        maxBipartiteMatchingMap (bool[,] bgraph)
    {
        var m = bgraph.GetLength (0);
        var n = bgraph.GetLength (1);

        // V is the # of nodes in the second set:
        var V = n;

        // matchRes [i]
        //      corresponds to the match for node 'i' in the second set
        //      its value is the corresponding node in the first set
        //           matched with node 'i' in the second set
        var matchRes = Microsoft.FSharp.Collections.
            ArrayModule.Create (n, FSharpValueOption<int>.ValueNone);

        // seen is rebuilt for every row. Reusing it would block columns an earlier row merely
        // visited.
        for (var u = 0; u < m; ++ u)
        {
            // 'seen [v]' is true if job 'v' is seen for agent 'u'
            var seen = Microsoft.FSharp.Collections.
                ArrayModule.Create (V, false);

            searchBipartiteMatch (V, bgraph, u, seen, matchRes);
        }

        return matchRes.ToImmutableArray ();
    }


    public static int maxBipartiteMatching (bool[,] bgraph)
    {
        var a = maxBipartiteMatchingMap (bgraph);
        return FSUtils.Seq.countWhere<FSharpValueOption<int>>
            (MatchedPredicate.Instance, a);
    }


    [Serializable]
    internal sealed class MatchedPredicate : FSharpFunc<FSharpValueOption<int>, bool>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal MatchedPredicate () { }

        public override bool Invoke (FSharpValueOption<int> voption)
        {
            return voption.IsSome;
        }

        internal static readonly MatchedPredicate Instance = new MatchedPredicate ();
    }
}

} // end namespace
