using RenmeBex.Mac.Lib.Input;
using Xunit;

namespace RenmeBex.Tests.MacInput;

public class KeyCodeConvertTests
{
    /// <summary>
    /// Hotkeys, macro keys and key functions hold the front end's Windows virtual-key codes; the
    /// event tap reports macOS virtual key codes (kVK_*). Both must name the same physical key.
    /// </summary>
    [Theory]
    [InlineData(65, 0x00)]   // A
    [InlineData(83, 0x01)]   // S
    [InlineData(90, 0x06)]   // Z
    [InlineData(49, 0x12)]   // 1 (main row)
    [InlineData(48, 0x1D)]   // 0
    [InlineData(97, 0x53)]   // keypad 1
    [InlineData(112, 0x7A)]  // F1
    [InlineData(116, 0x60)]  // F5
    [InlineData(13, 0x24)]   // Enter -> Return
    [InlineData(8, 0x33)]    // Backspace -> Delete
    [InlineData(46, 0x75)]   // Delete -> forward delete
    [InlineData(37, 0x7B)]   // left arrow
    [InlineData(40, 0x7D)]   // down arrow
    [InlineData(17, 0x3B)]   // Ctrl -> Control
    [InlineData(18, 0x3A)]   // Alt -> Option
    [InlineData(91, 0x37)]   // left Win -> Command
    [InlineData(163, 0x3E)]  // right Ctrl
    [InlineData(186, 0x29)]  // ;
    [InlineData(192, 0x32)]  // `
    public void Convert_GivesTheMacKeyOfAWindowsKeyCode(int windowsVk, int macKeyCode)
    {
        Assert.Equal(macKeyCode, (int)KeyCodeConvert.Convert(windowsVk));
        Assert.Equal(macKeyCode, (int)windowsVk.Convert());
    }

    [Theory]
    [InlineData(0)]
    [InlineData(93)]    // Apps: no Mac key
    [InlineData(135)]   // F24
    [InlineData(301)]   // a mouse function, not a key
    public void Convert_GivesNoneForACodeWithoutMacKey(int windowsVk)
    {
        var key = KeyCodeConvert.Convert(windowsVk);
        Assert.Equal(KeyCode.None, key);
    }
}
