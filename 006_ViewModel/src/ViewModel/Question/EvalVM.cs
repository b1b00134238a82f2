/*
 * Turns an answer evaluation into what a view shows for it: a colour, a glyph, a short title and a
 * message. GetEvalStyle picks the colour and glyph, and QPEvalInfo pairs that with text chosen by
 * the evaluation's tag. The message for the two not-final cases comes from QPIncompletenessModule.
 */
using Questions;
using System;
using System.Drawing;

using TClr = System.Tuple<System.Drawing.Color, string>;
using SS = System.Tuple<string, string>;

namespace ViewModel.Question
{
    public static class EvalVM {

        /// <summary>
        /// The checks run in order and the first match wins. Any evaluation matching none of them,
        /// such as a plain right answer, falls through to green RGB(110, 182, 0). Both not-final
        /// cases share the black style.
        /// </summary>
        internal static TClr GetEvalStyle(QPEval ev) {
            if (ev.IsWrong) return new TClr(Color.Red, "\uE835");
            if (ev.IsCorrected) return new TClr(Color.Orange, "\uE860");
            if (ev.IsGaveUp) return new TClr(Color.Red, "\uF11D");
            if (ev.IsRightButNotFinal || ev.IsCorrectedButNotFinal) return new TClr(Color.Black, "\uE85F");
            return new TClr((Color.FromArgb(110, 182, 0)
                ), "\uE834"
                );
        }



        public static Tuple<TClr, SS> QPEvalInfo(QPEval ev) {
            var color_txt = GetEvalStyle(ev);
            SS types_txt;
            switch (ev.Tag) {
                case QPEval.Tags.Right:
                // Because default shares the Right branch, a tag not listed below still gets the
                // right-answer text, and types_txt is assigned on every path.
                default:
                    types_txt = new SS(

                          "Right answer.",

                         "Well done!"
                        );
                    break;
                case QPEval.Tags.Wrong:
                    types_txt = new SS(
                        "Wrong answer.",
                        "Stuck? Try viewing a hint or reviewing the lesson."
                        );


                    break;
                case QPEval.Tags.Corrected:
                    types_txt = new SS(
                        "Right answer after correction.",
                        "Keep it up!"
                        );


                    break;
                case QPEval.Tags.GaveUp:

                    types_txt = new SS("Gave up", "No answer attempted.");
                    break;
                case QPEval.Tags.RightButNotFinal:
                    // This cast holds because the tag names this case. Item carries the
                    // incompleteness detail that becomes the message.
                    var rightButNotFinal = (QPEval.RightButNotFinal)ev;
                    types_txt = new SS("Unsimplified", QPIncompletenessModule.rightButIncompleteStr(rightButNotFinal.Item));
                    break;
                case QPEval.Tags.CorrectedButNotFinal:
                    var cck = (QPEval.CorrectedButNotFinal)ev;
                    var incompleteness = cck.Item;
                    types_txt = new SS("Unsimplified", QPIncompletenessModule.correctedStr( incompleteness));
                    break;
            }

            return new Tuple<TClr, SS>(color_txt, types_txt);

        }
    }
}
