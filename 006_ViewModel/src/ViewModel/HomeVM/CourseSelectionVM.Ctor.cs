using Gjallarhorn;
using GraphRendering;

namespace ViewModel.HomeVM
{
    public partial class CourseSelectionVM
    {
        /// <summary>
        /// The selected course (with its syllabus) and the other accessible ones, worked out again
        /// each time the accessible courses change.
        /// </summary>
        public CourseSelectionVM()
        {
            disposables = new FSUtils.SimpleCD();
            coursesAndInitialSelectedSyllabusNumbers = Mutable.create(getCoursesAndInitialSelectedSyllabusNumbers(ServerComm.ServerCommData.CoursesAccessible.Value));
            bind(new CourseLookup.CoursesLoadedHandler { @this = this }, ServerComm.ServerCommData.CoursesAccessible);
        }
    }
}
