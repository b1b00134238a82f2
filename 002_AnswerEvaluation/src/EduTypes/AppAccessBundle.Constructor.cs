/*
 * Stores the bundle's identifier, name, description and course list as given, with no checks, and
 * exposes each one unchanged through a read-only property.
 */
using System;
using Microsoft.FSharp.Collections;

namespace EduTypes
{
    public partial class AppAccessBundle
    {
        public AppAccessBundle(Guid guid, string name, string description, FSharpList<CourseRecord> courseAccesses)
        {
            this.guid = guid;
            this.name = name;
            this.description = description;
            this.courseAccesses = courseAccesses;
        }

        public Guid Guid => guid;
        public string Name => name;
        public string Description => description;
        public FSharpList<CourseRecord> CourseAccesses => courseAccesses;
    }
}
