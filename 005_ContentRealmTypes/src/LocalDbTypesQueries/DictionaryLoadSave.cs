using System;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Realms;
using GeneralRealmTypes;

namespace LocalDbTypesQueries
{
    /// <summary>
    /// The local key/value store: one R_DictionaryRecord per DictionaryKey in General.realm, holding
    /// the compressed CBOR bytes of the value.
    /// </summary>
    public static class DictionaryLoadSave
    {
        /// <summary>
        /// Some bytes replace whatever the key held; None clears the key.
        /// </summary>
        public static void SaveToDictionary(Model.DictionaryKey key, FSharpOption<byte[]> serializationOpt)
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                realm.Write(() =>
                {
                    if (serializationOpt == null)
                    {
                        var record = realm.Find<R_DictionaryRecord>((int)key);
                        if (record != null) realm.Remove(record);
                    }
                    else
                        realm.Add(R_DictionaryRecord.Create((int)key, serializationOpt.Value), true);
                });
            }
        }

        /// <summary>
        /// None when nothing is stored under the key.
        /// </summary>
        public static FSharpOption<byte[]> LoadFromDictionary(Model.DictionaryKey key)
        {
            using (var realm = GeneralConfig.GetRealm())
            {
                var record = realm.Find<R_DictionaryRecord>((int)key);
                return record == null ? FSharpOption<byte[]>.None : FSharpOption<byte[]>.Some(record.Serialization);
            }
        }

        /// <summary>
        /// Reads the key and decodes it: the bytes are decompressed to CBOR, then handed to the
        /// deserializer. None when nothing is stored.
        /// </summary>
        public static FSharpOption<a> getFromDictionary<a>(Model.DictionaryKey key, FSharpFunc<CBORObject, a> deserializer) =>
            OptionModule.Map(
                FuncConvert.FromFunc<byte[], a>(bytes => deserializer.Invoke(Compression.DecompressAndDecode(bytes))),
                LoadFromDictionary(key));

        /// <summary>
        /// Clears the key; a key with nothing stored is left as it is.
        /// </summary>
        public static void DeleteFromDictionarySafe(Model.DictionaryKey key) =>
            SaveToDictionary(key, FSharpOption<byte[]>.None);
    }
}
