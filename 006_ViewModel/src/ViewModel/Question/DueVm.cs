/*
 * Tells how long remains before a due instant. remainingTimeUserDisplay turns the gap between a
 * due Instant and now into a short bracketed phrase, offered to F# callers through
 * RemainingTimeUserDisplay. DueText exposes the text signal, and Dispose releases the countdown.
 */
using System;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using FSUtils;

namespace ViewModel.Question
{
    [Serializable]
    public partial class DueVM : IDisposable
    {
        internal SimpleCD countdown;
        internal ISignal<bool> beforeDue;

        public ISignal<FSharpOption<string>> DueText { get { return text; } }
        internal ISignal<FSharpOption<string>> text;

        public static FSharpFunc<Instant, string> RemainingTimeUserDisplay
        {
            get
            {
                return FSharpFunc<Instant, string>.FromConverter(instant => remainingTimeUserDisplay(instant));
            }
        }

        void IDisposable.Dispose()
        {
            this.countdown.Dispose();
        }

        internal static string remainingTimeUserDisplay(FSUtils.Instant dueDto)
        {
            // The difference is a TimeSpan, checked against zero next; a time already past yields
            // an empty string.
            var diff = dueDto - Instant.Now;
            if (diff < TimeSpan.Zero)
            {
                return "";
            }
            else
            {
                if (diff.Days > 0)
                {
                    // Whole days only: 1 day 20 hours reads " (in 1 day)".
                    return diff.Days == 1 ? " (in 1 day)" : (" (in " + diff.Days + " days)");
                }
                else
                {
                    // Hours must exceed one: 2 hours 5 minutes reads " (in 2 hours)", but 1 hour
                    // 30 minutes falls through and reads " (in 90 minutes)".
                    if (diff.Hours > 1)
                    {
                        return " (in " + diff.Hours + " hours)";
                    }
                    else
                    {
                        // Truncated minutes; anything under two minutes, zero included, reads "
                        // (in 1 minute)".
                        var x = (int)diff.TotalMinutes;
                        if (x <= 1)
                        {
                            return " (in 1 minute)";
                        }
                        else
                        {
                            return " (in " + x + " minutes)";
                        }
                    }
                }
            }
        }
    }
}
