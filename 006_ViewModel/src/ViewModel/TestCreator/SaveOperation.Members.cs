/*
 * Adds a test for the _SaveOrCreate case and read-only access to SaveAs's stored guid and title.
 */
using System;

namespace ViewModel.TestCreator
{
	internal abstract partial class SaveOperation
	{
		/// <summary>
		/// This is true for any instance whose type is _SaveOrCreate or derives from it.
		/// </summary>
		internal bool IsSaveOrCreate => this is _SaveOrCreate;

		internal partial class SaveAs
		{
			internal Guid newGuid => _newGuid;
			internal string newTitle => _newTitle;
		}
	}
}
