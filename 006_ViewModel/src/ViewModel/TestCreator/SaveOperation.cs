/*
 * Represents a save request as one of two cases: a shared save-or-create value, or SaveAs carrying
 * a new Guid and title. Equality, hashing and ordering are written by hand around a case tag. The
 * tag check comes first, so save-or-create values equal each other and sort before any SaveAs,
 * while two SaveAs values are compared by Guid, then title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace ViewModel.TestCreator
{
	[Serializable]
	internal abstract partial class SaveOperation : IEquatable<SaveOperation>, IStructuralEquatable, IComparable<SaveOperation>, IComparable, IStructuralComparable
	{
		/// <summary>
		/// A single shared instance, handed out by SaveOrCreate.
		/// </summary>
		internal static readonly SaveOperation _unique_SaveOrCreate = new _SaveOrCreate();

		internal SaveOperation()
		{
		}

		internal static SaveOperation SaveOrCreate => _unique_SaveOrCreate;

		internal static SaveOperation NewSaveAs(Guid _newGuid, string _newTitle)
		{
			return new SaveAs(_newGuid, _newTitle);
		}

		/// <summary>
		/// The tag is 0 for save-or-create and 1 for SaveAs.
		/// </summary>
		private int CaseTag => this is SaveAs ? 1 : 0;

		public override string ToString()
		{
			return FSUtils.ToStr.anyToString(this);
		}

		public int CompareTo(SaveOperation obj)
		{
			return CompareTo(obj, LanguagePrimitives.GenericComparer);
		}

		public int CompareTo(object obj)
		{
			return CompareTo((SaveOperation)obj);
		}

		public int CompareTo(object obj, IComparer comp)
		{
			SaveOperation other = (SaveOperation)obj;
			// Null sorts below any instance.
			if (other == null)
			{
				return 1;
			}
			int thisTag = CaseTag;
			int otherTag = other.CaseTag;
			if (thisTag != otherTag)
			{
				// Different cases order by tag difference, e.g. a SaveAs (1) against
				// save-or-create (0) gives 1.
				return thisTag - otherTag;
			}
			if (this is SaveAs self)
			{
				SaveAs otherSaveAs = (SaveAs)other;
				int guidComparison = comp.Compare(self._newGuid, otherSaveAs._newGuid);
				if (guidComparison != 0)
				{
					return guidComparison;
				}
				// Titles break Guid ties by ordinal comparison, independent of culture.
				return string.CompareOrdinal(self._newTitle, otherSaveAs._newTitle);
			}
			return 0;
		}

		public int GetHashCode(IEqualityComparer comp)
		{
			if (this is SaveAs self)
			{
				int hash = 1;
				// The hash starts at 1 and folds in the title hash (0 for a null title), then the
				// Guid hash; save-or-create hashes to 0.
				hash = -1640531527 + ((self._newTitle != null ? self._newTitle.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
				hash = -1640531527 + (self._newGuid.GetHashCode() + ((hash << 6) + (hash >> 2)));
				return hash;
			}
			return 0;
		}

		public sealed override int GetHashCode()
		{
			return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		public bool Equals(object obj, IEqualityComparer comp)
		{
			// This forwards to the typed Equals, which compares the Guid and title directly.
			return Equals(obj as SaveOperation);
		}

		public bool Equals(SaveOperation obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (CaseTag != obj.CaseTag)
			{
				return false;
			}
			if (this is SaveAs self)
			{
				SaveAs other = (SaveAs)obj;
				return self._newGuid.Equals(other._newGuid) && string.Equals(self._newTitle, other._newTitle);
			}
			return true;
		}

		public sealed override bool Equals(object obj)
		{
			SaveOperation other = obj as SaveOperation;
			if (other != null)
			{
				return Equals(other);
			}
			return false;
		}

		[Serializable]
		internal class _SaveOrCreate : SaveOperation
		{
			internal _SaveOrCreate()
			{
			}
		}

		[Serializable]
		internal partial class SaveAs : SaveOperation
		{
			internal readonly Guid _newGuid;
			internal readonly string _newTitle;

			internal SaveAs(Guid _newGuid, string _newTitle)
			{
				this._newGuid = _newGuid;
				this._newTitle = _newTitle;
			}
		}
	}
}
