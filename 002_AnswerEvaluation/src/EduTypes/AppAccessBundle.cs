/*
 * Describes a named bundle of course accesses whose identity is its guid alone. Both Equals and
 * GetHashCode use only that field, so bundles with the same guid count as one key in hash-based
 * collections.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace EduTypes
{
	[Serializable]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public partial class AppAccessBundle
	{
		internal string name;

		internal Guid guid;

		internal string description;

		internal FSharpList<CourseRecord> courseAccesses;

		/// <summary>
		/// The bundle takes the course's guid, name and description, so it equals any other bundle
		/// that carries that course's guid.
		/// </summary>
		public static AppAccessBundle SingleCourse(CourseRecord cr)
		{
			return new AppAccessBundle(cr.guid, cr.name, cr.description, FSharpList<CourseRecord>.Cons(cr, FSharpList<CourseRecord>.Empty));
		}

		/// <summary>
		/// Equality looks only at guid; name, description and course list are ignored. A non-bundle
		/// argument, including null, returns false.
		/// </summary>
		public override bool Equals(object yObj)
		{
			if (yObj is AppAccessBundle)
			{
				AppAccessBundle appAccessBundle = yObj as AppAccessBundle;
				AppAccessBundle appAccessBundle2 = appAccessBundle;
				return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(appAccessBundle2.guid, guid);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			// Hashing only the guid keeps GetHashCode consistent with Equals.
			Guid guid = this.guid;
			return guid.GetHashCode();
		}
	}
}
