/*
 * Models how an assignment is scheduled, as a two-case union: a plain assignment with an optional
 * due setting, or an exam with its exam settings. Callers build values through NewAssignment and
 * NewExam. The derived properties branch on the case to report whether solutions may show early,
 * the effective deadline and the user-facing help text, and to build a predicate that drops
 * attempts made at or after the due time. Equality and hashing check the case tag first, then the
 * single payload. HelperTextFromEnum returns the same help text from an enum value and a due flag,
 * with no instance needed.
 */
using System;
using System.Collections;
using FSUtils;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;

namespace Questions
{
    [Serializable]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class AssignmentSettings : IEquatable<AssignmentSettings>, IStructuralEquatable
    {
        /// <summary>
        /// Keeps subclassing inside this assembly. The members below treat Assignment and Exam as
        /// the only cases and cast on that basis.
        /// </summary>
        internal AssignmentSettings()
        {
        }

        public int Tag
        {
            // 0 for Assignment, 1 for Exam. Equals relies on this to reject mixed cases before
            // casting.
            get { return this is Exam ? 1 : 0; }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static AssignmentSettings NewAssignment(FSharpOption<AssignmentDueSettings> _due)
        {
            return new Assignment(_due);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static AssignmentSettings NewExam(ExamSettings item)
        {
            return new Exam(item);
        }

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Seeds the accumulator with the tag before mixing in the payload hash, so the two cases
        /// differ even when their payloads hash alike. For a payload hash h, Assignment gives
        /// constant + h, while Exam, starting from 1, gives constant + h + 64.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            if (this is Assignment assignment)
            {
                hash = 0;
                hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, assignment._due) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            Exam exam = (Exam)this;
            hash = 1;
            hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, exam.item) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            AssignmentSettings other = obj as AssignmentSettings;
            if (other == null)
            {
                return false;
            }
            // Mismatched tags return early, which makes the casts below valid.
            if (Tag != other.Tag)
            {
                return false;
            }
            if (this is Assignment assignment)
            {
                return LanguagePrimitives.GenericEqualityWithComparer(comp, assignment._due, ((Assignment)other)._due);
            }
            return LanguagePrimitives.GenericEqualityWithComparer(comp, ((Exam)this).item, ((Exam)other).item);
        }

        public bool AllowShowSolutionsBeforeDue
        {
            get
            {
                // Exams never allow early solutions, an assignment with no due setting always
                // does, and otherwise the due setting's own flag decides.
                if (this is Exam)
                {
                    return false;
                }
                Assignment assignment = (Assignment)this;
                if (assignment._due != null)
                {
                    return assignment._due.Value.allowShowSolutionsBeforeDue;
                }
                return true;
            }
        }

        public FSharpOption<Instant> DueOpt
        {
            get
            {
                // For an exam, the deadline is its end time. An assignment yields None when it has
                // no due setting, and its due instant otherwise.
                if (this is Exam exam)
                {
                    return FSharpOption<Instant>.Some(exam.item.endTime);
                }
                Assignment assignment = (Assignment)this;
                return OptionModule.Map(FSharpFunc<AssignmentDueSettings, Instant>.FromConverter(d => d.due), assignment._due);
            }
        }

        public string HelperText
        {
            get
            {
                // The assignment text depends only on whether a due setting exists. These strings
                // must stay in step with HelperTextFromEnum.
                if (this is Exam)
                {
                    return "The exam can be started at any time after the start time, and must be completed within the exam length and end time (whichever comes first).";
                }
                Assignment assignment = (Assignment)this;
                if (assignment._due != null)
                {
                    return "Attempts may be made at any time up to the end date.";
                }
                return "Attempts may be made at any time.";
            }
        }

        /// <summary>
        /// Returns a predicate over attempts. It keeps only attempts whose timestamp is strictly
        /// before the due instant, so an attempt exactly at the due time is dropped. That filter
        /// applies only when this is an assignment with a due setting and filterByDueDate is true;
        /// in every other case each attempt passes.
        /// </summary>
        public FSharpFunc<QorSampledRQLAttempt, bool> AttemptFilter(bool filterByDueDate)
        {
            if (this is Assignment assignment && assignment._due != null && filterByDueDate)
            {
                AssignmentDueSettings due = assignment._due.Value;
                return FSharpFunc<QorSampledRQLAttempt, bool>.FromConverter(
                    a => LanguagePrimitives.GenericGreaterThan(due.due, a.Timestamp));
            }
            return FSharpFunc<QorSampledRQLAttempt, bool>.FromConverter(_ => true);
        }

        /// <summary>
        /// Produces HelperText's strings without an instance. The due flag picks between the two
        /// assignment texts and is ignored for exams.
        /// </summary>
        public static string HelperTextFromEnum(AssignmentSettingsEnum ase, bool due)
        {
            switch (ase)
            {
                case AssignmentSettingsEnum.Assignment:
                    if (due)
                    {
                        return "Attempts may be made at any time up to the end date.";
                    }
                    return "Attempts may be made at any time.";
                case AssignmentSettingsEnum.Exam:
                    return "The exam can be started at any time after the start time, and must be completed within the exam length and end time (whichever comes first).";
                default:
                    // Any value outside the two named members, such as an integer cast to the
                    // enum, throws MatchFailureException.
                    throw new MatchFailureException("D:\\a\\1\\s\\Models\\Assignments.fs", 77, 14);
            }
        }

        public bool Equals(AssignmentSettings obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (Tag != obj.Tag)
            {
                return false;
            }
            if (this is Assignment assignment)
            {
                // The cast is valid here because the tags already matched.
                return LanguagePrimitives.GenericEqualityER(assignment._due, ((Assignment)obj)._due);
            }
            return LanguagePrimitives.GenericEqualityER(((Exam)this).item, ((Exam)obj).item);
        }

        public override bool Equals(object obj)
        {
            AssignmentSettings other = obj as AssignmentSettings;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }

        [Serializable]
        public class Assignment : AssignmentSettings
        {
            /// <summary>
            /// None means there is no due date: attempts are open at any time, solutions may show
            /// early, and DueOpt is None.
            /// </summary>
            internal readonly FSharpOption<AssignmentDueSettings> _due;

            internal Assignment(FSharpOption<AssignmentDueSettings> _due)
            {
                this._due = _due;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public FSharpOption<AssignmentDueSettings> due
            {
                get { return _due; }
            }
        }

        [Serializable]
        public class Exam : AssignmentSettings
        {
            /// <summary>
            /// Its endTime is reported as the exam's deadline through DueOpt.
            /// </summary>
            internal readonly ExamSettings item;

            internal Exam(ExamSettings item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public ExamSettings Item
            {
                get { return item; }
            }
        }
    }
}
