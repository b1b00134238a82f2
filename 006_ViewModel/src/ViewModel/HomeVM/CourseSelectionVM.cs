/*
 * Keeps the current course with its selected syllabus index, plus the other accessible courses, in
 * a mutable signal, and persists each selection change.
 * getCoursesAndInitialSelectedSyllabusNumbers builds the first value from the saved selection
 * status and falls back to the demo course at syllabus 0. SelectCourse and ChangePrimarySyllabus
 * save a new status, pass the course and syllabus guids to SearchVM, and only then replace the
 * signal value. Subscriptions added through bind are released on Dispose.
 */
using EduTypes;
using Gjallarhorn;
using GraphRendering;
using LocalDb;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using ViewModel.Search;
using static FSUtils.Signal2;

namespace ViewModel.HomeVM
{
    [Serializable]
    public partial class CourseSelectionVM : IDisposable
    {
        internal FSUtils.SimpleCD disposables;
        /// <summary>
        /// The inner tuple is the current course and an index into its SyllabusRecords; the list
        /// holds every other course with its own index.
        /// </summary>
        internal IMutatable<Tuple<Tuple<CourseRecord, int>, FSharpList<Tuple<CourseRecord, int>>>> coursesAndInitialSelectedSyllabusNumbers;

        public IMutatable<Tuple<Tuple<CourseRecord, int>, FSharpList<Tuple<CourseRecord, int>>>> CoursesAndInitialSelectedSyllabusNumbers => coursesAndInitialSelectedSyllabusNumbers;

        public void SelectCourse(CourseRecord course)
        {
            var currCsAndSyIndices = coursesAndInitialSelectedSyllabusNumbers.Value;

            // The current course goes back into the list so that it can be matched again and later
            // moved into the others.
            var combinedCoursesAndSyllabi = FSharpList<Tuple<CourseRecord, int>>.Cons(
                currCsAndSyIndices.Item1, currCsAndSyIndices.Item2);

            // ListModule.Find throws when nothing matches, so the course must be the current one
            // or one of the others.
            var newCs_SyIndex = ListModule.Find(new CourseLookup.MatchesCourse(course), combinedCoursesAndSyllabi);
            var newCs = newCs_SyIndex.Item1;
            var newSyIndex = newCs_SyIndex.Item2;

            // Every non-matching entry, including the previous current course, becomes the new
            // others list in its existing order.
            var allOthers = ListModule.Filter(new CourseLookup.DiffersFromCourse(course), combinedCoursesAndSyllabi);

            // Only guids are stored: the course guid with the chosen syllabus's folder guid, plus
            // keys for the others.
            var newStatus = new Model.CourseSelectionStatus(
                new Tuple<Guid, Guid>(newCs.Guid, newCs.SyllabusRecords[newSyIndex].FolderGuid),
                ListModule.Map(CourseLookup.CourseSyllabusKey.CourseSyllabusKeySelector, allOthers));

            Dictionary.saveCourseSelectionStatus(newStatus);
            var newCsAndSyId = newStatus.CurrentCourseAndSyllabusId;
            SearchVM.UpdateCourseAndSyllabusGuids(newCsAndSyId.Item1, newCsAndSyId.Item2);
            coursesAndInitialSelectedSyllabusNumbers.Value = new Tuple<Tuple<CourseRecord, int>, FSharpList<Tuple<CourseRecord, int>>>(
                new Tuple<CourseRecord, int>(newCs, newSyIndex), allOthers);
        }

        public void ChangePrimarySyllabus(int syllabusNumber)
        {
            var currCsAndSyIndices = coursesAndInitialSelectedSyllabusNumbers.Value;
            var otherCS_SyIndices = currCsAndSyIndices.Item2;
            var currCS = currCsAndSyIndices.Item1.Item1;
            var currCourseSelectionStatus = Dictionary.getCourseSelectionStatus();
            // Only the current course's syllabus changes, and syllabusNumber must be a valid
            // SyllabusRecords index. The others are copied from the saved status, not from the
            // in-memory list.
            var newCourseSelectionStatus = new Model.CourseSelectionStatus(
                new Tuple<Guid, Guid>(currCS.Guid, currCS.SyllabusRecords[syllabusNumber].FolderGuid), currCourseSelectionStatus.OtherCoursesAndSyllabi);
            Dictionary.saveCourseSelectionStatus(newCourseSelectionStatus);
            var currCsAndSyId = newCourseSelectionStatus.CurrentCourseAndSyllabusId;
            SearchVM.UpdateCourseAndSyllabusGuids(currCsAndSyId.Item1, currCsAndSyId.Item2);
            coursesAndInitialSelectedSyllabusNumbers.Value = new Tuple<Tuple<CourseRecord, int>, FSharpList<Tuple<CourseRecord, int>>>(
                new Tuple<CourseRecord, int>(currCS, syllabusNumber), otherCS_SyIndices);
        }

        void IDisposable.Dispose()
        {
            disposables.Dispose();
        }

        /// <summary>
        /// Each subscription goes into disposables, so Dispose ends it.
        /// </summary>
        internal void bind<T>(FSharpFunc<T, Unit> f, ISignal<T> s)
        {
            disposables.Add(FSUtils.Signal2.bind(f, s));
        }

        internal Tuple<Tuple<CourseRecord, int>, FSharpList<Tuple<CourseRecord, int>>> getCoursesAndInitialSelectedSyllabusNumbers(CourseRecord[] coursesAccessible)
        {
            var selectionStatus = Dictionary.getCourseSelectionStatus();
            FSharpFunc<Tuple<Guid, Guid>, FSharpOption<Tuple<CourseRecord, int>>> findAccessible = new CourseLookup.FindAccessibleSelection(coursesAccessible);
            var savedCurrent = CourseLookup.FindCourseWithSyllabus(coursesAccessible, selectionStatus.CurrentCourseAndSyllabusId);
            // If the saved current course is no longer accessible, the demo course at syllabus 0
            // is used instead, and FindCourse(...).Value assumes that coursesAccessible includes
            // it.
            var currCs_SyIndex = OptionModule.IsSome(savedCurrent)
                ? savedCurrent.Value
                : new Tuple<CourseRecord, int>(CourseLookup.FindCourse(coursesAccessible, Dictionary.demoGuid).Value, 0);
            // Saved other entries whose course is no longer accessible are dropped.
            var savedOthers = ListModule.Choose(findAccessible, selectionStatus.OtherCoursesAndSyllabi);
            var remainingCourses = ListModule.Map(
                CourseLookup.WithFirstSyllabus.WithFirstSyllabusSelector,
                ListModule.Filter(new CourseLookup.NotInDictionary(savedOthers), ListModule.OfArray(coursesAccessible)));
            // The current course is removed first, and then DistinctBy keeps the first entry per
            // course guid, so saved entries come before newly added ones. Example: saved others [B
            // with syllabus 2], accessible A, B, C, and current A give B with 2, then C.
            var others = ListModule.DistinctBy(
                CourseLookup.SelectCourseGuid.CourseGuidSelector,
                ListModule.Filter(new CourseLookup.DiffersFromSelected(currCs_SyIndex), Operators.op_Append(savedOthers, remainingCourses)));
            return new Tuple<Tuple<CourseRecord, int>, FSharpList<Tuple<CourseRecord, int>>>(currCs_SyIndex, others);
        }
    }
}
