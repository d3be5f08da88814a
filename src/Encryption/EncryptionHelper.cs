using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption
{
	/// <summary>
	/// AES-GCM over UTF-8 text. The AES key is derived from the key string with PBKDF2 and a random
	/// salt; the result is Base64 of salt, nonce, tag and ciphertext, in that order.
	/// </summary>
	public static class EncryptionHelper
	{
		private const int SALT_SIZE = 16;
		private const int NONCE_SIZE = 12;
		private const int TAG_SIZE = 16;
		private const int HEADER_SIZE = SALT_SIZE + NONCE_SIZE + TAG_SIZE;
		private const int KEY_SIZE = 32;
		private const int ITERATIONS = 10000;

		public static string Encrypt (string text, string key)
		{
			byte[] plain = Encoding.UTF8.GetBytes (text);
			byte[] data = new byte[HEADER_SIZE + plain.Length];
			RandomNumberGenerator.Fill (data.AsSpan (0, SALT_SIZE + NONCE_SIZE));
			using (AesGcm aes = new AesGcm (DeriveKey (key, data), TAG_SIZE)) {
				aes.Encrypt (data.AsSpan (SALT_SIZE, NONCE_SIZE), plain, data.AsSpan (HEADER_SIZE), data.AsSpan (SALT_SIZE + NONCE_SIZE, TAG_SIZE));
			}
			return Convert.ToBase64String (data);
		}

		/// <summary>
		/// Throws on text that is not Base64, too short, tampered with or encrypted with another key.
		/// </summary>
		public static string Decrypt (string text, string key)
		{
			byte[] data = Convert.FromBase64String (text);
			if (data.Length < HEADER_SIZE) {
				throw new CryptographicException ("Encrypted data is too short.");
			}
			byte[] plain = new byte[data.Length - HEADER_SIZE];
			using (AesGcm aes = new AesGcm (DeriveKey (key, data), TAG_SIZE)) {
				aes.Decrypt (data.AsSpan (SALT_SIZE, NONCE_SIZE), data.AsSpan (HEADER_SIZE), data.AsSpan (SALT_SIZE + NONCE_SIZE, TAG_SIZE), plain);
			}
			return Encoding.UTF8.GetString (plain);
		}

		/// <summary>
		/// The salt is the first SALT_SIZE bytes of data.
		/// </summary>
		private static byte[] DeriveKey (string key, byte[] data)
		{
			return Rfc2898DeriveBytes.Pbkdf2 (key, data.AsSpan (0, SALT_SIZE), ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE);
		}
	}
}
