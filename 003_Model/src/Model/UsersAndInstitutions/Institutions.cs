/*
 * Defines immutable record types for an institution and for a user's status at one, plus mutable
 * Class and User objects. Institution and InstitutionalStatus implement structural equality,
 * hashing and ordering by walking their fields in a fixed order. InstitutionalStatus hands the
 * institution part of each of these to Institution's comparer-taking overloads, so a caller's
 * comparer reaches the nested fields. Class and User instead expose settable properties, sort by
 * names with an id tiebreak, and hash on id alone. Both Class and User throw ArgumentException
 * when compared with null or another type.
 */
using System;
using System.Collections;
using FSUtils;
using Microsoft.FSharp.Core;

namespace Model.UsersAndInstitutions
{
    /// <summary>
    /// Immutable institution record. All four fields take part in equality, ordering and hashing,
    /// including autoAddDomain, which has no public getter here.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Institution : IEquatable<Institution>, IStructuralEquatable, IComparable<Institution>, IComparable, IStructuralComparable
    {
        internal short institutionId;
        internal string institutionName;
        /// <summary>
        /// Only the constructor sets this field, and only the equality, comparison and hashing
        /// members read it.
        /// </summary>
        internal FSharpOption<string> autoAddDomain;
        internal FSharpOption<AuthenticationProvider> ssoProviderOpt;

        public Institution(short id, string name, FSharpOption<string> autoAddDomain, FSharpOption<AuthenticationProvider> sSOProviderOpt)
        {
            institutionId = id;
            institutionName = name;
            this.autoAddDomain = autoAddDomain;
            ssoProviderOpt = sSOProviderOpt;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public short Id
        {
            get { return institutionId; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Name
        {
            get { return institutionName; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpOption<AuthenticationProvider> SSOProviderOpt
        {
            get { return ssoProviderOpt; }
        }

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Orders by id numerically, then by name using ordinal comparison, then by the two options
        /// using F# generic comparison. A null argument returns 1, so this instance sorts after
        /// null.
        /// </summary>
        public int CompareTo(Institution obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // Three-way comparison written out: ids 3 and 7 give -1 at once, and the names are
            // never looked at.
            int r = institutionId < obj.institutionId ? -1 : (institutionId > obj.institutionId ? 1 : 0);
            if (r != 0)
            {
                return r;
            }
            r = string.CompareOrdinal(institutionName, obj.institutionName);
            if (r != 0)
            {
                return r;
            }
            r = LanguagePrimitives.GenericComparisonWithComparer(LanguagePrimitives.GenericComparer, autoAddDomain, obj.autoAddDomain);
            if (r != 0)
            {
                return r;
            }
            return LanguagePrimitives.GenericComparisonWithComparer(LanguagePrimitives.GenericComparer, ssoProviderOpt, obj.ssoProviderOpt);
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for a non-Institution argument; a null argument
            // passes through the cast and yields 1.
            return CompareTo((Institution)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(Institution), but the caller's comparer is passed into the
        /// option comparisons, which lets InstitutionalStatus forward its own comparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Institution other = (Institution)obj;
            if (other == null)
            {
                return 1;
            }
            int r = institutionId < other.institutionId ? -1 : (institutionId > other.institutionId ? 1 : 0);
            if (r != 0)
            {
                return r;
            }
            r = string.CompareOrdinal(institutionName, other.institutionName);
            if (r != 0)
            {
                return r;
            }
            r = LanguagePrimitives.GenericComparisonWithComparer(comp, autoAddDomain, other.autoAddDomain);
            if (r != 0)
            {
                return r;
            }
            return LanguagePrimitives.GenericComparisonWithComparer(comp, ssoProviderOpt, other.ssoProviderOpt);
        }

        /// <summary>
        /// Folds each field's hash into an accumulator as constant + fieldHash + (hash &lt;&lt; 6)
        /// + (hash &gt;&gt; 2), visiting the fields in reverse declaration order. Starting from 0,
        /// the first step is just the constant plus the hash of ssoProviderOpt. Equal instances
        /// hash equally because Equals checks the same four fields.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, ssoProviderOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.GenericHashWithComparer(comp, autoAddDomain) + ((hash << 6) + (hash >> 2)));
            // A null name contributes 0 instead of throwing.
            hash = -1640531527 + ((institutionName != null ? institutionName.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (institutionId.GetHashCode() + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The option fields are compared with the supplied comparer; null or any non-Institution
        /// gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            Institution other = obj as Institution;
            if (other == null)
            {
                return false;
            }
            return institutionId == other.institutionId &&
                string.Equals(institutionName, other.institutionName) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, autoAddDomain, other.autoAddDomain) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, ssoProviderOpt, other.ssoProviderOpt);
        }

        public bool Equals(Institution obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The name check uses ordinal string equality, which accepts nulls on either side; the
            // option fields use F# generic equality.
            return institutionId == obj.institutionId &&
                string.Equals(institutionName, obj.institutionName) &&
                LanguagePrimitives.GenericEqualityER(autoAddDomain, obj.autoAddDomain) &&
                LanguagePrimitives.GenericEqualityER(ssoProviderOpt, obj.ssoProviderOpt);
        }

        public override bool Equals(object obj)
        {
            Institution other = obj as Institution;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }

    [Serializable]
    public partial class Class : IComparable
    {
        /// <summary>
        /// Properties can be reassigned later, because each one has a public setter.
        /// </summary>
        public Class(string name, short institutionId, int id, bool adHoc)
        {
            this.name = name;
            this.institutionId = institutionId;
            this.id = id;
            this.adHoc = adHoc;
        }

        /// <summary>
        /// These are settable, so a Class stored in a hashed collection must not have its id
        /// changed afterwards, because GetHashCode depends on it.
        /// </summary>
        public string name { get; set; }
        public short institutionId { get; set; }
        public int id { get; set; }
        public bool adHoc { get; set; }

        /// <summary>
        /// Equal only when id, institution, name (ordinal) and the adHoc flag all match.
        /// </summary>
        public override bool Equals(object yobj)
        {
            Class that = yobj as Class;
            if (that != null)
            {
                return this.id == that.id
                    && this.institutionId == that.institutionId
                    && string.Equals(this.name, that.name)
                    && this.adHoc == that.adHoc;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes only id. This stays consistent with Equals, since equal instances always
            // share an id.
            return this.id.GetHashCode();
        }

        /// <summary>
        /// Sorts by name using culture-sensitive string comparison, then by id. This instance's
        /// name must be non-null, because the code calls CompareTo on it directly.
        /// </summary>
        int IComparable.CompareTo(object yobj)
        {
            Class that = yobj as Class;
            if (that != null)
            {
                int r = this.name.CompareTo(that.name);
                if (r == 0)
                {
                    r = this.id.CompareTo(that.id);
                }
                return r;
            }
            // Reached for null as well as for other types, because the as-cast turns both into
            // null.
            throw new ArgumentException("cannot compare values of different types", "yobj");
        }
    }

    [Serializable]
    public partial class User : IComparable
    {
        /// <summary>
        /// Properties are settable after construction, so equality and hash change if id is
        /// reassigned.
        /// </summary>
        public User(string lastName, int id, string firstName, string email)
        {
            this.lastName = lastName;
            this.id = id;
            this.firstName = firstName;
            this.email = email;
        }

        public string lastName { get; set; }
        public int id { get; set; }
        public string firstName { get; set; }
        public string email { get; set; }

        public string FullName
        {
            // Joins first and last name with one space. String concatenation treats a null part as
            // empty, so a missing first name leaves a leading space.
            get { return firstName + " " + lastName; }
        }

        /// <summary>
        /// Identity rests on id alone: two Users with the same id but different names or emails are
        /// equal.
        /// </summary>
        public override bool Equals(object yobj)
        {
            User that = yobj as User;
            if (that != null)
            {
                return that.id == this.id;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }

        /// <summary>
        /// Orders by last name, then first name, then id; users with identical names fall back to
        /// id order. Both name properties on this instance must be non-null.
        /// </summary>
        int IComparable.CompareTo(object yobj)
        {
            User that = yobj as User;
            if (that != null)
            {
                int r = this.lastName.CompareTo(that.lastName);
                if (r == 0)
                {
                    r = this.firstName.CompareTo(that.firstName);
                    if (r == 0)
                    {
                        r = this.id.CompareTo(that.id);
                    }
                }
                return r;
            }
            throw new ArgumentException("cannot compare values of different types", "yobj");
        }
    }

    /// <summary>
    /// Immutable pairing of an institution and a role. Its equality, ordering and hashing reuse
    /// Institution's own implementations and add the role.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class InstitutionalStatus : IEquatable<InstitutionalStatus>, IStructuralEquatable, IComparable<InstitutionalStatus>, IComparable, IStructuralComparable
    {
        internal Institution institutionValue;
        internal Role roleValue;

        public InstitutionalStatus(Institution institution, Role role)
        {
            institutionValue = institution;
            roleValue = role;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Institution Institution
        {
            get { return institutionValue; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Role Role
        {
            get { return roleValue; }
        }

        public override string ToString()
        {
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Compares institutions first, using the generic comparer, then roles. A null argument
        /// returns 1. institutionValue must be non-null, since its methods are called directly.
        /// </summary>
        public int CompareTo(InstitutionalStatus obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int r = institutionValue.CompareTo(obj.institutionValue, LanguagePrimitives.GenericComparer);
            if (r != 0)
            {
                return r;
            }
            return roleValue.CompareTo(obj.roleValue);
        }

        public int CompareTo(object obj)
        {
            // The cast throws for a non-InstitutionalStatus argument; null passes through the cast
            // and yields 1.
            return CompareTo((InstitutionalStatus)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            InstitutionalStatus other = (InstitutionalStatus)obj;
            if (other == null)
            {
                return 1;
            }
            // The caller's comparer is forwarded into Institution, so nested option fields are
            // compared with it too.
            int r = institutionValue.CompareTo(other.institutionValue, comp);
            if (r != 0)
            {
                return r;
            }
            return roleValue.CompareTo(other.roleValue);
        }

        /// <summary>
        /// Same mixing step as Institution.GetHashCode, taking the role first and then the
        /// institution, with the comparer forwarded to the institution.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + (roleValue.GetHashCode() + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (institutionValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            InstitutionalStatus other = obj as InstitutionalStatus;
            if (other == null)
            {
                return false;
            }
            // Institution equality runs first; the role check runs only when the institutions
            // match.
            return institutionValue.Equals(other.institutionValue, comp) &&
                roleValue == other.roleValue;
        }

        public bool Equals(InstitutionalStatus obj)
        {
            if (obj == null)
            {
                return false;
            }
            return institutionValue.Equals(obj.institutionValue) &&
                roleValue == obj.roleValue;
        }

        public override bool Equals(object obj)
        {
            InstitutionalStatus other = obj as InstitutionalStatus;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }
}
