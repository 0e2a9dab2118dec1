/*
 * Holds a piece of clipboard text and a hash string, both defaulting to empty rather than null.
 */
using RenmeBex.Com.Lib;

namespace KeyLinkCore.CrossGlide.Models;

public class ClipboardCache
{
    public string Content { get; set; } = string.Empty;
    public string HashValue { get; set; } = string.Empty;
}
