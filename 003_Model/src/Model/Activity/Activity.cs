/*
 * Defines two F#-style discriminated unions as C# classes. AttemptContext is either an assignment
 * keyed by an int or a question set keyed by a Guid. Activity is either an assignment start keyed
 * by an int or an attempt wrapping an AttemptContext. Each case is a nested subclass, built
 * through the static New... factories. Equality, hashing and ordering first rank the case and then
 * compare its single field. Activity's Attempt case passes these operations on to its
 * AttemptContext, so a whole value is compared structurally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Model.Activity
{
    [Serializable]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class AttemptContext : IEquatable<AttemptContext>, IStructuralEquatable, IComparable<AttemptContext>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case 0 of AttemptContext, holding one int id; it ranks before QuestionSet in every
        /// ordering below.
        /// </summary>
        [Serializable]
        public class Assignment : AttemptContext
        {
            /// <summary>
            /// Read directly by the comparison, hashing and equality methods of the enclosing type;
            /// readonly, so a case value never changes after construction.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _taId;

            [DebuggerNonUserCode]
            internal Assignment(int _taId)
            {
                this._taId = _taId;
            }
        }

        /// <summary>
        /// Case 1 of AttemptContext, holding one Guid; it ranks after Assignment in every ordering
        /// below.
        /// </summary>
        [Serializable]
        public class QuestionSet : AttemptContext
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Guid _testGuid;

            [DebuggerNonUserCode]
            internal QuestionSet(Guid _testGuid)
            {
                this._testGuid = _testGuid;
            }
        }

        /// <summary>
        /// Being internal, this constructor keeps code outside this assembly from deriving further
        /// cases.
        /// </summary>
        [DebuggerNonUserCode]
        internal AttemptContext()
        {
        }

        /// <summary>
        /// Accepts any int, including zero and negatives, with no check.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static AttemptContext NewAssignment(int _taId)
        {
            return new AttemptContext.Assignment(_taId);
        }

        /// <summary>
        /// Accepts any Guid, Guid.Empty included, with no check.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static AttemptContext NewQuestionSet(Guid _testGuid)
        {
            return new AttemptContext.QuestionSet(_testGuid);
        }

        /// <summary>
        /// Prints in F# structured style through FSUtils.ToStr.anyToString, showing the case name and its field value.
        /// </summary>
        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Orders by case rank first, then by the case's field, so the result is negative, zero or
        /// positive as IComparable requires.
        /// </summary>
        public int CompareTo(AttemptContext obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    AttemptContext attemptContext = this;
                    int num2;
                    // Case rank: a QuestionSet is 1, and any other value, which here means an
                    // Assignment, is 0.
                    if (attemptContext is QuestionSet)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    AttemptContext attemptContext2 = obj;
                    int num4;
                    if (attemptContext2 is QuestionSet)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    // Same rank means same case, so both sides can be cast to that case and their
                    // fields compared.
                    if (num == num3)
                    {
                        AttemptContext.Assignment assignment;
                        AttemptContext.Assignment assignment2;
                        IComparer genericComparer;
                        int i;
                        int j;
                        if (this is AttemptContext.Assignment)
                        {
                            assignment = (AttemptContext.Assignment)this;
                            assignment2 = (AttemptContext.Assignment)obj;
                            genericComparer = LanguagePrimitives.GenericComparer;
                            i = assignment._taId;
                            j = assignment2._taId;
                            // The ints are compared with < and > rather than by subtraction, so
                            // int.MinValue against 1 still gives -1 instead of an overflowed
                            // positive difference.
                            if (i < j)
                            {
                                return -1;
                            }

                            return (i > j) ? 1 : 0;
                        }

                        AttemptContext.QuestionSet questionSet = (AttemptContext.QuestionSet)this;
                        AttemptContext.QuestionSet questionSet2 = (AttemptContext.QuestionSet)obj;
                        // The Guids are ordered through F# generic comparison with the default
                        // comparer.
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(LanguagePrimitives.GenericComparer, questionSet._testGuid, questionSet2._testGuid);
                    }

                    // Ranks differ: an Assignment against a QuestionSet gives 0 - 1 = -1, so every
                    // Assignment sorts before every QuestionSet whatever their fields hold.
                    return num - num3;
                }

                // Any value sorts after null.
                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException when obj is some other type; a null obj passes the
        /// cast and the result is 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((AttemptContext)obj);
        }

        /// <summary>
        /// Same ordering as the typed CompareTo, but the Guid is compared with the comparer the
        /// caller supplies, which lets Activity pass its own comparer down to the context.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            // Throws InvalidCastException when obj is not an AttemptContext.
            AttemptContext attemptContext = (AttemptContext)obj;
            if (this != null)
            {
                if ((AttemptContext)obj != null)
                {
                    int num;
                    AttemptContext attemptContext2 = this;
                    int num2;
                    if (attemptContext2 is QuestionSet)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    AttemptContext attemptContext3 = attemptContext;
                    int num4;
                    if (attemptContext3 is QuestionSet)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    if (num == num3)
                    {
                        AttemptContext.Assignment assignment;
                        AttemptContext.Assignment assignment2;
                        int i;
                        int j;
                        if (this is AttemptContext.Assignment)
                        {
                            assignment = (AttemptContext.Assignment)this;
                            assignment2 = (AttemptContext.Assignment)attemptContext;
                            i = assignment._taId;
                            j = assignment2._taId;
                            if (i < j)
                            {
                                return -1;
                            }

                            return (i > j) ? 1 : 0;
                        }

                        AttemptContext.QuestionSet questionSet = (AttemptContext.QuestionSet)this;
                        AttemptContext.QuestionSet questionSet2 = (AttemptContext.QuestionSet)attemptContext;
                        // The caller's comparer decides the Guid order here, unlike the typed
                        // overload, which always uses the default one.
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, questionSet._testGuid, questionSet2._testGuid);
                    }

                    return num - num3;
                }

                return 1;
            }

            if ((AttemptContext)obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Mixes the case rank and the field into one int: rank r gives (r &lt;&lt; 6) + (r
        /// &gt;&gt; 2), the field's hash is added, then the constant -1640531527.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is AttemptContext.Assignment)
                {
                    AttemptContext.Assignment assignment = (AttemptContext.Assignment)this;
                    num = 0;
                    // With rank 0 the shifted part is 0, so Assignment(5) hashes to -1640531527 +
                    // 5 = -1640531522.
                    num = -1640531527 + (assignment._taId + ((num << 6) + (num >> 2)));
                    return num;
                }

                AttemptContext.QuestionSet questionSet = (AttemptContext.QuestionSet)this;
                num = 1;
                // With rank 1 the shifted part is 64 + 0 = 64, so a QuestionSet hashes to
                // -1640531527 + 64 + the Guid's hash under comp.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, questionSet._testGuid) + ((num << 6) + (num >> 2)));
                return num;
            }

            return 0;
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, so two values that are equal by case and field also
        /// get the same hash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality: a null obj or one of another type gives false; otherwise the cases
        /// must match and their fields must be equal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                AttemptContext attemptContext = obj as AttemptContext;
                if (attemptContext != null)
                {
                    int num;
                    AttemptContext attemptContext2 = this;
                    int num2;
                    if (attemptContext2 is QuestionSet)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    AttemptContext attemptContext3 = attemptContext;
                    int num4;
                    if (attemptContext3 is QuestionSet)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    if (num == num3)
                    {
                        AttemptContext.Assignment assignment;
                        AttemptContext.Assignment assignment2;
                        if (this is AttemptContext.Assignment)
                        {
                            assignment = (AttemptContext.Assignment)this;
                            assignment2 = (AttemptContext.Assignment)attemptContext;
                            return assignment._taId == assignment2._taId;
                        }

                        AttemptContext.QuestionSet questionSet = (AttemptContext.QuestionSet)this;
                        AttemptContext.QuestionSet questionSet2 = (AttemptContext.QuestionSet)attemptContext;
                        // The Guid equality is decided by the caller's comparer.
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, questionSet._testGuid, questionSet2._testGuid);
                    }

                    return false;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// True only when both values are the same case with an equal field; the Guid is compared
        /// with F# ER equality.
        /// </summary>
        public bool Equals(AttemptContext obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    AttemptContext attemptContext = this;
                    int num2;
                    if (attemptContext is QuestionSet)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    AttemptContext attemptContext2 = obj;
                    int num4;
                    if (attemptContext2 is QuestionSet)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    if (num == num3)
                    {
                        AttemptContext.Assignment assignment;
                        AttemptContext.Assignment assignment2;
                        if (this is AttemptContext.Assignment)
                        {
                            assignment = (AttemptContext.Assignment)this;
                            assignment2 = (AttemptContext.Assignment)obj;
                            return assignment._taId == assignment2._taId;
                        }

                        AttemptContext.QuestionSet questionSet = (AttemptContext.QuestionSet)this;
                        AttemptContext.QuestionSet questionSet2 = (AttemptContext.QuestionSet)obj;
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(questionSet._testGuid, questionSet2._testGuid);
                    }

                    return false;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// A null obj or one of another type gives false; anything else goes to the typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            AttemptContext attemptContext = obj as AttemptContext;
            if (attemptContext != null)
            {
                return Equals(attemptContext);
            }

            return false;
        }
    }

    [Serializable]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class Activity : IEquatable<Activity>, IStructuralEquatable, IComparable<Activity>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case 0 of Activity, holding one int id. This is its own case, so AssignmentStarted(3)
        /// never equals Attempt(Assignment(3)): their ranks differ.
        /// </summary>
        [Serializable]
        public class AssignmentStarted : Activity
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _taId;

            [DebuggerNonUserCode]
            internal AssignmentStarted(int _taId)
            {
                this._taId = _taId;
            }
        }

        /// <summary>
        /// Case 1 of Activity. Nothing checks the context for null, and comparison, hashing and
        /// equality all call methods on it, so a null context makes those calls throw
        /// NullReferenceException.
        /// </summary>
        [Serializable]
        public class Attempt : Activity
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly AttemptContext _context;

            [DebuggerNonUserCode]
            internal Attempt(AttemptContext _context)
            {
                this._context = _context;
            }
        }

        /// <summary>
        /// Being internal, this constructor keeps code outside this assembly from deriving further
        /// Activity cases.
        /// </summary>
        [DebuggerNonUserCode]
        internal Activity()
        {
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Activity NewAssignmentStarted(int _taId)
        {
            return new AssignmentStarted(_taId);
        }

        /// <summary>
        /// The context is stored as given; it must not be null if the value will be compared,
        /// hashed or tested for equality.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Activity NewAttempt(AttemptContext _context)
        {
            return new Attempt(_context);
        }

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Ranks AssignmentStarted as 0 and Attempt as 1, then compares the ids or the contexts.
        /// </summary>
        public int CompareTo(Activity obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    Activity activity = this;
                    int num2;
                    if (activity is Attempt)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    Activity activity2 = obj;
                    int num4;
                    if (activity2 is Attempt)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    if (num == num3)
                    {
                        AssignmentStarted assignmentStarted;
                        AssignmentStarted assignmentStarted2;
                        IComparer genericComparer;
                        int i;
                        int j;
                        if (this is AssignmentStarted)
                        {
                            assignmentStarted = (AssignmentStarted)this;
                            assignmentStarted2 = (AssignmentStarted)obj;
                            genericComparer = LanguagePrimitives.GenericComparer;
                            i = assignmentStarted._taId;
                            j = assignmentStarted2._taId;
                            // Explicit < and > tests avoid the overflow that subtracting two
                            // extreme ids would cause.
                            if (i < j)
                            {
                                return -1;
                            }

                            return (i > j) ? 1 : 0;
                        }

                        Attempt attempt = (Attempt)this;
                        Attempt attempt2 = (Attempt)obj;
                        genericComparer = LanguagePrimitives.GenericComparer;
                        AttemptContext context = attempt._context;
                        AttemptContext context2 = attempt2._context;
                        // Attempts defer to the context's comparer-taking CompareTo, so an Attempt
                        // over an Assignment context sorts before one over a QuestionSet context.
                        return context.CompareTo(context2, genericComparer);
                    }

                    // Here 0 - 1 = -1: every AssignmentStarted sorts before every Attempt.
                    return num - num3;
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for another type; a null obj gives 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((Activity)obj);
        }

        /// <summary>
        /// Like the typed CompareTo, but the caller's comparer is passed on to the context
        /// comparison.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Activity activity = (Activity)obj;
            if (this != null)
            {
                if ((Activity)obj != null)
                {
                    int num;
                    Activity activity2 = this;
                    int num2;
                    if (activity2 is Attempt)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    Activity activity3 = activity;
                    int num4;
                    if (activity3 is Attempt)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    if (num == num3)
                    {
                        AssignmentStarted assignmentStarted;
                        AssignmentStarted assignmentStarted2;
                        int i;
                        int j;
                        if (this is AssignmentStarted)
                        {
                            assignmentStarted = (AssignmentStarted)this;
                            assignmentStarted2 = (AssignmentStarted)activity;
                            i = assignmentStarted._taId;
                            j = assignmentStarted2._taId;
                            if (i < j)
                            {
                                return -1;
                            }

                            return (i > j) ? 1 : 0;
                        }

                        Attempt attempt = (Attempt)this;
                        Attempt attempt2 = (Attempt)activity;
                        AttemptContext context = attempt._context;
                        AttemptContext context2 = attempt2._context;
                        // The same comparer reaches the context's Guid comparison, so one comparer
                        // governs the whole nested value.
                        return context.CompareTo(context2, comp);
                    }

                    return num - num3;
                }

                return 1;
            }

            if ((Activity)obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Uses the same scheme as AttemptContext's hash: rank shift, plus the field hash, plus
        /// -1640531527.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is AssignmentStarted)
                {
                    AssignmentStarted assignmentStarted = (AssignmentStarted)this;
                    num = 0;
                    num = -1640531527 + (assignmentStarted._taId + ((num << 6) + (num >> 2)));
                    return num;
                }

                Attempt attempt = (Attempt)this;
                num = 1;
                // Nested example: Attempt(Assignment(5)) takes the context hash -1640531522, adds
                // 64 and -1640531527, giving -3281062985, which wraps to 1013904311 under C#'s
                // default unchecked int arithmetic.
                num = -1640531527 + (attempt._context.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                return num;
            }

            return 0;
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, so hashes agree with the equality methods for the
        /// whole nested value.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A null obj or another type gives false; for two Attempts, the context equality uses the
        /// caller's comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                Activity activity = obj as Activity;
                if (activity != null)
                {
                    int num;
                    Activity activity2 = this;
                    int num2;
                    if (activity2 is Attempt)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    Activity activity3 = activity;
                    int num4;
                    if (activity3 is Attempt)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    if (num == num3)
                    {
                        AssignmentStarted assignmentStarted;
                        AssignmentStarted assignmentStarted2;
                        if (this is AssignmentStarted)
                        {
                            assignmentStarted = (AssignmentStarted)this;
                            assignmentStarted2 = (AssignmentStarted)activity;
                            return assignmentStarted._taId == assignmentStarted2._taId;
                        }

                        Attempt attempt = (Attempt)this;
                        Attempt attempt2 = (Attempt)activity;
                        AttemptContext context = attempt._context;
                        AttemptContext context2 = attempt2._context;
                        return context.Equals(context2, comp);
                    }

                    return false;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// Found by a type test alone: anything that is not an Attempt reports AssignmentStarted,
        /// and an Attempt's context is not reflected in the result.
        /// </summary>
        public ActivityEnum ToEnum
        {
            get
            {
                if (this is Attempt)
                {
                    return ActivityEnum.Attempt;
                }

                return ActivityEnum.AssignmentStarted;
            }
        }

        /// <summary>
        /// True only when the cases match and the ids are equal or the contexts are equal.
        /// </summary>
        public bool Equals(Activity obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    Activity activity = this;
                    int num2;
                    if (activity is Attempt)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    num = num2;
                    int num3;
                    Activity activity2 = obj;
                    int num4;
                    if (activity2 is Attempt)
                    {
                        num4 = 1;
                    }
                    else
                    {
                        num4 = 0;
                    }

                    num3 = num4;
                    if (num == num3)
                    {
                        AssignmentStarted assignmentStarted;
                        AssignmentStarted assignmentStarted2;
                        if (this is AssignmentStarted)
                        {
                            assignmentStarted = (AssignmentStarted)this;
                            assignmentStarted2 = (AssignmentStarted)obj;
                            return assignmentStarted._taId == assignmentStarted2._taId;
                        }

                        Attempt attempt = (Attempt)this;
                        Attempt attempt2 = (Attempt)obj;
                        // Uses AttemptContext's typed Equals, so any Guid in the context is
                        // compared with F# ER equality.
                        return attempt._context.Equals(attempt2._context);
                    }

                    return false;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// A null obj or another type gives false; anything else goes to the typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Activity activity = obj as Activity;
            if (activity != null)
            {
                return Equals(activity);
            }

            return false;
        }
    }
}
