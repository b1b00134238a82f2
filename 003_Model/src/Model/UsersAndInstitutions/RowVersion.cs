/*
 * Wraps the raw bytes of a row version.
 */
using System;

namespace Model.UsersAndInstitutions
{
    [Serializable]
    public partial class RowVersion
    {
        internal byte[] data;
    }

}
