using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using FSUtils;
using Questions;
using ViewModel.RandomQuestion;

namespace GraphRendering {
	internal static partial class RandomQuestionSampler {
		/// <summary>
		/// For part i of a sampled question: its stored attempts in the window. The caller passes
		/// the date range's second instant (its end) before its first (its start).
		/// </summary>
		[Serializable]
		internal sealed class AttemptsFetcher : OptimizedClosures.FSharpFunc<int, Question2, ImmutableArray<QorSampledRQLAttempt>> {
			public QorSampledRQL q;
			public Instant rangeEnd;
			public Instant rangeStart;
			internal AttemptsFetcher(QorSampledRQL q, Instant rangeEnd, Instant rangeStart) { this.q = q; this.rangeEnd = rangeEnd; this.rangeStart = rangeStart; }
			public override ImmutableArray<QorSampledRQLAttempt> Invoke(int partNo, Question2 qp) =>
				ViewModel.Question.QPInteractionVM.StoredAttempts(q.QorSampledRqlId, partNo, rangeStart, rangeEnd);
		}

		/// <summary>True for a part that has at least one attempt.</summary>
		[Serializable]
		internal sealed class HasAttemptsPredicate : FSharpFunc<ImmutableArray<QorSampledRQLAttempt>, bool> {
			internal static readonly HasAttemptsPredicate Instance = new HasAttemptsPredicate();
			public override bool Invoke(ImmutableArray<QorSampledRQLAttempt> atts) => !atts.IsEmpty;
		}

		/// <summary>A submission on any part of the sampled question goes to the list's onSubmit.</summary>
		[Serializable]
		internal sealed class SubmitOnUnitHandler : FSharpFunc<Unit, Unit> {
			public RandomQuestionVM vm;
			internal SubmitOnUnitHandler(RandomQuestionVM vm) { this.vm = vm; }
			public override Unit Invoke(Unit _) { vm.onSubmit(); return null; }
		}
	}
}
