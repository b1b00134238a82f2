/*
 * Lazily produces the views for an updates screen as F# sequences written as state machines over
 * GeneratedSequenceBase. One sequence yields a title followed by a bulleted label per update
 * string. Another yields a "Latest update" header, the first update, a "Previous updates" header
 * and then each remaining update, and a third yields a title, a subheader and optionally a version
 * label. GenerateNext advances the state field and returns 1 with the item in current, read
 * through LastGenerated, or 0 when done, while Close and CheckClose dispose an open list
 * enumerator if enumeration stops early. A stateless opener shows the updates view in a pop-up.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using static Views.BasicViewsAndStyling.Labels;
using Views.TitleAndVersion;
using static Views.XamarinHelpers;

namespace QuestionViews {
    internal static partial class UpdatesScreens {
        /// <summary>
        /// States: 0 before the title, 1 title yielded, 2 enumerator just opened, 3 a bullet
        /// yielded, 4 finished; only states 2 and 3 hold a live enumerator.
        /// </summary>
        internal sealed class UpdateItemsSequence : GeneratedSequenceBase<View> {
            public FSharpList<string> updates;
            public Grid title;
            public IEnumerator<string> enumerator;
            public int state;
            public View current;

            public UpdateItemsSequence(FSharpList<string> updates, Grid title, IEnumerator<string> enumerator, int state, View current) {
                this.updates = updates;
                this.title = title;
                this.enumerator = enumerator;
                this.state = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<View> next) {
                switch(state) {
                    case 0:
                        state = 1;
                        current = title;
                        return 1;
                    case 1:
                        // The list enumerator is opened only after the title has been consumed, so
                        // a consumer that stops after the title never creates one.
                        enumerator = ((IEnumerable<string>)updates).GetEnumerator();
                        state = 2;
                        return NextPoint();
                    case 2:
                        return Finish();
                    case 3:
                        return NextPoint();
                    default:
                        current = null;
                        return 0;
                }
            }

            int NextPoint() {
                if(!enumerator.MoveNext()) return Finish();
                var u = enumerator.Current;
                state = 3;
                // Each update becomes a label prefixed with a bullet and indented by 20 units
                // scaled by DevicePlatform.scaleFactor; a scale factor of 1.5, for example, gives
                // a 30-unit left margin.
                current = new StandardSized() { Text = "• " + u, Margin = new Thickness(20 * DevicePlatform.scaleFactor, 0, 0, 0) };
                return 1;
            }

            int Finish() {
                state = 4;
                // Disposing and clearing the enumerator here means Close later finds state 4 and
                // does not dispose it a second time.
                enumerator?.Dispose();
                enumerator = null;
                current = null;
                return 0;
            }

            public override void Close() {
                Exception error = null;
                // The loop runs until the terminal state. Because state is set to 4 before
                // Dispose, a throwing Dispose still ends the loop after one pass, and its
                // exception is rethrown once the loop exits.
                while(state != 4) {
                    try {
                        if(state == 2 || state == 3) {
                            state = 4;
                            enumerator?.Dispose();
                        }
                        state = 4;
                        current = null;
                    } catch(Exception e) {
                        error = e;
                    }
                }
                if(error != null) throw error;
            }

            /// <summary>
            /// True only while an enumerator is open, telling the consumer that Close has cleanup
            /// to do.
            /// </summary>
            public override bool CheckClose => state == 2 || state == 3;

            public override View LastGenerated => current;

            public override IEnumerator<View> GetFreshEnumerator() {
                // Each fresh enumerator restarts at state 0 with no enumerator, so the sequence
                // can be walked again from the title.
                return new UpdateItemsSequence(updates, title, null, 0, null);
            }
        }

        /// <summary>
        /// The first entry of updates is shown under "Latest update" and the rest under "Previous
        /// updates". States 0 to 3 yield the two headers and the first entry, 4 and 5 hold an open
        /// enumerator, and 6 is finished.
        /// </summary>
        internal sealed class UpdateHistorySequence : GeneratedSequenceBase<View> {
            public FSharpList<Tuple<Version, DateTime, FSharpList<string>>> updates;
            public IEnumerator<Tuple<Version, DateTime, FSharpList<string>>> enumerator;
            public int state;
            public View current;

            public UpdateHistorySequence(FSharpList<Tuple<Version, DateTime, FSharpList<string>>> updates, IEnumerator<Tuple<Version, DateTime, FSharpList<string>>> enumerator, int state, View current) {
                this.updates = updates;
                this.enumerator = enumerator;
                this.state = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<View> next) {
                switch(state) {
                    case 0:
                        state = 1;
                        current = new Header1() { Text = "Latest update" };
                        return 1;
                    case 1:
                        state = 2;
                        // Indexing element 0 needs a non-empty list. For three entries the output
                        // is a header, entry 0, a header, entry 1 and entry 2.
                        var update = updates[0];
                        current = new UpdateV(update.Item1, update.Item2, update.Item3);
                        return 1;
                    case 2:
                        state = 3;
                        current = new Header1() { Text = "Previous updates" };
                        return 1;
                    case 3:
                        // Skipping one entry keeps the latest update from appearing twice. With a
                        // single entry the enumerator is empty and the sequence ends right after
                        // the "Previous updates" header.
                        enumerator = ((IEnumerable<Tuple<Version, DateTime, FSharpList<string>>>)ListModule.Skip(1, updates)).GetEnumerator();
                        state = 4;
                        return NextUpdate();
                    case 4:
                        return Finish();
                    case 5:
                        return NextUpdate();
                    default:
                        current = null;
                        return 0;
                }
            }

            int NextUpdate() {
                if(!enumerator.MoveNext()) return Finish();
                var update_ = enumerator.Current;
                state = 5;
                current = new UpdateV(update_.Item1, update_.Item2, update_.Item3);
                return 1;
            }

            int Finish() {
                state = 6;
                enumerator?.Dispose();
                enumerator = null;
                current = null;
                return 0;
            }

            public override void Close() {
                Exception error = null;
                // Uses the same shutdown as UpdateItemsSequence, with 6 as the terminal state and
                // 4 or 5 meaning an enumerator is open.
                while(state != 6) {
                    try {
                        if(state == 4 || state == 5) {
                            state = 6;
                            enumerator?.Dispose();
                        }
                        state = 6;
                        current = null;
                    } catch(Exception e) {
                        error = e;
                    }
                }
                if(error != null) throw error;
            }

            public override bool CheckClose => state == 4 || state == 5;

            public override View LastGenerated => current;

            public override IEnumerator<View> GetFreshEnumerator() {
                return new UpdateHistorySequence(updates, null, 0, null);
            }
        }

        internal sealed partial class VersionHeaderSequence : GeneratedSequenceBase<View> {
            public WelviLinTheLearningPlatformV view;
            public bool showVersion;
            public View title;
            public StandardSized subheader;
            public int state;
            public View current;

            public override int GenerateNext(ref IEnumerable<View> next) {
                switch(state) {
                    case 0:
                        state = 1;
                        current = title;
                        return 1;
                    case 1:
                        state = 2;
                        current = subheader;
                        return 1;
                    case 2:
                        // When showVersion is false the sequence ends after the subheader,
                        // yielding two views instead of three.
                        if(showVersion) {
                            state = 3;
                            // The version label is built by view.versionL() only when this step is
                            // reached, not when the sequence is created.
                            current = view.versionL();
                            return 1;
                        }
                        state = 4;
                        current = null;
                        return 0;
                    case 3:
                        state = 4;
                        current = null;
                        return 0;
                    default:
                        current = null;
                        return 0;
                }
            }

            public override void Close() {
                // There is no enumerator to dispose, so closing just jumps to the terminal state
                // 4, and CheckClose is accordingly always false.
                state = 4;
            }

            public override bool CheckClose => false;

            public override View LastGenerated => current;

            public override IEnumerator<View> GetFreshEnumerator() {
                return new VersionHeaderSequence(view, showVersion, title, subheader, 0, null);
            }
        }

        internal sealed class UpdatesPopupOpener : FSharpFunc<Unit, Unit> {
            internal UpdatesPopupOpener() {
            }

            public override Unit Invoke(Unit unitVar) {
                var updatesV = new UpdatesV();
                // A new UpdatesV is created on each invocation, so each pop-up starts from a fresh
                // view, while the opener itself holds no state and is shared through Instance.
                PopUp.show(null, updatesV);
                return null;
            }

            internal static readonly UpdatesPopupOpener Instance = new UpdatesPopupOpener();
        }
    }
}
