/*
 * Declares an attempt record tied to a question or sampled RQL id and a part number, plus the enum
 * tracking a question's progress.
 */
using System;
using System.Collections.Immutable;

using FSUtils;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using EduTypes;
using Mathematics;
using Mathematics.Results;
using Document;
using Mathematics.SymbolicAlgebra.Simplification;


namespace Questions {
// """"""""""""""""""""""""""""
// QorSampledRQLAttempt
// """"""""""""""""""""""""""""
[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public partial class QorSampledRQLAttempt
{
    internal Instant timestamp;
    internal QorSampledRQLId qOrSampledRQLId;
    /// <summary>
    /// Held as a short, so part numbers must lie between -32768 and 32767.
    /// </summary>
    internal short partNumber;
    internal bool hintUsed;
    internal QuestionAnswer ans;
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum QuestionStatus
{
    /// <summary>
    /// NotStarted is 0, so an unset status reads as NotStarted.
    /// </summary>
    NotStarted, StartedOK, StartedNotOK, Finished, Corrected, Correct, GaveUp
}
}
