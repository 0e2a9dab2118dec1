/*
 * Holds two clipboard callbacks, one taking a file list and one taking text; the constructor
 * leaves UUID null.
 */
using System.Collections.Specialized;

namespace RenmeBex.KeyLink.Base.Lib.Hook.Handlers;

public class ClipboardHandler
{
    public string UUID { get; set; }
    public Action<StringCollection> FilePredicate { get; set; }
    public Action<string> TextPredicate { get; set; }

    public ClipboardHandler(Action<StringCollection> fileFunc, Action<string> textFunc)
    {
        FilePredicate = fileFunc;
        TextPredicate = textFunc;
    }
}
