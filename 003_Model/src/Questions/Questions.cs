/*
 * Describes how work is set: due-date rules, exam timing windows, and a test assignment that ties
 * a test record to a class, a settings value and the user who assigned it.
 */
using EduTypes;
using FSUtils;
using Microsoft.FSharp.Core;
using System;
using System.ComponentModel.DataAnnotations;
using Model.UsersAndInstitutions;

namespace Questions
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class AssignmentDueSettings
    {
        internal Instant due;

        /// <summary>
        /// When true, solutions may be shown before the due instant passes.
        /// </summary>
        internal bool allowShowSolutionsBeforeDue;
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [RequireQualifiedAccess]
    public enum AssignmentSettingsEnum
    {
        /// <summary>
        /// Values start at 1, so a default zero value matches neither member.
        /// </summary>
        Assignment = 1,
        Exam = 2,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class ExamSettings
    {
        internal Instant startTime;

        internal TimeSpan examLength;

        internal Instant endTime;
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class TestAssignment
    {
        internal Instant timeAssigned;

        internal TestRecord testRecord;

        internal int id;

        internal Class Classroom;

        internal AssignmentSettings assignmentSettings;

        internal User assignedBy;
    }
}
