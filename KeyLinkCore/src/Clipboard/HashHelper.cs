/*
 * Produces uppercase hex SHA-256 digests, either of a string's UTF-8 bytes or of a set of files
 * and folders. PathsToHash sorts the input paths and feeds a single running SHA-256 through
 * AddFile and AddDirectory, which recurse depth-first. Each entry adds its name, and each file
 * also adds the 32-byte SHA-256 of its content. Only names enter the hash, not full paths, so
 * identical trees in different locations give the same result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using RenmeBex.Log.Lib;

namespace KeyLinkCore.Clipboard;

public class HashHelper {
	public static string TextToHash(string text) {
		using (SHA256 sha256Hash = SHA256.Create()) {
			byte[] inputBytes = Encoding.UTF8.GetBytes(text);
			byte[] hashBytes = sha256Hash.ComputeHash(inputBytes);
			// Convert.ToHexString gives uppercase letters, so every result is 64 characters long.
			return Convert.ToHexString(hashBytes);
		}
	}
	
    /// <summary>
    /// 对多个路径（文件或文件夹）计算确定性 SHA256 哈希
    /// </summary>
    /// <param name="paths">要计算的路径列表</param>
    /// <returns>16进制哈希值</returns>
	public static string PathsToHash(List<string> paths) {
		Stopwatch sw = Stopwatch.StartNew();

		using (SHA256 sha = SHA256.Create()) {
			// Sorting with the default string comparer makes the result independent of list order.
			// Paths that are neither a file nor a folder are skipped, so an empty or all-missing
			// list gives the digest of no input.
			foreach (var path in paths.OrderBy(p => p)) {
				if (File.Exists(path)) {
					AddFile(sha, path);
				} else if (Directory.Exists(path)) {
					AddDirectory(sha, path);
				}
			}

			// The hash must be finalized before sha.Hash can be read.
			sha.TransformFinalBlock(Array.Empty<byte>(), 0, 0);

			sw.Stop();
			ZLog.Info($"PathsToHash {sw.ElapsedMilliseconds}");

			return Convert.ToHexString(sha.Hash);
		}
	}

	private static void AddFile(HashAlgorithm sha, string file) {
		// 使用相对路径或文件名 + 内容哈希，确保顺序一致
		var nameBytes = Encoding.UTF8.GetBytes(Path.GetFileName(file));
		sha.TransformBlock(nameBytes, 0, nameBytes.Length, null, 0);

		using (var fs = File.OpenRead(file)) {
			// Only the fixed-size content digest is added, not the raw bytes, so each file
			// contributes its name plus 32 bytes.
			var fileHash = SHA256.HashData(fs);
			sha.TransformBlock(fileHash, 0, fileHash.Length, null, 0);
		}
	}

	private static void AddDirectory(HashAlgorithm sha, string dir) {
		var dirNameBytes = Encoding.UTF8.GetBytes(Path.GetFileName(dir));
		sha.TransformBlock(dirNameBytes, 0, dirNameBytes.Length, null, 0);

		// 遍历文件夹内容，保证确定性顺序
		foreach (var subDir in Directory.EnumerateDirectories(dir).OrderBy(d => d)) {
			AddDirectory(sha, subDir);
		}

		foreach (var file in Directory.EnumerateFiles(dir).OrderBy(f => f)) {
			AddFile(sha, file);
		}
	}
}
