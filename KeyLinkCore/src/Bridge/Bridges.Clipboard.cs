/*
 * Static entry points that pass clipboard changes, either a list of file paths or a text string,
 * to the shared ClipboardHelper instance.
 */
using KeyLinkCore.Clipboard;
using System.Collections.Generic;
namespace KeyLinkCore.Bridge;

public partial class Bridges
{
    public static void Clipboard_FileDropList(List<string> files)
    {
        ClipboardHelper.Instance.ClipboardFilesChange(files);
    }

    /// <summary>
    /// 复制文本
    /// </summary>
    public static void Clipboard_Text(string str)
    {
        ClipboardHelper.Instance.ClipboardTextChange(str);
    }
}
