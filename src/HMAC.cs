using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Makes random keys and signs or checks data with HMAC-SHA256.
/// </summary>
public class HMAC
{
    /// <summary>
    /// Fills byteNum bytes from the cryptographic random generator. A negative byteNum throws when
    /// the array is created.
    /// </summary>
    public static byte[] getRandomSecretKey(int byteNum)
    {
        byte[] Key = new byte[byteNum];

        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        rng.GetBytes(Key);
        rng = null;

        return Key;
    }
    /// <summary>
    /// The message is UTF-8 encoded before hashing. The 32-byte hash always comes back as a
    /// 44-character Base64 string.
    /// </summary>
    public static string SignFile(byte[] key, string message)
    {
        using (var hmac = new HMACSHA256(key))
        {
            var bytes = Encoding.UTF8.GetBytes(message);
            var hash = hmac.ComputeHash(bytes);
            return Convert.ToBase64String(hash);
        }
    }
    /// <summary>
    /// Expects the file to start with the 32-byte hash, followed by the signed content.
    /// FileMode.Open throws if the file does not exist.
    /// </summary>
    public static bool VerifyFile(byte[] key, string sourceFile)
    {
        // Initialize the keyed hash object.
        bool err = false;
        // HashSize is 256 bits, so storedHash is 32 bytes.
        using (HMACSHA256 hmac = new HMACSHA256(key))
        {
            // Create an array to hold the keyed hash value read from the file.
            byte[] storedHash = new byte[hmac.HashSize / 8];//HashSize = bit
            // Create a FileStream for the source file.
            using (FileStream inStream = new FileStream(sourceFile, FileMode.Open))
            {
                // Read in the storedHash.
                inStream.Read(storedHash, 0, storedHash.Length);
                // Compute the hash of the remaining contents of the file.
                // The stream is properly positioned at the beginning of the content,
                // immediately after the stored hash value.
                byte[] computedHash = hmac.ComputeHash(inStream);
                // compare the computed hash with the stored value
                for (int i = 0; i < storedHash.Length; i++)
                {
                    if (computedHash[i] != storedHash[i])
                    {
                        err = true;
                    }
                }
            }
        }
        if (err)
        {
            Console.WriteLine("Hash values differ! Signed file has been tampered with!");
            return false;
        }
        else
        {
            Console.WriteLine("Hash values agree -- no tampering occurred.");
            return true;
        }
    }

}
