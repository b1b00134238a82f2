/*
 * Reads and writes typed app values in a local key-value dictionary, keyed by DictionaryKey. Each
 * save pairs a key with an optional value and a CBOR serializer. saveToDictionary wraps the
 * serializer in SerializeFun and maps it over the option, so SaveToDictionary receives either
 * compressed CBOR bytes or None. Each read passes getFromDictionary a function that decodes a
 * CBORObject into the target type. The demo setup reads a stored syllabus choice, maps it to a
 * course/syllabus Guid pair, saves the resulting CourseSelectionStatus and returns it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using static LocalDbTypesQueries.DictionaryLoadSave;
using EduTypes;
using Model;
using static Model.Subscriptions;
using Model.UsersAndInstitutions;
using Serialization;
using static Serialization.Core;
using Serialization_Model = Serialization.Model;
using Questions;

namespace LocalDb {
    [RequireQualifiedAccess]
    public static partial class Dictionary {

        #region Utilities

        /// <summary>
        /// OptionModule.Map runs the serializer only for Some, so a None value reaches
        /// SaveToDictionary as None and no encoding or compression happens.
        /// </summary>
        internal static void saveToDictionary<a>(
            Model.DictionaryKey key,
            FSharpOption<a> valueOpt,
            FSharpFunc<a, CBORObject> serializer
        ) =>
            SaveToDictionary(key
                , OptionModule.Map<a, byte[]>(new SerializeFun<a>(serializer), valueOpt));

        // Serialises a value to CBOR and compresses the encoded bytes.
        [System.Serializable]
        internal sealed class SerializeFun<a> : FSharpFunc<a, byte[]> {

            /// <summary>
            /// Holds the per-type CBOR serializer that Invoke applies before encoding and
            /// compressing.
            /// </summary>
            public FSharpFunc<a, CBORObject> serializer;

            internal SerializeFun(FSharpFunc<a, CBORObject> serializer)
                => this.serializer = serializer;

            /// <summary>
            /// The value is turned into a CBORObject, encoded to bytes, and then compressed, so the
            /// stored bytes are compressed CBOR rather than plain CBOR.
            /// </summary>
            public override byte[] Invoke(a value) {
                var serialized = serializer.Invoke(value);
                var compressed = Compression.Compress(serialized.EncodeToBytes());
                return compressed;
            }
        }

        #endregion

        #region User

        /// <summary>
        /// Yields None when getFromDictionary returns None for the UserData key; otherwise δUser
        /// decodes the stored CBOR.
        /// </summary>
        public static FSharpOption<User> getUserData() =>
            getFromDictionary(DictionaryKey.UserData
                , FuncConvert.FromFunc<CBORObject, User>(Serialization.UsersAndInstitutions.δUser));

        /// <summary>
        /// Counterpart of getUserData under the same key; σUser must produce what δUser reads back.
        /// </summary>
        public static void saveUserData(FSharpOption<User> userOpt) =>
            saveToDictionary(DictionaryKey.UserData
                , userOpt
                , FuncConvert.FromFunc<User, CBORObject>(Serialization.UsersAndInstitutions.σUser)
            );

        #endregion

        #region InstitutionalStatus

        /// <summary>
        /// Decoded with δInstitutionalStatus, which must match σInstitutionalStatus used by the
        /// save below.
        /// </summary>
        public static FSharpOption<InstitutionalStatus> getCurrentInstitutionalStatus() =>
            getFromDictionary(DictionaryKey.CurrentInstitutionalStatus
                , FuncConvert.FromFunc<CBORObject, InstitutionalStatus>(
                    Serialization.UsersAndInstitutions.δInstitutionalStatus
                )
            );

        /// <summary>
        /// A None argument is passed through unchanged to SaveToDictionary.
        /// </summary>
        public static void saveCurrentInstitutionalStatus(
            FSharpOption<InstitutionalStatus> iso
        ) =>
            saveToDictionary(DictionaryKey.CurrentInstitutionalStatus, iso
                , FuncConvert.FromFunc<InstitutionalStatus, CBORObject>(
                    Serialization.UsersAndInstitutions.σInstitutionalStatus
                )
            );

        #endregion

        #region RowVersion

        /// <summary>
        /// saveRowVersion and saveActivityRowVersion share σRowVersion but write under separate
        /// keys, so the two versions are stored independently.
        /// </summary>
        public static void saveRowVersion(
            FSharpOption<RowVersion> rvo
        ) =>
            saveToDictionary(DictionaryKey.RowVersion, rvo
                , FuncConvert.FromFunc<RowVersion, CBORObject>(Serialization.Server.σRowVersion));

        public static void saveActivityRowVersion(
            FSharpOption<RowVersion> rvo
        ) =>
            saveToDictionary(DictionaryKey.ActivityRowVersion, rvo
                , FuncConvert.FromFunc<RowVersion, CBORObject>(Serialization.Server.σRowVersion));

        #endregion

        #region B2CData

        /// <summary>
        /// Yields None when nothing is stored under B2CData; otherwise δB2CData decodes it.
        /// </summary>
        public static FSharpOption<B2CData> getB2cData() =>
            getFromDictionary(DictionaryKey.B2CData
                , FuncConvert.FromFunc<CBORObject, B2CData>(Serialization.UsersAndInstitutions.δB2CData)
            );

        /// <summary>
        /// Uses σB2CData, the encoder paired with δB2CData in getB2cData.
        /// </summary>
        public static void saveB2CData(FSharpOption<B2CData> a0dOpt) =>
            saveToDictionary(DictionaryKey.B2CData
                , a0dOpt
                , FuncConvert.FromFunc<B2CData, CBORObject>(Serialization.UsersAndInstitutions.σB2CData)
            );

        #endregion

        #region Classes

        /// <summary>
        /// The stored CBOR list is decoded element by element with δClass via δToList and then put
        /// into an FSharpSet, so duplicate classes collapse into one entry.
        /// </summary>
        public static FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>, string>
        getInstitutionClasses() {
            var classesOption = getFromDictionary(
                DictionaryKey.ClassesOfInstitution,
                FuncConvert.FromFunc<CBORObject, FSharpSet<Model.UsersAndInstitutions.Class>>(
                    x => new FSharpSet<Model.UsersAndInstitutions.Class>(
                        Serialization.Core.δToList(
                            FuncConvert.FromFunc<CBORObject, Model.UsersAndInstitutions.Class>(
                                Serialization.UsersAndInstitutions.δClass
                            ),
                            x
                        )
                    )
                )
            );
            // At runtime an F# None option is null, so this check detects that nothing is stored
            // under the key and reports it as an Error.
            if (classesOption == null) return FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>, string>
                .NewError("No class data received yet.");
            var classesOpt = classesOption;
            return FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>, string>
                .NewOk(classesOpt.Value);
        }

        /// <summary>
        /// Same decoding as getInstitutionClasses but reads ClassesOfUser; both return the same
        /// error text, so the message alone does not show which key was missing.
        /// </summary>
        public static FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>, string>
        getUserClasses() {
            var classesOption = getFromDictionary(
                DictionaryKey.ClassesOfUser,
                FuncConvert.FromFunc<CBORObject, FSharpSet<Model.UsersAndInstitutions.Class>>(
                    x => new FSharpSet<Model.UsersAndInstitutions.Class>(
                        Serialization.Core.δToList(
                            FuncConvert.FromFunc<CBORObject, Model.UsersAndInstitutions.Class>(
                                Serialization.UsersAndInstitutions.δClass
                            ),
                            x
                        )
                    )
                )
            );
            if (classesOption == null) return FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>, string>
                .NewError("No class data received yet.");
            var classesOpt = classesOption;
            return FSharpResult<FSharpSet<Model.UsersAndInstitutions.Class>, string>
                .NewOk(classesOpt.Value);
        }

        #endregion

        #region Test_Assignments

        /// <summary>
        /// Always stores Some, even for an empty array, which is saved as an empty row rather than
        /// as a missing value.
        /// </summary>
        public static void saveTestAssignmentsAssignedToMe(ImmutableArray<TestAssignment> l) {
            saveToDictionary(DictionaryKey.TestsAssignedToMe
                , new FSharpOption<ImmutableArray<TestAssignment>>(l)
                // here we desugar the toRow subroutine into a lambda func.
                , FuncConvert.FromFunc<ImmutableArray<TestAssignment>, CBORObject>(ar => σFromRow<TestAssignment>(
                    FuncConvert.FromFunc<TestAssignment, CBORObject>(Serialization.Server.σTestAssignment), ar))
            );
        }

        #endregion

        #region Sample Exam

        /// <summary>
        /// Read from AnswerStore.LibraryInfo.LibraryGuid on each access; it is used as both course
        /// and syllabus id for the Demo case and as the fallback.
        /// </summary>
        public static System.Guid demoGuid { get => AnswerStore.LibraryInfo.LibraryGuid; }

        /// <summary>
        /// Stored as its Int32 value under DemoSyllabus and cast back on read, so reordering or
        /// inserting members changes what an already stored number means; stored 3 currently reads
        /// as Edexcel.
        /// </summary>
        public enum SyllabusEnum {
            None,
            AQA,
            OCRA,
            Edexcel,
            Demo,
            Further,
            GCSEHigher,
            CambridgeInternational,
            WJEC,
            OCRB,
            IBSAA,
            IBSAI,
            GCSEFoundation,
            Bristol
        }

        /// <summary>
        /// The Unit argument is ignored. The chosen course/syllabus pair plus an empty list forms
        /// the status, which is saved under CourseSelectionStatus, overwriting any previous value,
        /// and then returned.
        /// </summary>
        internal static CourseSelectionStatus initializeCourseSelectionStatusForDemo(Unit unitVar) {
            var noneSyllabusId = new System.Guid("abd3dae9-46aa-457f-a115-1efd095f35dc");
            var noneCourseId = new System.Guid("b382d530-cfe0-4bff-bcf3-de7b4b79e27c");
            var gcseCourseId = new System.Guid("034c5939-b23a-4c79-a5aa-717888374484");
            var ibCourseId = new System.Guid("94d72603-6f13-4e2e-b98c-456632486cd6");
            // The cast does not check the range, so any stored integer becomes a SyllabusEnum
            // value, including ones with no named member.
            var syOpt = getFromDictionary(
                        DictionaryKey.DemoSyllabus
                        , FuncConvert.FromFunc<CBORObject, SyllabusEnum>(cb => (SyllabusEnum)cb.AsInt32())
                    );
            // With nothing stored, the result is (demoGuid, demoGuid), the same as choosing
            // SyllabusEnum.Demo.
            var fromTo = syOpt == null
                ? System.Tuple.Create(demoGuid, demoGuid)
                : courseAndSyllabusOf(syOpt.Value);
            // The second argument starts as an empty list of Guid pairs.
            var css = new CourseSelectionStatus(fromTo, ListModule.Empty<System.Tuple<System.Guid, System.Guid>>());
            saveToDictionary(DictionaryKey.CourseSelectionStatus
                , new FSharpOption<CourseSelectionStatus>(css)
                , FuncConvert.FromFunc<CourseSelectionStatus, CBORObject>(Serialization.Model.σCourseSelectionStatus)
            );
            return css;

            // Returns a (course, syllabus) pair. Several syllabi share noneCourseId, the two GCSE
            // entries share gcseCourseId, and the two IB entries share ibCourseId.
            System.Tuple<System.Guid, System.Guid> courseAndSyllabusOf(SyllabusEnum syl) {
                switch (syl) {
                case SyllabusEnum.None:
                    return System.Tuple.Create(noneCourseId, noneSyllabusId);
                case SyllabusEnum.AQA:
                    return System.Tuple.Create(noneCourseId, new System.Guid("7cb49f37-ae8a-4bfa-b331-37e473bef57e"));
                case SyllabusEnum.OCRA:
                    return System.Tuple.Create(noneCourseId, new System.Guid("076ba5e5-859b-485f-8d63-18ff8a14d8ec"));
                case SyllabusEnum.Edexcel:
                    return System.Tuple.Create(noneCourseId, new System.Guid("52113ade-0dcd-4c5d-a1cc-ff8c85e3549a"));
                case SyllabusEnum.Demo:
                    return System.Tuple.Create(demoGuid, demoGuid);
                case SyllabusEnum.Further:
                    return System.Tuple.Create(new System.Guid("f9825e88-5db7-4cbf-8e1c-2473e60beeff"), new System.Guid("85459b87-ed8f-4bf3-b0bb-fd65a18ff764"));
                case SyllabusEnum.GCSEHigher:
                    return System.Tuple.Create(gcseCourseId, new System.Guid("f80b90c6-9bcf-4552-b59e-67585bd20709"));
                case SyllabusEnum.CambridgeInternational:
                    return System.Tuple.Create(noneCourseId, new System.Guid("c2a73c76-6d0e-4808-a03d-d91f2637e6a7"));
                case SyllabusEnum.WJEC:
                    return System.Tuple.Create(noneCourseId, new System.Guid("8e4a98c6-5a28-4e5d-84e5-a5d2afe60ddc"));
                case SyllabusEnum.OCRB:
                    return System.Tuple.Create(noneCourseId, new System.Guid("6ec6fb19-46d0-4b68-b009-ca311e24acfd"));
                case SyllabusEnum.IBSAA:
                    return System.Tuple.Create(ibCourseId, new System.Guid("5a136e98-58d1-4e7c-83c5-f282f352b711"));
                case SyllabusEnum.IBSAI:
                    return System.Tuple.Create(ibCourseId, new System.Guid("9c47b407-0315-445d-b22e-37bf91797e01"));
                case SyllabusEnum.GCSEFoundation:
                    return System.Tuple.Create(gcseCourseId, new System.Guid("88643828-2596-45a7-881f-40daf75f30a4"));
                case SyllabusEnum.Bristol:
                    return System.Tuple.Create(new System.Guid("e878a434-17f3-4461-b5fb-4390c0b1e6ae"), new System.Guid("d24d63e7-803e-4563-88ab-93c8dc691105"));
                }
                // Reached only for a value outside the named members, for example a stored 20 cast
                // to the enum, and it throws a MatchFailureException.
                throw new MatchFailureException(@"D:\a\1\s\AppStorage\LocalDbDictionary.fs", 143, 26);
            }
        }
        /// <summary>
        /// Always writes Some, replacing whatever status was stored before, including one created
        /// by initializeCourseSelectionStatusForDemo.
        /// </summary>
        public static void saveCourseSelectionStatus(CourseSelectionStatus css) {
            saveToDictionary(DictionaryKey.CourseSelectionStatus
                , new FSharpOption<CourseSelectionStatus>(css)
                , FuncConvert.FromFunc<CourseSelectionStatus, CBORObject>(Serialization.Model.σCourseSelectionStatus)
            );
        }

        #endregion

        #region Onboarding

        /// <summary>
        /// A missing key gives None, which DefaultValue turns into false.
        /// </summary>
        public static bool getHasSeenOnboarding() =>
            OptionModule.DefaultValue(false
                , getFromDictionary(DictionaryKey.HasSeenOnbaording
                    , FuncConvert.FromFunc<CBORObject, bool>(cb => cb.AsBoolean())));

        /// <summary>
        /// Stores the flag with CBORObject.FromObject, and getHasSeenOnboarding reads it back with
        /// AsBoolean under the same key.
        /// </summary>
        public static void saveHasSeenOnboarding(bool hasSeenOnboarding) =>
            saveToDictionary<bool>(DictionaryKey.HasSeenOnbaording
                , new FSharpOption<bool>(hasSeenOnboarding)
                , FuncConvert.FromFunc<bool, CBORObject>(b => CBORObject.FromObject(b))
            );

        #endregion Onboarding

    }
}
