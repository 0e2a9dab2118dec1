/*
 * Moves clipboard text and file lists between managed strings and the native AppKitApi calls,
 * marshalling them through unmanaged memory that is allocated and freed around each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using RenmeBex.Mac.Lib;

namespace KeyLinkCore.Clipboard;

public class MacClipboardHelper : ClipboardHelper {
	public override void ClearClipboard() {
	}

	public override void SetFilesToClipboard(List<string> files) {
		// Each path becomes its own NUL-terminated UTF-8 buffer, and a second block holds the
		// array of those pointers, which is passed together with the count.
		IntPtr[] allocated = new IntPtr[files.Count];

		for (int i = 0; i < files.Count; i++) {
			var bytes = Encoding.UTF8.GetBytes(files[i] + "\0");
			var ptr = Marshal.AllocHGlobal(bytes.Length);
			Marshal.Copy(bytes, 0, ptr, bytes.Length);
			allocated[i] = ptr;
		}

		var filesPtr = Marshal.AllocHGlobal(IntPtr.Size * files.Count);
		Marshal.Copy(allocated, 0, filesPtr, files.Count);

		AppKitApi.SetClipboardFiles(filesPtr, files.Count);

		// 释放
		for (int i = 0; i < files.Count; i++) {
			Marshal.FreeHGlobal(allocated[i]);
		}
		Marshal.FreeHGlobal(filesPtr);
	}
	
	public override List<string> GetClipboardFiles() {
		var ptr = AppKitApi.GetClipboardFiles();
		string filesStr = Marshal.PtrToStringAnsi(ptr);
		// The native result is one newline-separated string, and an empty string gives a list
		// holding one empty entry.
		return filesStr.Split("\n").ToList();
	}

	public override void SetTextToClipboard(string text) {
		// string -> UTF8 -> nint
		IntPtr unmanagedString = Marshal.StringToHGlobalAuto(text);
		AppKitApi.SetClipboardText(unmanagedString);
		Marshal.FreeHGlobal(unmanagedString);
	}
	
	public override string GetClipboardText() {
		IntPtr unmanagedString = AppKitApi.GetClipboardText();
		return Marshal.PtrToStringAnsi(unmanagedString);
	}
}
