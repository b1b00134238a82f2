/*
 * Adapts Content values to search results as an F# function value, and gives Content case-aware
 * hashing and equality. ContentToSearchResult wraps Content.ToSearchResult in an FSharpFunc, with
 * one shared Instance. ComputeHashCode and ContentEquals both switch on the case tag, cast to the
 * matching case type and pass that case's Item to F# generic hashing or equality with the caller's
 * comparer. Equal values share a tag and equal Items under that comparer, so they get equal hashes
 * whenever the comparer's hash agrees with its equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace AnswerEvaluation
{
	internal static class ContentOperations
	{
		[Serializable]
		internal sealed class ContentToSearchResult : FSharpFunc<EduTypes.Content, EduTypes.SearchResult>
		{
			/// <summary>
			/// The wrapper holds no state, so this single instance can be reused instead of
			/// constructing new ones.
			/// </summary>
			internal static readonly ContentToSearchResult Instance = new ContentToSearchResult();

			[DebuggerNonUserCode]
			internal ContentToSearchResult()
			{
			}

			public override EduTypes.SearchResult Invoke(EduTypes.Content c)
			{
				// The conversion itself lives on Content; this class only adapts it to the
				// FSharpFunc shape.
				return c.ToSearchResult();
			}
		}

		/// <summary>
		/// The case tag n seeds the hash, which is then mixed with the Item's hash as -1640531527 +
		/// (itemHash + (n &lt;&lt; 6) + (n &gt;&gt; 2)). Int arithmetic wraps on overflow.
		/// </summary>
		internal static int ComputeHashCode(IEqualityComparer comp, EduTypes.Content content, Unit unitVar)
		{
			int num = 0;
			switch (content.Tag)
			{
			// Every tag outside 1 to 5 is treated as T; a new case added to Content would
			// fail this cast.
			default:
			{
				EduTypes.Content.T t = (EduTypes.Content.T)content;
				num = 0;
				// With seed 0 both shifts give 0, so a T hash is just the constant plus the Item
				// hash.
				num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, t.Item) + ((num << 6) + (num >> 2)));
				return num;
			}
			case 1:
			{
				EduTypes.Content.D d = (EduTypes.Content.D)content;
				num = 1;
				// Seed 1 adds (1 << 6) + (1 >> 2) = 64 + 0 = 64 before the constant.
				num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, d.Item) + ((num << 6) + (num >> 2)));
				return num;
			}
			case 2:
			{
				EduTypes.Content.G g = (EduTypes.Content.G)content;
				num = 2;
				num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, g.Item) + ((num << 6) + (num >> 2)));
				return num;
			}
			case 3:
			{
				EduTypes.Content.Q q = (EduTypes.Content.Q)content;
				num = 3;
				num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, q.Item) + ((num << 6) + (num >> 2)));
				return num;
			}
			case 4:
			{
				EduTypes.Content.RQL rQL = (EduTypes.Content.RQL)content;
				num = 4;
				num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rQL.Item) + ((num << 6) + (num >> 2)));
				return num;
			}
			case 5:
			{
				EduTypes.Content.F f = (EduTypes.Content.F)content;
				num = 5;
				// Seed 5 adds (5 << 6) + (5 >> 2) = 320 + 1 = 321, so cases with equal Item hashes
				// still get different results.
				num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f.Item) + ((num << 6) + (num >> 2)));
				return num;
			}
			}
		}

		internal static bool ContentEquals(EduTypes.Content left, EduTypes.Content right, IEqualityComparer comp, Unit unitVar)
		{
			// Comparing raw tags first means values of different cases are unequal without their
			// Items being inspected. It also ensures the casts of right below always match its
			// real case.
			int tag = left._tag;
			int tag2 = right._tag;
			if (tag == tag2)
			{
				switch (left.Tag)
				{
				default:
				{
					EduTypes.Content.T t = (EduTypes.Content.T)left;
					EduTypes.Content.T t2 = (EduTypes.Content.T)right;
					// Passing comp on to the Item comparison carries custom equality into nested
					// values.
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, t.Item, t2.Item);
				}
				case 1:
				{
					EduTypes.Content.D d = (EduTypes.Content.D)left;
					EduTypes.Content.D d2 = (EduTypes.Content.D)right;
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, d.Item, d2.Item);
				}
				case 2:
				{
					EduTypes.Content.G g = (EduTypes.Content.G)left;
					EduTypes.Content.G g2 = (EduTypes.Content.G)right;
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, g.Item, g2.Item);
				}
				case 3:
				{
					EduTypes.Content.Q q = (EduTypes.Content.Q)left;
					EduTypes.Content.Q q2 = (EduTypes.Content.Q)right;
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, q.Item, q2.Item);
				}
				case 4:
				{
					EduTypes.Content.RQL rQL = (EduTypes.Content.RQL)left;
					EduTypes.Content.RQL rQL2 = (EduTypes.Content.RQL)right;
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rQL.Item, rQL2.Item);
				}
				case 5:
				{
					EduTypes.Content.F f = (EduTypes.Content.F)left;
					EduTypes.Content.F f2 = (EduTypes.Content.F)right;
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, f.Item, f2.Item);
				}
				}
			}
			// Reached only when the two tags differ.
			return false;
		}
	}
}
