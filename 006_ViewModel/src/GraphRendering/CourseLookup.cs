/*
 * Looks up courses and their syllabi in an array of accessible CourseRecord values and supplies
 * the small F# function objects that finds, filters and maps over those records use. FindCourse
 * matches a course by Guid, and FindCourseWithSyllabus chains it with ResolveSyllabusIndex to turn
 * a (course Guid, syllabus Guid) key into a (course, syllabus index) pair. The other closures
 * compare such pairs by whole record or by Guid, project them to Guid keys, or store freshly
 * loaded courses in a CourseSelectionVM cell. Closures that capture values keep them in public
 * fields, and the stateless ones expose one shared static instance.
 */
using System;
using System.Runtime.CompilerServices;
using ViewModel.HomeVM;
using EduTypes;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using LocalDb;
using LocalDbTypesQueries;

namespace GraphRendering
{
    internal static class CourseLookup
    {
        /// <summary>
        /// Returns Some of the first record in array order whose Guid equals courseGuid, or None
        /// when nothing matches.
        /// </summary>
        internal static FSharpOption<CourseRecord> FindCourse(CourseRecord[] coursesAccessible, Guid courseGuid)
        {
            return ArrayModule.TryFind(new CourseGuidMatches(courseGuid), coursesAccessible);
        }

        /// <summary>
        /// Worked case: if the course is found and its syllabi have FolderGuids A, B and C with
        /// syllabusGuid equal to B, the result is Some(course, 1). A missing course gives None, but
        /// a found course with a missing syllabus still gives Some(course, 0).
        /// </summary>
        internal static FSharpOption<Tuple<CourseRecord, int>> FindCourseWithSyllabus(CourseRecord[] coursesAccessible, Tuple<Guid, Guid> tupledArg)
        {
            var courseGuid = tupledArg.Item1;
            var syllabusGuid = tupledArg.Item2;
            // OptionModule.Map runs ResolveSyllabusIndex only when FindCourse returned Some, so
            // None passes straight through.
            return OptionModule.Map(new ResolveSyllabusIndex(courseGuid, syllabusGuid), FindCourse(coursesAccessible, courseGuid));
        }

        [global::System.Serializable]
        internal sealed class CoursesLoadedHandler : FSharpFunc<CourseRecord[], Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public CourseSelectionVM @this;
            public override Unit Invoke(CourseRecord[] crs)
            {
                @this.coursesAndInitialSelectedSyllabusNumbers.Value = @this.getCoursesAndInitialSelectedSyllabusNumbers(crs);
                // F# represents the single Unit value as null, so returning null is the normal
                // result here.
                return null;
            }
        }

        /// <summary>
        /// True when the pair's course equals the captured course under F# generic equality, which
        /// compares the records themselves rather than only their Guids. The syllabus index is
        /// ignored.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MatchesCourse : FSharpFunc<Tuple<CourseRecord, int>, bool>
        {
            public CourseRecord course;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MatchesCourse(CourseRecord course)
            {
                this.course = course;
            }

            public override bool Invoke(Tuple<CourseRecord, int> tupledArg)
            {
                var c = tupledArg.Item1;
                var _i = tupledArg.Item2;
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(c, course);
            }
        }

        /// <summary>
        /// The exact negation of MatchesCourse: it keeps every pair whose course record is not
        /// equal to the captured one.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DiffersFromCourse : FSharpFunc<Tuple<CourseRecord, int>, bool>
        {
            public CourseRecord course;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DiffersFromCourse(CourseRecord course)
            {
                this.course = course;
            }

            public override bool Invoke(Tuple<CourseRecord, int> tupledArg)
            {
                var c = tupledArg.Item1;
                var _i = tupledArg.Item2;
                return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(c, course);
            }
        }

        /// <summary>
        /// Builds a (course Guid, syllabus FolderGuid) key, the same shape FindCourseWithSyllabus
        /// takes. The index si reads from the SyllabusRecords list, so it must lie inside that list
        /// or the lookup throws.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CourseSyllabusKey : FSharpFunc<Tuple<CourseRecord, int>, Tuple<Guid, Guid>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CourseSyllabusKey()
            {
            }

            public override Tuple<Guid,Guid> Invoke(Tuple<CourseRecord, int> tupledArg)
            {
                var c = tupledArg.Item1;
                var si = tupledArg.Item2;
                return new Tuple<Guid, Guid>(c.Guid, c.SyllabusRecords[si].FolderGuid);
            }

