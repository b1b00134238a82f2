/*
 * Declares two serializable enums, one for initial subsection display and one for bullet or
 * numbered lists; the first member of each is 0, the default.
 */
using System;
using Microsoft.FSharp.Core;


namespace Document {

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum InitSubsectionDisplay
{
    HideAll, ShowFirst, ShowAll
}

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
public enum ListType
{
    Bullets, Numbered
}

} // end namespace
