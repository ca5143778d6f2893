/*
 * Encrypts and decrypts ASCII text with Rijndael in CBC mode, using a fixed key and IV, zero
 * padding, and Base64 for the ciphertext. Encrypt and Decrypt set up identical parameters, so text
 * from one reads back only through the other or a matching setup.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

// Rijndael encryption

public class Security
{
	private const string prm_key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
	private const string prm_iv = "REPLACE_WITH_32_CHAR_SECRET_IV!!";

	public static string Decrypt(string prm_text_to_decrypt)
	{
		RijndaelManaged myRijndael = new RijndaelManaged();
		myRijndael.Padding = PaddingMode.Zeros;
		myRijndael.Mode = CipherMode.CBC;
		myRijndael.KeySize = 256;
		// A 256-bit block is not the 128-bit AES block, so tools that only support AES cannot read
		// this output.
		myRijndael.BlockSize = 256;

		// Both strings are 32 ASCII characters, which gives the 32 bytes that the 256-bit key and
		// block sizes require.
		byte[] key = Encoding.ASCII.GetBytes(prm_key);
		byte[] IV = Encoding.ASCII.GetBytes(prm_iv);

		ICryptoTransform decryptor = myRijndael.CreateDecryptor(key, IV);

		byte[] encrypted = Convert.FromBase64String(prm_text_to_decrypt);

		// Zero-padded plaintext is never longer than the ciphertext, so a buffer of the
		// ciphertext's length holds it.
		byte[] fromEncrypt = new byte[encrypted.Length];

		MemoryStream msDecrypt = new MemoryStream(encrypted);
		CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
		csDecrypt.Read(fromEncrypt, 0, fromEncrypt.Length);

		return Encoding.ASCII.GetString(fromEncrypt);
	}
	
	public static string Encrypt(string prm_text_to_encrypt)
	{
		RijndaelManaged myRijndael = new RijndaelManaged();
		myRijndael.Padding = PaddingMode.Zeros;
		myRijndael.Mode = CipherMode.CBC;
		myRijndael.KeySize = 256;
		myRijndael.BlockSize = 256;

		byte[] key = Encoding.ASCII.GetBytes(prm_key);
		byte[] IV = Encoding.ASCII.GetBytes(prm_iv);

		ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);

		MemoryStream msEncrypt = new MemoryStream();
		CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

		byte[] toEncrypt = Encoding.ASCII.GetBytes(prm_text_to_encrypt);

		csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
		// This writes the zero-padded last block. Example: 5 characters become one 32-byte block,
		// which is 44 Base64 characters.
		csEncrypt.FlushFinalBlock();

		byte[] encrypted = msEncrypt.ToArray();

		return (Convert.ToBase64String(encrypted));
	}
}
