/*
 * Records one attempt: an Instant timestamp, whether a hint was used, and the QuestionAnswer
 * given.
 */
using System;
using Microsoft.FSharp.Core;

namespace Questions
{
/// <summary>
/// QPAttemptData class
/// </summary>
[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class QPAttemptData
{
    internal FSUtils.Instant timestamp;
    internal bool hintUsed;
    internal QuestionAnswer ans;
}
}
