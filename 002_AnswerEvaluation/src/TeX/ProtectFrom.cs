/*
 * Declares an internal enum whose members run from -1 to 4 in declared order, with Everything at
 * 0.
 */
using System;
using Microsoft.FSharp.Core;

namespace TeX {

[Serializable, CompilationMapping (SourceConstructFlags.ObjectType)]
internal enum ProtectFrom
{
    BeyondEverything = -1, Everything, ProductsPowersAndNegs,
    PowersAndNegs, Powers, Nothing
}

} // end namespace
