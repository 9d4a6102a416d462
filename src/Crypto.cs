/*
 * Hashing and reversible encryption of saved text. hash64 gives a short, stable Base64 name for a
 * string: the first 64 bits of its SHA-256. encode encrypts text with a key (AES with a random IV)
 * and seals it with an HMAC, all as one Base64 string; decode reverses it and returns null when
 * the data was made with another key, was changed or isn't Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class Crypto
{
	private const int IvLength = 16;
	private const int MacLength = 16;

	/// <summary>
	/// The same string always gives the same 12 characters, the last one '='; the others may
	/// include '/' and '+'.
	/// </summary>
	public static string hash64(string text)
	{
		byte[] hash = sha256(Encoding.UTF8.GetBytes(text));
		return Convert.ToBase64String(hash, 0, 8);
	}

	public static string encode(string text, string key)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text);
		byte[] cipher;
		byte[] iv;
		using (Aes aes = Aes.Create()) {
			aes.Key = deriveKey("enc", key);
			aes.GenerateIV();
			iv = aes.IV;
			using (ICryptoTransform encryptor = aes.CreateEncryptor()) {
				cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
			}
		}
		byte[] result = new byte[IvLength + cipher.Length + MacLength];
		Buffer.BlockCopy(iv, 0, result, 0, IvLength);
		Buffer.BlockCopy(cipher, 0, result, IvLength, cipher.Length);
		byte[] mac = sign(key, result, IvLength + cipher.Length);
		Buffer.BlockCopy(mac, 0, result, IvLength + cipher.Length, MacLength);
		return Convert.ToBase64String(result);
	}

	public static string decode(string data, string key)
	{
		if (data == null) {
			return null;
		}
		try {
			byte[] raw = Convert.FromBase64String(data);
			int cipher_length = raw.Length - IvLength - MacLength;
			if (cipher_length <= 0) {
				return null;
			}
			byte[] mac = sign(key, raw, IvLength + cipher_length);
			int diff = 0;
			for (int i = 0; i < MacLength; i++) {
				diff |= mac[i] ^ raw[IvLength + cipher_length + i];
			}
			if (diff != 0) {
				return null;
			}
			byte[] iv = new byte[IvLength];
			Buffer.BlockCopy(raw, 0, iv, 0, IvLength);
			using (Aes aes = Aes.Create()) {
				aes.Key = deriveKey("enc", key);
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor()) {
					byte[] plain = decryptor.TransformFinalBlock(raw, IvLength, cipher_length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		} catch (Exception) {
			return null;
		}
	}

	private static byte[] sign(string key, byte[] data, int length)
	{
		using (HMACSHA256 hmac = new HMACSHA256(deriveKey("mac", key))) {
			return hmac.ComputeHash(data, 0, length);
		}
	}

	/// <summary>
	/// Separate 256-bit keys for encryption and for the seal, both from the caller's key.
	/// </summary>
	private static byte[] deriveKey(string purpose, string key)
	{
		return sha256(Encoding.UTF8.GetBytes(purpose + ":" + key));
	}

	private static byte[] sha256(byte[] data)
	{
		using (SHA256 sha = SHA256.Create()) {
			return sha.ComputeHash(data);
		}
	}
}
