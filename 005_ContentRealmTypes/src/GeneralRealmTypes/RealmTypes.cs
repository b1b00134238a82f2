/*
 * Defines a writable local Realm, General.realm, at schema version 3 with five stored classes.
 * Attempts and timed activities are not stored field by field but as compressed byte arrays.
 * Serialization σ functions with Compression.EncodeAndCompress build the record, and
 * Compression.DecompressAndDecode with the δ functions rebuild the model value, so both directions
 * must use matching pairs. Several records carry an IsSynced flag that the From methods take as an
 * argument. DeleteActivities clears the stored timed activities and also blanks the related
 * dictionary entry.
 */
using System;
using Realms;

namespace GeneralRealmTypes
{
    internal static class GeneralConfig
    {
        /// <summary>
        /// Realm expects SchemaVersion to be raised whenever these classes change; otherwise
        /// opening an existing file fails.
        /// </summary>
        public static RealmConfiguration Config = new RealmConfiguration("General.realm")
        {
            SchemaVersion = 3,
            ObjectClasses = new[] { typeof(R_DictionaryRecord), typeof(R_QPAttempt), typeof(R_RQLSampling), typeof(R_HintUsed), typeof(R_TimedActivity) }
        };

        public static Realm GetRealm() => Realm.GetInstance(Config);
    }
    
    class R_DictionaryRecord : RealmObject
    {
        [PrimaryKey]
        public int Key { get; set; } = 0;
        public byte[] Serialization { get; set; } = null;

        /// <summary>
        /// Builds an unmanaged record; it is only stored once added to a realm inside a write.
        /// </summary>
        public static R_DictionaryRecord Create(int key, byte[] serialization) => new R_DictionaryRecord { Key = key, Serialization = serialization};
    }

    class R_QPAttempt : RealmObject
    {
        /// <summary>
        /// Indexed but not a primary key, so many attempts may share one code.
        /// </summary>
        [Indexed]
        public int QuestionOrRQLCode { get; set; } = 0;
        public short PartNumber { get; set; } = 0;
        public byte[] ReplacementsSerialization { get; set; } = null; //nothing for Qs
        public DateTimeOffset TimeStamp { get; set; } = new DateTimeOffset();
        public byte[] ParsedAnsSerialization { get; set; } = null; // Reserialized, ready to be Q-evaluated
        public bool HintUsed { get; set; } = false;
        public bool IsSynced { get; set; } = false;

        internal Questions.QorSampledRQLAttempt ToQPAttempt()
        {
            // Decompresses and decodes the stored answer back into a QPAns.
            Questions.QPAns answ = Serialization.AnsAndEvals.δQpAns(Compression.DecompressAndDecode(ParsedAnsSerialization));
            // A non-null ReplacementsSerialization selects the RQL id, decoding its replacements.
            // A null one selects a plain question with the same code.
            return new Questions.QorSampledRQLAttempt(
                ReplacementsSerialization != null ? Questions.QorSampledRQLId.NewRQL(new Questions.RQLId(QuestionOrRQLCode, Serialization.RandomQuestions.δReplacements(Compression.DecompressAndDecode(ReplacementsSerialization)))) : Questions.QorSampledRQLId.NewQ(QuestionOrRQLCode),
                PartNumber,
                FSUtils.Instant.FromDateTimeOffset(TimeStamp),
                answ,
                HintUsed);
        }

        internal static R_QPAttempt FromQPAttempt(Questions.QorSampledRQLAttempt a, bool isSynced)
        {
            byte[] replacementsSerialization = null;
            // Only RQL ids carry replacements; for a plain question the field stays null, which is
            // exactly what ToQPAttempt reads back as a Q.
            if(a.QOrSampledRQLId is Questions.QorSampledRQLId.RQL r)
            {
                replacementsSerialization = Compression.EncodeAndCompress(Serialization.RandomQuestions.σReplacements(r.Item.Replacements));
            }
            return new R_QPAttempt()
            {
                QuestionOrRQLCode = a.QOrSampledRQLId.Code,
                PartNumber = a.PartNumber,
                ReplacementsSerialization = replacementsSerialization,
                TimeStamp = a.Timestamp.DTO,
                ParsedAnsSerialization = Compression.EncodeAndCompress(Serialization.AnsAndEvals.σQpAns(a.Answer)),
                HintUsed = a.HintUsed,
                IsSynced = isSynced
            };
        }
    }

    class R_RQLSampling : RealmObject
    {
        /// <summary>
        /// One row per RQL code, so storing a second sampling for that code hits the same key.
        /// </summary>
        [PrimaryKey, Indexed]
        public int RQLcode { get; set; } = 0;
        public byte[] ReplacementsSerialization { get; set; } = null;
    }

    class R_HintUsed : RealmObject
    {
        [Indexed]
        public int QuestionOrRQLCode { get; set; } = 0;
        /// <summary>
        /// Defaults to no value.
        /// </summary>
        public short? RqlItem { get; set; } = new Nullable<short>();
        public short PartNumber { get; set; } = 0;
        public DateTimeOffset Timestamp { get; set; } = new DateTimeOffset();
        public bool IsSynced { get; set; } = false;
    }

    class R_TimedActivity : RealmObject
    {
        /// <summary>
        /// Holds the activity's kind as an int next to the full serialization; ToTimedActivity
        /// ignores it and rebuilds everything from ActivitySerialization.
        /// </summary>
        public int ActivityEnum { get; set; } = 0;
        public byte[] ActivitySerialization { get; set; } = null;
        public DateTimeOffset ActivityTimestamp { get; set; } = new DateTimeOffset();
        public bool IsSynced { get; set; } = false;
        public Model.Activity.TimedActivity ToTimedActivity()
        {
            // Decompresses then decodes, the reverse of the encoding in FromTimedActivity.
            var activity = Serialization.Model.δActivity(Compression.DecompressAndDecode(ActivitySerialization));
            return new Model.Activity.TimedActivity(activity, FSUtils.Instant.FromDateTimeOffset(ActivityTimestamp));
        }

        public static R_TimedActivity FromTimedActivity(Model.Activity.TimedActivity ta, bool isSynced)
        {
            return new R_TimedActivity
            {
                ActivityEnum = (int)(ta.Activity.ToEnum),
                ActivitySerialization = Compression.EncodeAndCompress(Serialization.Model.σActivity(ta.Activity)),
                ActivityTimestamp = ta.Time.DTO,
                IsSynced = isSynced
            };
        }

        internal static void DeleteActivities()
        {
            // Opens its own realm instance, which the using block disposes afterwards.
            using (var realm = GeneralConfig.GetRealm())
            {
                // RemoveAll must run inside Write, since Realm allows changes only in a write
                // transaction.
                realm.Write(() => realm.RemoveAll<R_TimedActivity>());
                //it's useful to unset the dictionary saved value, just in case
                LocalDbTypesQueries.DictionaryLoadSave.SaveToDictionary(Model.DictionaryKey.SavedTimedActivity, Microsoft.FSharp.Core.FSharpOption<byte[]>.None);
            }
        }
    }
}
