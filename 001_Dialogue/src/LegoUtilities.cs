/*
 * Scrambles text reversibly with a repeating-key XOR wrapped in Base64. Encrypting turns UTF-8
 * bytes into XORed bytes and then into Base64, and decrypting undoes those steps in reverse order.
 * One XORAlgorithm serves both directions, because XOR with the same key undoes itself.
 */
using System;
using System.Text;

public static class LegoUtilities {
	private const string XOR_ENCRYPTION_KEY = "XOR-ENCRYPTION-KEY-PLACEHOLDER";
	
	public static string XOREncrypt(string StringToEncrypt) {
		return XOREncrypt(StringToEncrypt, XOR_ENCRYPTION_KEY);
	}
	
	private static string XOREncrypt(string StringToEncrypt, string EncryptionKey) {
		return Convert.ToBase64String(XORAlgorithm(Encoding.UTF8.GetBytes(StringToEncrypt), EncryptionKey));
	}
	
	public static string XORDecrypt(string stringToDecrypt) {
		return XORDecrypt(stringToDecrypt, XOR_ENCRYPTION_KEY);
	}
	
	private static string XORDecrypt(string stringToDecrypt, string encryptionKey) {
		// Input must be valid Base64, or Convert.FromBase64String throws FormatException before
		// any XOR happens.
		byte[] encryptedBytes = Convert.FromBase64String(stringToDecrypt);
		return Encoding.UTF8.GetString(XORAlgorithm(encryptedBytes, encryptionKey));
	}
	
	private static byte[] XORAlgorithm(byte[] buffer, string key) {
		ASCIIEncoding encoding = new ASCIIEncoding();
		byte[] keyBytes = encoding.GetBytes(key);
		byte[] result = new byte[buffer.Length];
		for(int i = 0; i < buffer.Length; i++) {
			// The key repeats through the modulo: with a 4-byte key, buffer byte 5 is XORed with
			// key byte 1. The output length always equals the input length.
			result[i] = (byte)(buffer[i] ^ keyBytes[i % keyBytes.Length]);
		}
		return result;
	}
}