            /// <summary>
            /// It captures nothing, so one shared instance serves every caller.
            /// </summary>
            internal static readonly CourseSyllabusKey CourseSyllabusKeySelector = new CourseSyllabusKey();
        }

        /// <summary>
        /// Fixes the accessible array so that a (course Guid, syllabus Guid) key alone can be
        /// resolved through FindCourseWithSyllabus.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FindAccessibleSelection : FSharpFunc<Tuple<Guid, Guid>, FSharpOption<Tuple<CourseRecord, int>>>
        {
            public CourseRecord[] coursesAccessible;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FindAccessibleSelection(CourseRecord[] coursesAccessible)
            {
                this.coursesAccessible = coursesAccessible;
            }

            public override FSharpOption<Tuple<CourseRecord, int>> Invoke(Tuple<Guid, Guid> tupledArg)
            {
                return FindCourseWithSyllabus(coursesAccessible, tupledArg);
            }
        }

        /// <summary>
        /// Pairs a course with index 0, its first syllabus. A course with no syllabi would make the
        /// pair fail later in CourseSyllabusKey.
        /// </summary>
        [global::System.Serializable]
        internal sealed class WithFirstSyllabus : FSharpFunc<CourseRecord, Tuple<CourseRecord, int>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal WithFirstSyllabus()
            {
            }

            public override Tuple<CourseRecord, int> Invoke(CourseRecord c)
            {
                return new Tuple<CourseRecord, int>(c, 0);
            }

            internal static readonly WithFirstSyllabus WithFirstSyllabusSelector = new WithFirstSyllabus();
        }

        /// <summary>
        /// Compares only course Guids, unlike MatchesCourse, so a record whose other fields changed
        /// still counts as the same course.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CourseGuidMatchesTuple : FSharpFunc<Tuple<CourseRecord, int>, bool>
        {
            public CourseRecord Candidate;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CourseGuidMatchesTuple(CourseRecord c)
            {
                this.Candidate = c;
            }

            public override bool Invoke(Tuple<CourseRecord, int> tupledArg)
            {
                var c = tupledArg.Item1;
                var _i = tupledArg.Item2;
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(c.Guid, Candidate.Guid);
            }
        }

        /// <summary>
        /// True for a course whose Guid appears in no pair of the captured list. An empty list lets
        /// every course pass.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NotInDictionary : FSharpFunc<CourseRecord, bool>
        {
            public FSharpList<Tuple<CourseRecord, int>> coursesAndSyllabiInDictionary;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NotInDictionary(FSharpList<Tuple<CourseRecord, int>> coursesAndSyllabiInDictionary)
            {
                this.coursesAndSyllabiInDictionary = coursesAndSyllabiInDictionary;
            }

            public override bool Invoke(CourseRecord c)
            {
                // A new Guid predicate is built for each course tested, and Exists stops at the
                // first match.
                return !ListModule.Exists(new CourseGuidMatchesTuple(c), coursesAndSyllabiInDictionary);
            }
        }

        [global::System.Serializable]
        internal sealed class SelectCourseGuid : FSharpFunc<Tuple<CourseRecord, int>, Guid>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SelectCourseGuid()
            {
            }

            public override Guid Invoke(Tuple<CourseRecord, int> tupledArg)
            {
                var c = tupledArg.Item1;
                var _i = tupledArg.Item2;
                return c.Guid;
            }

            internal static readonly SelectCourseGuid CourseGuidSelector = new SelectCourseGuid();
        }

        /// <summary>
        /// Compares only course Guids, so a pair for the selected course is rejected even when its
        /// syllabus index differs from the selected one.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DiffersFromSelected : FSharpFunc<Tuple<CourseRecord, int>, bool>
        {
            public Tuple<CourseRecord, int> selected;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DiffersFromSelected(Tuple<CourseRecord, int> selected)
            {
                this.selected = selected;
            }

            public override bool Invoke(Tuple<CourseRecord, int> tupledArg)
            {
                var c = tupledArg.Item1;
                var _i = tupledArg.Item2;
                return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(c.Guid, selected.Item1.Guid);
            }
        }

        /// <summary>
        /// Predicate used by FindCourse.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CourseGuidMatches : FSharpFunc<CourseRecord, bool>
        {
            public Guid courseGuid;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CourseGuidMatches(Guid courseGuid)
            {
                this.courseGuid = courseGuid;
            }

            public override bool Invoke(CourseRecord c)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(c.Guid, courseGuid);
            }
        }

        /// <summary>
        /// Syllabi are identified by their FolderGuid, not by any other field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SyllabusGuidMatches : FSharpFunc<SyllabusRecord, bool>
        {
            public Guid syllabusGuid;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SyllabusGuidMatches(Guid syllabusGuid)
            {
                this.syllabusGuid = syllabusGuid;
            }

            public override bool Invoke(SyllabusRecord  sr)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(sr.FolderGuid, syllabusGuid);
            }
        }

        [global::System.Serializable]
        internal sealed class ResolveSyllabusIndex : FSharpFunc<CourseRecord, Tuple<CourseRecord, int>>
        {
            public Guid courseGuid;
            public Guid syllabusGuid;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ResolveSyllabusIndex(Guid courseGuid, Guid syllabusGuid)
            {
                this.courseGuid = courseGuid;
                this.syllabusGuid = syllabusGuid;
            }

            public override Tuple<CourseRecord, int> Invoke(CourseRecord course)
            {
                // Gives the position of the first syllabus whose FolderGuid matches. The F# None
                // option is null, so the test below checks for null.
                FSharpOption<int> matchValue = ListModule.TryFindIndex(new SyllabusGuidMatches(syllabusGuid), course.SyllabusRecords);
                if (matchValue == null)
                {
                    // The missing syllabus is only logged. The course is still returned with index
                    // 0, so callers never see None for a course that exists.
                    Log.Error($"Unable to find syllabus {syllabusGuid.ToString("D")} for course {course.Name}:{courseGuid}");
                    return new Tuple<CourseRecord, int>(course, 0);
                }
                else
                {
                    var v = matchValue.Value;
                    return new Tuple<CourseRecord, int>(course, v);
                }
            }
        }
    }
}
