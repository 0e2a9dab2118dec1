/*
 * Encrypts strings with AES-256-CBC and authenticates them with HMAC-SHA256. The output is Base64
 * of the IV (16 bytes), the ciphertext, and a 32-byte tag computed over IV plus ciphertext.
 * Decrypt splits that layout, checks the tag, and only then decrypts.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace KeyLinkCore.CrossGlide.Models;

public static class StringEncryption {
	// 256 位密钥（32 字节）
	static readonly byte[] AesKey = Encoding.UTF8.GetBytes("PLACEHOLDER_AES_KEY_32_BYTES_XXX"); 

	static readonly byte[] HMACKey = Encoding.UTF8.GetBytes("PLACEHOLDER_HMAC_KEY"); // 仅用于签名

	public static string Encrypt(string plainText) {
		using (Aes aes = Aes.Create()) {
			aes.Key = AesKey;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			// A fresh random IV on each call makes the same text encrypt differently every time,
			// and that IV travels in the first 16 bytes.
			aes.GenerateIV();

			// 加密原文
			using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
			using (var ms = new MemoryStream()) {
				ms.Write(aes.IV, 0, aes.IV.Length); // 把 IV 写入
				using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
				using (var sw = new StreamWriter(cs, Encoding.UTF8)) {
					sw.Write(plainText);
				}
				// Read only after the writer and CryptoStream are disposed, which writes the final
				// padded block, so the ciphertext is a multiple of 16 bytes.
				byte[] cipherBytes = ms.ToArray();

				// 计算 HMAC（对密文 + IV 一起签名）
				using (var hmac = new HMACSHA256(HMACKey)) {
					byte[] signature = hmac.ComputeHash(cipherBytes);

					// 拼接：IV + 密文 + 签名
					byte[] result = new byte[cipherBytes.Length + signature.Length];
					Buffer.BlockCopy(cipherBytes, 0, result, 0, cipherBytes.Length);
					Buffer.BlockCopy(signature, 0, result, cipherBytes.Length, signature.Length);

					return Convert.ToBase64String(result);
				}
			}
		}
	}
	
	public static string Decrypt(string cipherBase64) {
		byte[] data = Convert.FromBase64String(cipherBase64);
		int hmacSize = 32; // SHA256输出固定32字节
		// Data of 48 bytes or fewer cannot hold an IV, a tag and at least one ciphertext byte, so
		// it is rejected. Invalid Base64 has already thrown in FromBase64String.
		if (data.Length <= 16 + hmacSize) {
			throw new Exception("密文格式错误");
		}

		// 分割数据：加密部分 | HMAC
		int encryptedLength = data.Length - hmacSize;
		byte[] encryptedData = new byte[encryptedLength]; // IV + 密文
		byte[] receivedHmac = new byte[hmacSize];

		Buffer.BlockCopy(data, 0, encryptedData, 0, encryptedLength);
		Buffer.BlockCopy(data, encryptedLength, receivedHmac, 0, hmacSize);

		// 校验HMAC
		using (var hmac = new HMACSHA256(HMACKey)) {
			byte[] calculatedHmac = hmac.ComputeHash(encryptedData);
			// The comparison takes fixed time, and a mismatch throws before any decryption, so
			// altered data never reaches the AES decryptor.
			if (!CryptographicOperations.FixedTimeEquals(calculatedHmac, receivedHmac)) {
				throw new CryptographicException("签名校验失败：数据可能被篡改！");
			}
		}

		// 解密
		byte[] iv = new byte[16];
		Buffer.BlockCopy(encryptedData, 0, iv, 0, 16);

		byte[] cipherText = new byte[encryptedData.Length - 16];
		Buffer.BlockCopy(encryptedData, 16, cipherText, 0, cipherText.Length);

		using (var aes = Aes.Create()) {
			aes.Key = AesKey;
			aes.IV = iv;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7; // 必须与加密时一致

			// 直接流式解密
			using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
			using (var ms = new MemoryStream(cipherText))
			using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
			using (var reader = new StreamReader(cs, Encoding.UTF8)) {
				// A wrong key or broken padding makes this read throw a CryptographicException.
				return reader.ReadToEnd();
			}
		}
	}
}
