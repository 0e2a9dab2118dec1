using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KeyLinkCore.CrossGlide;
using KeyLinkCore.CrossGlide.Models;
using KeyLinkCore.Define;
using RenmeBex.Log.Lib;
using RenmeBex.Com.Lib;
using static KeyLinkCore.CrossGlide.Models.Constant;

namespace KeyLinkCore.Clipboard;

/// <summary>
/// One per process, built lazily without locking; TransferState tracks whether the cached content
/// is ready to send.
/// </summary>
public abstract class ClipboardHelper {
	private static ClipboardHelper _instance;
	
	public static ClipboardHelper Instance => _instance ?? (_instance = new MacClipboardHelper());
	
	public readonly ClipboardCache cache = new ClipboardCache();

	public Constant.CLIPBOARD_TRANSFER_STATE TransferState { get; set; }

	protected ClipboardHelper() { }
	
	/// <summary>
	/// Top-level entries only; directories come first, then files.
	/// </summary>
	public List<string> GetReceiveFiles() {
		var files = new List<string>();
		foreach (var dir in Directory.GetDirectories(UserWorkspacePath.ClipboardTempPath, "*", SearchOption.TopDirectoryOnly)) {
			files.Add(Path.GetFullPath(dir));
		}
		foreach (var file in Directory.GetFiles(UserWorkspacePath.ClipboardTempPath, "*", SearchOption.TopDirectoryOnly)) {
			files.Add(Path.GetFullPath(file));
		}
		return files;
	}
	
	public abstract void ClearClipboard();
	
	public abstract void SetFilesToClipboard(List<string> files);

	public abstract List<string> GetClipboardFiles();
	
	public abstract void SetTextToClipboard(string text);

	public abstract string GetClipboardText();
	
	/// <summary>
	/// Ignored while no valid server is connected, sharing is off, or a transfer is BUSY. Unchanged
	/// content hash leaves state as it was.
	/// </summary>
	public void ClipboardFilesChange(List<string> filePaths) {
		ZLog.Info($"检测到剪切板变化，{filePaths.JsonSerialize()}");

		if (CrossGlideMgr.Instance.ServerDevice == null || 
		    !CrossGlideMgr.Instance.ServerDevice.IsValid ||
			!Global.GlobalSetting.CrossCopyAndPaste || 
		    TransferState == CLIPBOARD_TRANSFER_STATE.BUSY) {
			ZLog.Info("忽略此次变化处理");
			return;
		}

		if (filePaths.Count > 0) {
			var hash = HashHelper.PathsToHash(filePaths);
			ZLog.Info($"Copy File Hash: {hash}");
			ZLog.Info($"Temp File Hash: {cache.HashValue}");
			if (hash != cache.HashValue) {
				var content = string.Join("\n", filePaths);
				cache.Content = content;
				cache.HashValue = hash;
				ZLog.Debug($"剪切板发生变化【文件】: {content}");

				long totalSize = 0;
				// Sizes folders recursively, so a large folder counts in full; a path that no
				// longer exists counts as 0.
				foreach (var file in filePaths) {
					totalSize += CalculateFileSize(file);
				}		
				ZLog.Debug($"文件总大小: {totalSize} 字节");
				if (totalSize > Constant.MAX_FILE_LENGTH) {
					ZLog.Debug("忽略此次变化的处理（文件总大小超过300M）");
					TransferState = CLIPBOARD_TRANSFER_STATE.OVERSIZE;
				} else {
					TransferState = CLIPBOARD_TRANSFER_STATE.COPIED;
				}
			} else {
				ZLog.Debug("剪切板文件内容未发生变化");
			}
		}
	}
	
	public void ClipboardTextChange(string text) {
		if (CrossGlideMgr.Instance.ServerDevice == null || 
		    !CrossGlideMgr.Instance.ServerDevice.IsValid ||
			!Global.GlobalSetting.CrossCopyAndPaste || 
			TransferState == CLIPBOARD_TRANSFER_STATE.BUSY) {
			return;
		}

		// Text clears the file hash, so copying the same files again after any text is treated as
		// new.
		cache.HashValue = string.Empty;
		if (!string.IsNullOrEmpty(text)) {
			if (text != cache.Content) {
				cache.Content = text;
				ZLog.Debug($"剪切板发生变化【文本】: {text.Length} 字符");
				TransferState = CLIPBOARD_TRANSFER_STATE.COPIED;
			}
		}
	}
		
	/// <summary>
	/// Reads the pasteboard twice a second and hands each change on as a local copy, files before
	/// text.
	/// </summary>
	public void StartWatch() {
		new Thread(() => {
			string lastText = GetClipboardText();
			string lastFiles = string.Join("\n", GetClipboardFiles());
			while (true) {
				Thread.Sleep(SLEEP_TIME_MS);
				try {
					var files = GetClipboardFiles().Where(f => f.Length > 0).ToList();
					var text = GetClipboardText();
					var fileList = string.Join("\n", files);
					// a change while the pasteboard holds files is a file copy, whatever text comes with it
					if (files.Count > 0 && (fileList != lastFiles || text != lastText)) ClipboardFilesChange(files);
					else if (files.Count == 0 && text != lastText) ClipboardTextChange(text);
					lastFiles = fileList;
					lastText = text;
				} catch (Exception e) {
					ZLog.Debug(e);
				}
			}
		}) { IsBackground = true }.Start();
	}

	public void ClearReceiveFiles() {
		try {
			if (Directory.Exists(UserWorkspacePath.ClipboardTempPath)) {
				foreach (var item in Directory.GetDirectories(UserWorkspacePath.ClipboardTempPath, "*", SearchOption.TopDirectoryOnly)) {
					Directory.Delete(item, true);
				}
				foreach (var file in Directory.GetFiles(UserWorkspacePath.ClipboardTempPath, "*", SearchOption.TopDirectoryOnly)) {
					File.Delete(file);
				}
			}
		} catch (Exception e) {
			ZLog.Debug(e);
		}
	}

	/// <summary>
	/// Directory traversal can throw on an inaccessible entry; that exception propagates to the
	/// caller.
	/// </summary>
	private long CalculateFileSize(string file) {
		if (Directory.Exists(file)) {
			return Directory.GetFiles(file, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
		}

		if (File.Exists(file)) {
			return new FileInfo(file).Length;
		}
			
		return 0;
	}
}
