using System.IO;
using System.IO.Compression;
using PeterO.Cbor;

/// <summary>
/// Stored content and local records are CBOR compressed with Deflate. EncodeAndCompress and
/// DecompressAndDecode are the two directions of the same path.
/// </summary>
public static class Compression
{
    public static byte[] Compress(byte[] data)
    {
        using (var output = new MemoryStream())
        {
            using (var deflate = new DeflateStream(output, CompressionLevel.Optimal, leaveOpen: true))
                deflate.Write(data, 0, data.Length);
            return output.ToArray();
        }
    }

    public static byte[] Decompress(byte[] data)
    {
        using (var input = new MemoryStream(data))
        using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
        using (var output = new MemoryStream())
        {
            deflate.CopyTo(output);
            return output.ToArray();
        }
    }

    public static byte[] EncodeAndCompress(CBORObject cb) => Compress(cb.EncodeToBytes());

    public static CBORObject DecompressAndDecode(byte[] data) => CBORObject.DecodeFromBytes(Decompress(data));
}
