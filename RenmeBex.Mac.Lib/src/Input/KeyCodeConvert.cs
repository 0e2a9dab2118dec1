namespace RenmeBex.Mac.Lib.Input;

/// <summary>
/// Converts the Windows virtual-key codes the front end sends (hotkeys, macro keys, key functions)
/// to macOS key codes. Keys follow the same pairing as MacButtonTypeConvert: Insert is Help, NumLock
/// is the keypad Clear, ScrollLock is CapsLock, Alt is Option and Win is Command.
/// </summary>
public static class KeyCodeConvert
{
    /// <summary>
    /// Returns KeyCode.None for a code with no macOS key.
    /// </summary>
    public static KeyCode Convert(this int windowsVk)
    {
        switch (windowsVk)
        {
            case >= 65 and <= 90:
                return Letters[windowsVk - 65];
            case >= 48 and <= 57:
                return Digits[windowsVk - 48];
            case >= 96 and <= 105:
                return Keypad[windowsVk - 96];
            case >= 112 and <= 131:
                return FunctionKeys[windowsVk - 112];
        }
        return windowsVk switch
        {
            8 => KeyCode.Delete,
            9 => KeyCode.Tab,
            13 or 14 => KeyCode.Return,
            16 => KeyCode.Shift,
            17 => KeyCode.Control,
            18 => KeyCode.Option,
            20 => KeyCode.CapsLock,
            27 => KeyCode.Escape,
            32 => KeyCode.Space,
            33 => KeyCode.PageUp,
            34 => KeyCode.PageDown,
            35 => KeyCode.End,
            36 => KeyCode.Home,
            37 => KeyCode.LeftArrow,
            38 => KeyCode.UpArrow,
            39 => KeyCode.RightArrow,
            40 => KeyCode.DownArrow,
            45 => KeyCode.Help,
            46 => KeyCode.DeleteForward,
            91 => KeyCode.LeftCommand,
            92 => KeyCode.RightCommand,
            106 => KeyCode.KeypadMultiply,
            107 => KeyCode.KeypadPlus,
            109 => KeyCode.KeypadMinus,
            110 => KeyCode.KeypadDecimalPoint,
            111 => KeyCode.KeypadDivide,
            144 => KeyCode.ClearKeypad,
            145 => KeyCode.CapsLock,
            160 => KeyCode.LeftShift,
            161 => KeyCode.RightShift,
            162 => KeyCode.LeftControl,
            163 => KeyCode.RightControl,
            164 => KeyCode.LeftOption,
            165 => KeyCode.RightOption,
            186 => KeyCode.Semicolon,
            187 => KeyCode.Equal,
            188 => KeyCode.Comma,
            189 => KeyCode.Minus,
            190 => KeyCode.Period,
            191 => KeyCode.Slash,
            192 => KeyCode.Grave,
            219 => KeyCode.LeftBracket,
            220 => KeyCode.Backslash,
            221 => KeyCode.RightBracket,
            222 => KeyCode.Quote,
            _ => KeyCode.None,
        };
    }

    private static readonly KeyCode[] Letters =
    [
        KeyCode.A, KeyCode.B, KeyCode.C, KeyCode.D, KeyCode.E, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.I,
        KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.M, KeyCode.N, KeyCode.O, KeyCode.P, KeyCode.Q, KeyCode.R,
        KeyCode.S, KeyCode.T, KeyCode.U, KeyCode.V, KeyCode.W, KeyCode.X, KeyCode.Y, KeyCode.Z,
    ];

    private static readonly KeyCode[] Digits =
    [
        KeyCode.Zero, KeyCode.One, KeyCode.Two, KeyCode.Three, KeyCode.Four,
        KeyCode.Five, KeyCode.Six, KeyCode.Seven, KeyCode.Eight, KeyCode.Nine,
    ];

    private static readonly KeyCode[] Keypad =
    [
        KeyCode.Keypad0, KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4,
        KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9,
    ];

    /// <summary>F1 to F20 (Windows 112 to 131).</summary>
    private static readonly KeyCode[] FunctionKeys =
    [
        KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5, KeyCode.F6, KeyCode.F7, KeyCode.F8, KeyCode.F9, KeyCode.F10,
        KeyCode.F11, KeyCode.F12, KeyCode.F13, KeyCode.F14, KeyCode.F15, KeyCode.F16, KeyCode.F17, KeyCode.F18, KeyCode.F19, KeyCode.F20,
    ];
}
