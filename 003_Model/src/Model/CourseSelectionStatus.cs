using System;
using Microsoft.FSharp.Collections;

namespace Model
{
    /// <summary>
    /// Which course and syllabus the user works in now, as (course Guid, syllabus folder Guid), and
    /// the other courses and syllabi the user has chosen before.
    /// </summary>
    [Serializable]
    public class CourseSelectionStatus
    {
        internal Tuple<Guid, Guid> currentCourseAndSyllabusId;
        internal FSharpList<Tuple<Guid, Guid>> otherCoursesAndSyllabi;

        public CourseSelectionStatus(Tuple<Guid, Guid> currentCourseAndSyllabusId, FSharpList<Tuple<Guid, Guid>> otherCoursesAndSyllabi)
        {
            this.currentCourseAndSyllabusId = currentCourseAndSyllabusId;
            this.otherCoursesAndSyllabi = otherCoursesAndSyllabi;
        }

        public Tuple<Guid, Guid> CurrentCourseAndSyllabusId => currentCourseAndSyllabusId;
        public FSharpList<Tuple<Guid, Guid>> OtherCoursesAndSyllabi => otherCoursesAndSyllabi;
    }
}
