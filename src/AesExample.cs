using System;
using System.IO;
using System.Security.Cryptography;

public class AesExample {
	public AesExample() {
	}

	/// <summary>
	/// Encrypts a non-empty string to AES ciphertext bytes with the given key and IV. It throws
	/// ArgumentNullException for a null or empty argument, even when the argument is empty rather
	/// than null.
	/// </summary>
	public static byte[] EncryptStringToBytes_Aes(String plainText, byte[] Key, byte[] IV) {
		// Check arguments.
		if (plainText == null || plainText.Length <= 0) {
			throw new ArgumentNullException("plainText");
		}
		if (Key == null || Key.Length <= 0) {
			throw new ArgumentNullException("Key");
		}
		if (IV == null || IV.Length <= 0) {
			throw new ArgumentNullException("IV");
		}
		byte[] encrypted;
		
		// Create an AesManaged object
		// with the specified key and IV.
		using (AesManaged aesAlg = new AesManaged ()) {
			// AesManaged accepts only 16, 24 or 32 byte keys and a 16 byte IV. Any other length
			// throws here.
			aesAlg.Key = Key;
			aesAlg.IV = IV;
		
			// Create an encryptor to perform the stream transform.
			ICryptoTransform encryptor = aesAlg.CreateEncryptor (aesAlg.Key, aesAlg.IV);
		
			// Create the streams used for encryption.
			using (MemoryStream msEncrypt = new MemoryStream ()) {
				using (CryptoStream csEncrypt = new CryptoStream (msEncrypt, encryptor, CryptoStreamMode.Write)) {

					using (StreamWriter swEncrypt = new StreamWriter (csEncrypt)) {
						//Write all data to the stream.
						swEncrypt.Write (plainText);
						}
						// The ciphertext is read only after the writer and the crypto stream are
						// disposed, because disposing them flushes the final padded block.
						encrypted = msEncrypt.ToArray ();
					}
				}
			}
		// Return the encrypted bytes from the memory stream.
		return encrypted;
	}

	/// <summary>
	/// Reverses EncryptStringToBytes_Aes. It needs the same key and IV, and the argument checks
	/// match.
	/// </summary>
	public static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV) {
		// Check arguments.
		if (cipherText == null || cipherText.Length <= 0) {
			throw new ArgumentNullException("cipherText");
		}
		if (Key == null || Key.Length <= 0) {
			throw new ArgumentNullException("Key");
		}
		if (IV == null || IV.Length <= 0) {
			throw new ArgumentNullException("IV");
		}
		
		// Declare the string used to hold
		// the decrypted text.
		string plainText = null;
		
		// Create an AesManaged object
		// with the specified key and IV.
		using (AesManaged aesAlg = new AesManaged ()) {
			aesAlg.Key = Key;
			aesAlg.IV = IV;

			// Create a decrytor to perform the stream transform.
			ICryptoTransform decryptor = aesAlg.CreateDecryptor (aesAlg.Key, aesAlg.IV);

			// Create the streams used for decryption.
			using (MemoryStream msDecrypt = new MemoryStream (cipherText)) {

				// A wrong key, wrong IV or truncated ciphertext fails with a
				// CryptographicException while the stream is read.
				using (CryptoStream csDecrypt = new CryptoStream (msDecrypt, decryptor, CryptoStreamMode.Read)) {

					using (StreamReader srDecrypt = new StreamReader (csDecrypt)) {

						// Read the decrypted bytes from the decrypting stream
						// and place them in a string.
						plainText = srDecrypt.ReadToEnd ();
						}
					}
				}
			}
		
		return plainText;
	}
}
