/*
 * Compresses and decompresses byte arrays with raw Deflate, so output from CompressToByte can be
 * read back by DecompressToByte or, if it holds text, by DecompressToString. Each method catches
 * its own exceptions, logs them through Unity and returns null instead of throwing. The methods
 * share no state, so they can be called in any order.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace Assets.Scripts
{
    public static class Compression
    {
        #region custom_methods
        public static byte[] CompressToByte(byte[] data)
        {
            byte[] result = null;
            if (data != null)
            {
                try
                {
                    MemoryStream outputStream = new MemoryStream();
                    // The stream is left open so outputStream can still be read after the
                    // compressor is closed.
                    using (DeflateStream Compressor = new DeflateStream(outputStream, System.IO.Compression.CompressionLevel.Optimal, true))
                    {
                        Compressor.Write(data, 0, data.Length);
                        // Closing flushes the final Deflate block; calling ToArray before this
                        // would return truncated output.
                        Compressor.Close();
                        result = outputStream.ToArray();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("CompressToByte failed " + e);
                }
            }
            return result;
        }

        public static byte[] DecompressToByte(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            byte[] result = null;

            try
            {
                MemoryStream outputStream = new MemoryStream();
                // If data is not valid Deflate content, reading throws and the catch returns null,
                // so callers must check for null.
                using (DeflateStream Decompressor = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
                {
                    Decompressor.CopyTo(outputStream);
                    Decompressor.Close();
                    outputStream.Seek(0, SeekOrigin.Begin);
                    result = outputStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("DecompressToByte failed " + ex);
                result = null;
            }
            return result;
        }

        public static string DecompressToString(byte[] data, int dataSize)
        {
            string result = string.Empty;
            // Null data or a non-positive dataSize returns an empty string, while a decompression
            // failure returns null.
            if (data != null && dataSize > 0)
            {
                try
                {
                    // Only the first dataSize bytes of data are decompressed, so a buffer larger
                    // than its payload can be passed directly.
                    using (DeflateStream Decompressor = new DeflateStream(new MemoryStream(data, 0, dataSize), CompressionMode.Decompress, true))
                    {
                        using (StreamReader Sr = new StreamReader(Decompressor))
                        {
                            result = Sr.ReadToEnd();
                            Decompressor.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning(string.Format("{0} DecompressToString failed {1}", Time.fixedTime, e));
                    result = null;
                }
            }
            return result;
        }

        #endregion
    }
}
