/*
 * Compresses a string into gzip bytes and decompresses them back, as extension methods on string
 * and byte[]; a null input returns null in both directions.
 */
using System.IO;
using ICSharpCode.SharpZipLib.GZip;

public static class GZipExtensions
{
    public static byte[] GZip(this string text)
    {
        if (text == null) {
            return null;
        }

        using (Stream memoryStream = new MemoryStream()) {
            using (GZipOutputStream gZipOut = new GZipOutputStream(memoryStream)) {
                using (StreamWriter writer = new StreamWriter(gZipOut)) {
                    writer.Write(text);
                    writer.Flush();
                    // Flush pushes buffered characters into the gzip stream, and Finish writes the
                    // gzip trailer; without them the copied bytes would be incomplete.
                    gZipOut.Finish();

                    byte[] byteArray = new byte[memoryStream.Length];
                    // Writing left the position at the end, so rewind before copying the whole
                    // buffer.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    memoryStream.Read(byteArray, 0, byteArray.Length);
                    return byteArray;
                }
            }
        }
    }

    public static string GUnzip(this byte[] bytes)
    {
        if (bytes == null)
        {
            return null;
        }

        using (Stream memoryStream = new MemoryStream(bytes))
        {
            using (GZipInputStream gZipIn = new GZipInputStream(memoryStream))
            {
                using (StreamReader reader = new StreamReader(gZipIn))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
