/*
 * Converts a Questions.Test to a seven-slot CBOR array and back, with slot positions fixed as
 * guid, title, items, tags, description, optional creator id and optional inst id. σTest and δTest
 * must agree on that order. Small FSharpFunc subclasses wrap per-element conversions, and each
 * keeps one shared instance. Those instances are passed to the Core helpers for sequences, lists
 * and options. A TestItem is read as a two-element array: a case number, then its payload.
 */
#pragma warning disable 1591

namespace Serialization
{
    using System;
    using System.Collections.Immutable;

    static public partial class Tests{
        /// <summary>
        /// Element 0 picks the case and element 1 is handed to that case's decoder. For example,
        /// [1, x] yields NewRQL(RandomQuestions.δRQL(x)), and [0, x] yields NewQ. Any other case
        /// number throws MatchFailureException.
        /// </summary>
        public static global::Questions.TestItem δTestItem(PeterO.Cbor.CBORObject cbor){
            var n0 = cbor[0]; var n1 = cbor[1];
            switch (n0.AsInt32()){
                case 0: return global::Questions.TestItem.NewQ(Questions.δQuestion(n1));
                case 1: return global::Questions.TestItem.NewRQL(RandomQuestions.δRQL(n1));
                default: throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Models\\Serialization\\SerializationForTests.fs", 20, 14);
            }
        }
    }

    public static partial class Tests
    {
        /// <summary>
        /// The array positions are the stored format. δTest reads indices 0 to 6 in this same
        /// order, so reordering or inserting a slot here without the matching change there breaks
        /// decoding of existing data.
        /// </summary>
        public static PeterO.Cbor.CBORObject σTest(global::Questions.Test test)
        {
            return PeterO.Cbor.CBORObject.FromObject(new PeterO.Cbor.CBORObject[7]
            {
                PeterO.Cbor.CBORObject.FromObject(test.Guid),
                PeterO.Cbor.CBORObject.FromObject(test.Title),
                Core.σFromSeq(TestItemEncoder.TestItemEncoderInstance, test.Items),
                Core.σFromList(TagEncoder.TagEncoderInstance, test.Tags),
                PeterO.Cbor.CBORObject.FromObject(test.Description),
                Core.σOpt(IntEncoder.IntEncoderInstance, test.CreatedByUser),
                Core.σOpt(ShortEncoder.ShortEncoderInstance, test.InstId)
            });
        }
        public static global::Questions.Test δTest(PeterO.Cbor.CBORObject a)
        {
            // Items come back as an immutable array and tags as a list, matching the Test
            // constructor. Slots 5 and 6 go through δOpt with the int and short decoders,
            // mirroring the σOpt calls in σTest.
            return new global::Questions.Test(a[0].ToObject<System.Guid>(), a[1].AsString(), Core.δToImmArray(TestItemDecoder.TestItemDecoderInstance, a[2]), Core.δToList(TagDecoder.TagDecoderInstance, a[3]), a[4].AsString(), Core.δOpt(IntDecoder.IntDecoderInstance, a[5]), Core.δOpt(ShortDecoder.ShortDecoderInstance, a[6]));
        }
        [System.Serializable]
        internal sealed class TestItemEncoder : Microsoft.FSharp.Core.FSharpFunc<global::Questions.TestItem, PeterO.Cbor.CBORObject>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TestItemEncoder() { }
            /// <summary>
            /// Wraps σTestItem as an F# function value so it can be passed to Core.σFromSeq.
            /// </summary>
            public override PeterO.Cbor.CBORObject Invoke(global::Questions.TestItem _arg1)
            {
                return σTestItem(_arg1);
            }
            /// <summary>
            /// The encoder is stateless, so this one instance serves every call instead of
            /// allocating per use.
            /// </summary>
            internal static readonly TestItemEncoder TestItemEncoderInstance = new TestItemEncoder();
        }
        [System.Serializable]
        internal sealed class TagEncoder : Microsoft.FSharp.Core.FSharpFunc<EduTypes.Tag, PeterO.Cbor.CBORObject>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TagEncoder() { }
            public override PeterO.Cbor.CBORObject Invoke(EduTypes.Tag o)
            {
                // A Tag is stored as its underlying integer, so renumbering enum members changes
                // the meaning of values already written.
                return PeterO.Cbor.CBORObject.FromObject((int)o);
            }
            internal static readonly TagEncoder TagEncoderInstance = new TagEncoder();
        }
        [System.Serializable]
        internal sealed class IntEncoder : Microsoft.FSharp.Core.FSharpFunc<int, PeterO.Cbor.CBORObject>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal IntEncoder() { }
            public override PeterO.Cbor.CBORObject Invoke(int i)
            {
                return PeterO.Cbor.CBORObject.FromObject(i);
            }
            internal static readonly IntEncoder IntEncoderInstance = new IntEncoder();
        }
        [System.Serializable]
        internal sealed class ShortEncoder : Microsoft.FSharp.Core.FSharpFunc<short, PeterO.Cbor.CBORObject>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ShortEncoder() { }
            public override PeterO.Cbor.CBORObject Invoke(short i)
            {
                return PeterO.Cbor.CBORObject.FromObject(i);
            }
            internal static readonly ShortEncoder ShortEncoderInstance = new ShortEncoder();
        }
        [System.Serializable]
        internal sealed class TestItemDecoder : Microsoft.FSharp.Core.FSharpFunc<PeterO.Cbor.CBORObject, global::Questions.TestItem>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TestItemDecoder() { }
            public override global::Questions.TestItem Invoke(PeterO.Cbor.CBORObject cbor)
            {
                return δTestItem(cbor);
            }
            internal static readonly TestItemDecoder TestItemDecoderInstance = new TestItemDecoder();
        }
        [System.Serializable]
        internal sealed class TagDecoder : Microsoft.FSharp.Core.FSharpFunc<PeterO.Cbor.CBORObject, EduTypes.Tag>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TagDecoder() { }
            public override EduTypes.Tag Invoke(PeterO.Cbor.CBORObject v)
            {
                // A C# enum cast does not check membership, so an integer that matches no Tag
                // member still decodes without error.
                return ((EduTypes.Tag)v.AsInt32());
            }
            internal static readonly TagDecoder TagDecoderInstance = new TagDecoder();
        }
        [System.Serializable]
        internal sealed class IntDecoder : Microsoft.FSharp.Core.FSharpFunc<PeterO.Cbor.CBORObject, int>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal IntDecoder() { }
            public override int Invoke(PeterO.Cbor.CBORObject cb)
            {
                // Used for the creator id in slot 5.
                return cb.AsInt32();
            }
            internal static readonly IntDecoder IntDecoderInstance = new IntDecoder();
        }
        [System.Serializable]
        internal sealed class ShortDecoder : Microsoft.FSharp.Core.FSharpFunc<PeterO.Cbor.CBORObject, short>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ShortDecoder() { }
            public override short Invoke(PeterO.Cbor.CBORObject cb)
            {
                // ToInt16Checked throws when the number falls outside the short range rather than
                // wrapping. For example, 40000 fails, while 300 decodes as 300.
                return cb.AsNumber().ToInt16Checked();
            }
            internal static readonly ShortDecoder ShortDecoderInstance = new ShortDecoder();
        }
    }
}
