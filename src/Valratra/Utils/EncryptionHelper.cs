/*
 * Converts strings to and from Base64 AES ciphertext, with key and IV derived by
 * Rfc2898DeriveBytes from a passphrase and salt written into both methods. Both sides encode text
 * as UTF-16 (Encoding.Unicode), so the two methods must keep the same passphrase, salt, encoding
 * and derivation order to stay compatible.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;

namespace Valratra.Utils
{
	public static class EncryptionHelper
	{
		public static string Encrypt (string clearText)
		{
			string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
			byte[] clearBytes = Encoding.Unicode.GetBytes (clearText);

			using (Aes encryptor = Aes.Create ())
			{
				Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes (EncryptionKey, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
				// The key is taken before the IV from the same derived stream, so swapping the two
				// calls changes both values.
				encryptor.Key = pdb.GetBytes (32);
				encryptor.IV = pdb.GetBytes (16);

				using (MemoryStream ms = new MemoryStream ())
				{
					using (CryptoStream cs = new CryptoStream (ms, encryptor.CreateEncryptor (), CryptoStreamMode.Write))
					{
						cs.Write (clearBytes, 0, clearBytes.Length);
						// Closing flushes the final padded block, and ToArray still works on the
						// closed MemoryStream.
						cs.Close ();
					}
					clearText = Convert.ToBase64String (ms.ToArray ());
				}
			}
			return clearText;
		}

		public static string Decrypt (string cipherText)
		{
			string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
			// Base64 has no spaces, so any space is read back as '+'.
			cipherText = cipherText.Replace (" ", "+");
			byte[] cipherBytes = Convert.FromBase64String (cipherText);

			using (Aes encryptor = Aes.Create ())
			{
				Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes (EncryptionKey, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
				encryptor.Key = pdb.GetBytes (32);
				encryptor.IV = pdb.GetBytes (16);

				using (MemoryStream ms = new MemoryStream ())
				{
					using (CryptoStream cs = new CryptoStream (ms, encryptor.CreateDecryptor (), CryptoStreamMode.Write))
					{
						cs.Write (cipherBytes, 0, cipherBytes.Length);
						cs.Close ();
					}
					cipherText = Encoding.Unicode.GetString (ms.ToArray ());
				}
			}

			return cipherText;
		}
	}
}
