/*
 * Gives the MD5 of the UTF-8 bytes of text as 32 lowercase hex digits without dashes;
 * EzImageLoader uses it to name cache files.
 */
using System;
using System.Text;

public static class EzCrypto {
	public static string MD5(string text) {
		using (var md5 = System.Security.Cryptography.MD5.Create()) {
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
		}
	}
}
