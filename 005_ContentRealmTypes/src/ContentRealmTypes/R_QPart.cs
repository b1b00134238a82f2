/*
 * Holds one question part as a Realm object whose parsed pieces are stored as compressed bytes,
 * which ToQPart decodes back into a Questions.QPart.
 */
namespace ContentRealmTypes
{
    using Realms;
    using QP = Questions.QPart;
    using Microsoft.FSharp.Core;


    public class R_QPart : RealmObject
    {
        public string TeX { get; set; }

        public byte[] QPSerialization { get; set; }
        
        public string Hint { get; set; }

        public byte[] SSListSerialization { get; set; }
        
        public double Marks { get; set; }
        
        /// <summary>
        /// A null Hint becomes None, but Marks is always wrapped in Some.
        /// </summary>
        public QP ToQPart() =>
            new QP(TeX, 
                   Serialization.Questions.δQP(Compression.DecompressAndDecode(QPSerialization)),
                   OptionModule.OfObj(Hint), 
                   Serialization.Questions.δSSList(Compression.DecompressAndDecode(SSListSerialization)),
                   FSharpOption<double>.Some(Marks));
    }
}
