/*
 * Encodes content and navigation values to CBOR, turns them into bytes and back, decodes them and
 * compares them with the originals by value equality. One question covers five part kinds, with a
 * hint, a substitution and a simplification step, and its read-back formula part must still mark
 * an answer right. Several page records cover nesting, lists, an empty option and an embedded
 * activity report.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Xunit;
using EduTypes;
using Formulas;
using Mathematics.SymbolicAlgebra.Simplification;
using Model.Activity;
using Model.Navigation;
using Questions;
using static Tests.Model.Wire;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.Model
{
    public class ContentCodecTests
    {
        static Formula F(string tex) => Tests.AnswerEvaluation.FormulaTests.parse(tex);

        /// <summary>
        /// A null hint or SS list becomes None, since an F# None option is null in C#.
        /// </summary>
        static QPart Part(Question2 qp, string hint = null, FSharpList<SS> ss = null) =>
            new QPart("Give the answer.", qp, hint == null ? null : FSharpOption<string>.Some(hint), ss == null ? null : FSharpOption<FSharpList<SS>>.Some(ss), FSharpOption<double>.Some(2.0));

        /// <summary>
        /// Going through bytes, not just the CBOR object, makes the test cover the encoded form as
        /// well as the codec pair σ and δ.
        /// </summary>
        static T RoundTrip<T>(Func<T, CBORObject> σ, Func<CBORObject, T> δ, T value) =>
            δ(CBORObject.DecodeFromBytes(σ(value).EncodeToBytes()));

        [Fact]
        public void AQuestionWithPartsOfSeveralKindsSurvivesEncoding()
        {
            // The parts are an integer, a float to three significant figures, a formula with an
            // expanded-polynomial condition and a substitution for k, a multiple choice with the
            // second option right, and a 2×2 matrix.
            var parts = ImmutableArray.Create(
                Part(Question2.NewѪInt(12, NamedVarCond.Default, Subs.Empty), "Count the squares."),
                Part(Question2.NewѪFlPrec(Math.PI, FloatPrecision.NewSF(3), null, NamedVarCond.Default, Subs.Empty)),
                Part(Question2.NewѪFaEqualPlusCond(F("x^2+2x"), FormulaProperty.IsExpandedPolynomial, null, NamedVarCond.Default, new Subs(new[] { Tuple.Create('k', F("2x")) }, null)),
                    ss: ListModule.Singleton(SS.NewSimplify(F("x(x+2)"), SimplificationLevel.Full))),
                Part(Question2.NewѪMCf(ListModule.OfArray(new[] { Tuple.Create("$1$", false), Tuple.Create("$2$", true) }), 1, null, true)),
                Part(Question2.NewѪMat(new[,] { { 1.5, 0 }, { 0, 2 } }, 1, null)));
            var q = new Question(5, new QuestionData("Work out each part.", parts, ImmutableArray<Tag>.Empty, global::AnswerEvaluation.DifficultyPresets.AsMediumDefault,
                null, FSharpOption<string>.Some("Mixed"), ImmutableArray<Link>.Empty));

            var back = RoundTrip(Serialization.Questions.σQuestion, Serialization.Questions.δQuestion, q);

            // Passing needs the decoded question to equal the original in every field, parts
            // included.
            Assert.Equal(q, back);
            // The read-back parts still mark answers.
            Assert.Equal(QPAttemptEval.Right, QPAttemptEval.EvaluateQPAns(back.QData.QParts[2].QP, QPAns.NewFa(F("x^2+2x"))).Value);
        }

        // A page record wrapping another, and records whose fields are a list, an option and a report.
        [Fact]
        public void NavigationRecordsSurviveEncoding()
        {
            var report = new TimedActivityReport(ActivityReport.NewQuestionSetActive(Fractions.Guid), At(4), "Fractions", new Score(1, 2), new Progress(0.5));
            // Members is a case with no fields, and the test creator record carries an empty
            // option.
            foreach (var record in new[]
            {
                NavPageRecord.NewNotFound("Q", "77", NavPageRecord.NewPermissionDenied("Not a member", NavPageRecord.NewMember(8))),
                NavPageRecord.NewFolder(Guid.NewGuid(), ListModule.OfArray(new[] { Guid.NewGuid(), Guid.NewGuid() })),
                NavPageRecord.NewTestCreator(null),
                NavPageRecord.NewMemberActivityReport(8, report),
                NavPageRecord.Members,
            })
                Assert.Equal(record, RoundTrip(Serialization.Model.σNavPageRecord, Serialization.Model.δNavPageRecord, record));
        }
    }
}
