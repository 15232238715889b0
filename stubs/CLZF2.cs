// Stand-in for the CLZF2 compression library: hands the work on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

public static class CLZF2
{
    /// <summary>
    /// Writes Deflate data, not the real library's LZF format.
    /// </summary>
    public static byte[] Compress(byte[] input)
    {
        var output = new MemoryStream();
        using (var deflate = new DeflateStream(output, CompressionLevel.Optimal))
            deflate.Write(input, 0, input.Length);
        return output.ToArray();
    }

    public static byte[] Decompress(byte[] input)
    {
        var output = new MemoryStream();
        using (var deflate = new DeflateStream(new MemoryStream(input), CompressionMode.Decompress))
            deflate.CopyTo(output);
        return output.ToArray();
    }
}
