using System;
using System.ComponentModel;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums
{
    /// <summary>
    /// 按钮类型
    /// </summary>
    public enum ButtonType
    {
        [Description("")]
        NULL = -1,

        #region 按键 - 鼠标

        /// <summary>
        /// 鼠标左击
        /// </summary>
        [Description("左键")]
        MouseLeftClick = 0,

        /// <summary>
        /// 鼠标右击
        /// </summary>
        [Description("右键")]
        MouseRightClick = 1,

        /// <summary>
        /// 鼠标中滚轮的击键
        /// </summary>
        [Description("滚轮键")]
        MouseScrollClick = 2,
        /// <summary>
        /// 鼠标后退
        /// </summary>
        [Description("后退键")]
        MouseBackward = 3,
        /// <summary>
        /// 鼠标前进
        /// </summary>
        [Description("前进键")]
        MouseForward = 4,

        #endregion 按键 - 鼠标

        #region 按键 - 键盘

        /// <summary>
        /// F1 功能键
        /// </summary>
        [Description("F1")]
        F1 = 11,

        /// <summary>
        /// F2 功能键
        /// </summary>
        [Description("F2")]
        F2,

        /// <summary>
        /// F3 功能键
        /// </summary>
        [Description("F3")]
        F3,

        /// <summary>
        /// F4 功能键
        /// </summary>
        [Description("F4")]
        F4,

        /// <summary>
        /// F5 功能键
        /// </summary>
        [Description("F5")]
        F5,

        /// <summary>
        /// F6 功能键
        /// </summary>
        [Description("F6")]
        F6,

        /// <summary>
        /// F7功能键
        /// </summary>
        [Description("F7")]
        F7,

        /// <summary>
        /// F8 功能键
        /// </summary>
        [Description("F8")]
        F8,

        /// <summary>
        /// F9 功能键
        /// </summary>
        [Description("F9")]
        F9,

        /// <summary>
        /// F10 功能键
        /// </summary>
        [Description("F10")]
        F10,

        /// <summary>
        /// F11 功能键
        /// </summary>
        [Description("F11")]
        F11,

        /// <summary>
        /// F12 功能键
        /// </summary>
        [Description("F12")]
        F12,



        /// <summary>
        /// ctrl 功能键
        /// </summary>
        [Description("左控制")]
        LControlKey,

        /// <summary>
        /// ctrl 功能键
        /// </summary>
        [Description("右控制")]
        RControlKey,

        /// <summary>
        /// alt 功能键
        /// </summary>
        [Description("左Alt")]
        LAlt,

        /// <summary>
        /// alt 功能键
        /// </summary>
        [Description("右Alt")]
        RAlt,



        /// <summary>
        /// 左win
        /// </summary>
        [Description("左Win")]
        LWin,

        /// <summary>
        /// 右win
        /// </summary>
        [Description("右Win")]
        RWin,

        /// <summary>
        /// shift 功能键
        /// </summary>
        [Description("左Shift")]
        LShiftKey,

        /// <summary>
        /// shift 功能键
        /// </summary>
        [Description("右Shift")]
        RShiftKey,

        /// <summary>
        /// alt 功能键
        /// </summary>
        [Description("左Alt")]
        LMenu,

        /// <summary>
        /// alt 功能键
        /// </summary>
        [Description("右Alt")]
        RMenu,


        /// <summary>
        /// Left Command
        /// </summary>
        [Description("LCommand")]
        LCommand,

        /// <summary>
        /// Right Command
        /// </summary>
        [Description("RCommand")]
        RCommand,


        /// <summary>
        /// Left Option
        /// </summary>
        [Description("LOption")]
        LOption,

        /// <summary>
        /// Right Option
        /// </summary>
        [Description("ROption")]
        ROption,




        /// <summary>
        /// ISO键盘的 Section 键
        /// </summary>
        [Description("ISOSection")]
        ISOSection,

        /// <summary>
        /// JIS键盘的 ¥ 键
        /// </summary>
        [Description("JIS_Yen")]
        JIS_Yen,

        /// <summary>
        /// JIS键盘的 _ 键
        /// </summary>
        [Description("JIS_Underscore")]
        JIS_Underscore,

        /// <summary>
        /// JIS键盘的辅助键盘逗号键
        /// </summary>
        [Description("JIS_KeypadComma")]
        JIS_KeypadComma,

        /// <summary>
        /// JIS键盘的英数键
        /// </summary>
        [Description("JIS_Eisu")]
        JIS_Eisu,

        /// <summary>
        /// JIS键盘的假名键
        /// </summary>
        [Description("JIS_Kana")]
        JIS_Kana,


        /// <summary>
        /// A
        /// </summary>
        [Description("A")]
        A,

        /// <summary>
        /// B
        /// </summary>
        [Description("B")]
        B,


        /// <summary>
        /// C
        /// </summary>
        [Description("C")]
        C,


        /// <summary>
        /// D
        /// </summary>
        [Description("D")]
        D,


        /// <summary>
        /// E
        /// </summary>
        [Description("E")]
        E,


        /// <summary>
        /// F
        /// </summary>
        [Description("F")]
        F,


        /// <summary>
        /// G
        /// </summary>
        [Description("G")]
        G,


        /// <summary>
        /// H
        /// </summary>
        [Description("H")]
        H,


        /// <summary>
        /// I
        /// </summary>
        [Description("I")]
        I,


        /// <summary>
        /// J
        /// </summary>
        [Description("J")]
        J,


        /// <summary>
        /// K
        /// </summary>
        [Description("K")]
        K,


        /// <summary>
        /// L
        /// </summary>
        [Description("L")]
        L,


        /// <summary>
        /// M
        /// </summary>
        [Description("M")]
        M,


        /// <summary>
        /// N
        /// </summary>
        [Description("N")]
        N,


        /// <summary>
        /// O
        /// </summary>
        [Description("O")]
        O,


        /// <summary>
        /// P
        /// </summary>
        [Description("P")]
        P,


        /// <summary>
        /// Q
        /// </summary>
        [Description("Q")]
        Q,


        /// <summary>
        /// R
        /// </summary>
        [Description("R")]
        R,


        /// <summary>
        /// S
        /// </summary>
        [Description("S")]
        S,


        /// <summary>
        /// T
        /// </summary>
        [Description("T")]
        T,


        /// <summary>
        /// U
        /// </summary>
        [Description("U")]
        U,


        /// <summary>
        /// V
        /// </summary>
        [Description("V")]
        V,


        /// <summary>
        /// W
        /// </summary>
        [Description("W")]
        W,


        /// <summary>
        /// X
        /// </summary>
        [Description("X")]
        X,


        /// <summary>
        /// Y
        /// </summary>
        [Description("Y")]
        Y,


        /// <summary>
        /// Z
        /// </summary>
        [Description("Z")]
        Z,


        /// <summary>
        /// 0
        /// </summary>
        [Description("0")]
        D0,


        /// <summary>
        /// 1
        /// </summary>
        [Description("1")]
        D1,


        /// <summary>
        /// 2
        /// </summary>
        [Description("2")]
        D2,


        /// <summary>
        /// 3
        /// </summary>
        [Description("3")]
        D3,


        /// <summary>
        /// 4
        /// </summary>
        [Description("4")]
        D4,


        /// <summary>
        /// 5
        /// </summary>
        [Description("5")]
        D5,


        /// <summary>
        /// 6
        /// </summary>
        [Description("6")]
        D6,


        /// <summary>
        /// 7
        /// </summary>
        [Description("7")]
        D7,


        /// <summary>
        /// 8
        /// </summary>
        [Description("8")]
        D8,


        /// <summary>
        /// 9
        /// </summary>
        [Description("9")]
        D9,

        /// <summary>
        /// 上方向键
        /// </summary>
        [Description("上箭头")]
        Up,

        /// <summary>
        /// 下方向键
        /// </summary>
        [Description("下箭头")]
        Down,

        /// <summary>
        /// 左方向键
        /// </summary>
        [Description("左箭头")]
        Left,

        /// <summary>
        /// 右方向键
        /// </summary>
        [Description("右箭头")]
        Right,

        /// <summary>
        /// Esc ⎋
        /// </summary>
        [Description("Esc")]
        Escape,

        /// <summary>
        /// Tab ⇥
        /// </summary>
        [Description("Tab")]
        Tab,

        /// <summary>
        /// Caps Lock ⇪
        /// </summary>
        [Description("CapsLock")]
        CapsLock,

        /// <summary>
        /// Caps	Lock 大小写键
        /// </summary>
        [Description("CapsLock")]
        Capital,

        /// <summary>
        /// Delete ⌫
        /// </summary>
        [Description("退格")]
        Back,

        /// <summary>
        /// Enter ↩
        /// </summary>
        [Description("Enter")]
        Enter,

        /// <summary>
        /// 空格
        /// </summary>
        [Description("空格")]
        Space,

        /// <summary>
        /// 上翻页键
        /// </summary>
        [Description("PageUp")]
        Prior,

        /// <summary>
        /// 上翻页键
        /// </summary>
        [Description("PageUp")]
        PageUp = Prior,

        /// <summary>
        /// 下翻页键
        /// </summary>
        [Description("PageDown")]
        Next,

        /// <summary>
        /// 下翻页键
        /// </summary>
        [Description("PageDown")]
        PageDown = Next,

        /// <summary>
        /// End
        /// </summary>
        [Description("End")]
        End,

        /// <summary>
        /// Home
        /// </summary>
        [Description("Home")]
        Home,

        /// <summary>
        /// 删除键
        /// </summary>
        [Description("Delete")]
        Delete,

        /// <summary>
        /// 打印屏幕文印键
        /// </summary>
        [Description("PrintScreen")]
        PrintScreen,

        /// <summary>
        /// 打印屏幕文印键
        /// </summary>
        [Description("PrintScreen")]
        Snapshot = PrintScreen,

        /// <summary>
        /// Insert
        /// </summary>
        [Description("Insert")]
        Insert,

        /// <summary>
        /// 滚动锁定
        /// </summary>
        [Description("Scroll")]
        Scroll,

        /// <summary>
        /// Number Lock  Clear
        /// </summary>
        [Description("NumLock")]
        NumLock,

        /// <summary>
        /// 暂停休止键 / 中断键
        /// </summary>
        [Description("Pause")]
        Pause,

        /// <summary>
        /// Windows 菜单键
        /// </summary>
        [Description("Apps")]
        Apps,

        /// <summary>
        ///  ;: 
        /// </summary>
        [Description("; :")]
        Oem1,

        /// <summary>
        ///  ;: 
        /// </summary>
        [Description("; :")]
        OemSemicolon = Oem1,

        /// <summary>
        /// += 
        /// </summary>
        [Description("+ =")]
        Oemplus,

        /// <summary>
        /// , &lt;
        /// </summary>
        [Description(", <")]
        Oemcomma,

        /// <summary>
        /// -_
        /// </summary>
        [Description("- _")]
        OemMinus,

        /// <summary>
        /// . &gt; 
        /// </summary>
        [Description(". >")]
        OemPeriod,

        /// <summary>
        /// / ? 
        /// </summary>
        [Description("/ ?")]
        Oem2,

        /// <summary>
        /// / ? 
        /// </summary>
        [Description("/ ?")]
        OemQuestion = Oem2,

        /// <summary>
        /// `~
        /// </summary>
        [Description("` ~")]
        Oem3,

        /// <summary>
        /// `~
        /// </summary>
        [Description("` ~")]
        Oemtilde = Oem3,

        /// <summary>
        /// [ {
        /// </summary>
        [Description("[ {")]
        Oem4,

        /// <summary>
        /// [ {
        /// </summary>
        [Description("[ {")]
        OemOpenBrackets = Oem4,

        /// <summary>
        /// \|
        /// </summary>
        [Description("\\ |")]
        Oem5,

        /// <summary>
        /// \|
        /// </summary>
        [Description("\\ |")]
        OemPipe = Oem5,

        /// <summary>
        /// ] }
        /// </summary>
        [Description("] }")]
        Oem6,

        /// <summary>
        /// ] }
        /// </summary>
        [Description("] }")]
        OemCloseBrackets = Oem6,

        /// <summary>
        /// ' "
        /// </summary>
        [Description("' \"")]
        Oem7,

        /// <summary>
        /// ' "
        /// </summary>
        [Description("' \"")]
        OemQuotes = Oem7,

        /// <summary>
        /// 数字键盘0
        /// </summary>
        [Description("数字键盘0")]
        NumPad0,

        /// <summary>
        /// 数字键盘1
        /// </summary>
        [Description("数字键盘1")]
        NumPad1,

        /// <summary>
        /// 数字键盘2
        /// </summary>
        [Description("数字键盘2")]
        NumPad2,

        /// <summary>
        /// 数字键盘3
        /// </summary>
        [Description("数字键盘3")]
        NumPad3,

        /// <summary>
        /// 数字键盘4
        /// </summary>
        [Description("数字键盘4")]
        NumPad4,

        /// <summary>
        /// 数字键盘5
        /// </summary>
        [Description("数字键盘5")]
        NumPad5,

        /// <summary>
        /// 数字键盘6
        /// </summary>
        [Description("数字键盘6")]
        NumPad6,

        /// <summary>
        /// 数字键盘7
        /// </summary>
        [Description("数字键盘7")]
        NumPad7,

        /// <summary>
        /// 数字键盘8
        /// </summary>
        [Description("数字键盘8")]
        NumPad8,

        /// <summary>
        /// 数字键盘9
        /// </summary>
        [Description("数字键盘9")]
        NumPad9,

        /// <summary>
        /// 数字键盘 ✳
        /// </summary>
        [Description("数字键盘*")]
        Multiply,

        /// <summary>
        /// 数字键盘 ＋
        /// </summary>
        [Description("数字键盘+")]
        Add,

        /// <summary>
        /// ,
        /// </summary>
        [Description("数字键盘,")]
        Separator,

        /// <summary>
        /// 数字键盘 －
        /// </summary>
        [Description("数字键盘-")]
        Subtract,

        /// <summary>
        /// 数字键盘 .
        /// </summary>
        [Description("数字键盘.")]
        Decimal,

        /// <summary>
        /// 数字键盘 / 
        /// </summary>
        [Description("数字键盘/")]
        Divide,

        #endregion 按键 - 键盘



        // used by RenmeBex.KeyLink.Base.Lib
        /// <summary>
        /// F13
        /// </summary>
        [Description("F13")]
        F13 = 2000,

        /// <summary>
        /// F14
        /// </summary>
        [Description("F14")]
        F14 = 2001,

        /// <summary>
        /// F15
        /// </summary>
        [Description("F15")]
        F15 = 2002,

        /// <summary>
        /// ControlD
        /// </summary>
        [Description("ControlD")]
        ControlD = 2003,

        /// <summary>
        /// LeftDMSMaster
        /// </summary>
        [Description("LeftDMSMaster")]
        LeftDMSMaster = 2004,

        /// <summary>
        /// RightDMSMaster
        /// </summary>
        [Description("RightDMSMaster")]
        RightDMSMaster = 2005,

        /// <summary>
        /// RightLeftCtrl
        /// </summary>
        [Description("RightLeftCtrl")]
        RightLeftCtrl = 2006,

        /// <summary>
        /// RightLeftAlt
        /// </summary>
        [Description("RightLeftAlt")]
        RightLeftAlt = 2007,

        /// <summary>
        /// RightLeftCmd
        /// </summary>
        [Description("RightLeftCmd")]
        RightLeftCmd = 2008,

        /// <summary>
        /// RightLeftDmsMaster
        /// </summary>
        [Description("RightLeftDmsMaster")]
        RightLeftDmsMaster = 2009,

        // used by the RenmeBex.Equipment and RenmeBex.Framework.Core libraries
        /// <summary>
        /// Multimedia1
        /// </summary>
        [Description("Multimedia1")]
        Multimedia1 = 3000,

        /// <summary>
        /// Multimedia2
        /// </summary>
        [Description("Multimedia2")]
        Multimedia2 = 3001,

        /// <summary>
        /// Multimedia3
        /// </summary>
        [Description("Multimedia3")]
        Multimedia3 = 3002,

        /// <summary>
        /// Multimedia4
        /// </summary>
        [Description("Multimedia4")]
        Multimedia4 = 3003,

        /// <summary>
        /// Multimedia5
        /// </summary>
        [Description("Multimedia5")]
        Multimedia5 = 3004,

        /// <summary>
        /// Multimedia6
        /// </summary>
        [Description("Multimedia6")]
        Multimedia6 = 3005,

        /// <summary>
        /// Multimedia7
        /// </summary>
        [Description("Multimedia7")]
        Multimedia7 = 3006,

        /// <summary>
        /// Multimedia8
        /// </summary>
        [Description("Multimedia8")]
        Multimedia8 = 3007,

        /// <summary>
        /// Multimedia9
        /// </summary>
        [Description("Multimedia9")]
        Multimedia9 = 3008,

        /// <summary>
        /// Multimedia10
        /// </summary>
        [Description("Multimedia10")]
        Multimedia10 = 3009,

        /// <summary>
        /// Multimedia11
        /// </summary>
        [Description("Multimedia11")]
        Multimedia11 = 3010,

        /// <summary>
        /// Multimedia12
        /// </summary>
        [Description("Multimedia12")]
        Multimedia12 = 3011,

        /// <summary>
        /// FootswitchSingle
        /// </summary>
        [Description("FootswitchSingle")]
        FootswitchSingle = 3012,

        /// <summary>
        /// FootswitchDouble
        /// </summary>
        [Description("FootswitchDouble")]
        FootswitchDouble = 3013,

        /// <summary>
        /// FootswitchDouble4Key
        /// </summary>
        [Description("FootswitchDouble4Key")]
        FootswitchDouble4Key = 3014,

        /// <summary>
        /// FootswitchTriple
        /// </summary>
        [Description("FootswitchTriple")]
        FootswitchTriple = 3015,

        /// <summary>
        /// MouseForwardSingle
        /// </summary>
        [Description("MouseForwardSingle")]
        MouseForwardSingle = 3016,

        /// <summary>
        /// MouseForwardDouble
        /// </summary>
        [Description("MouseForwardDouble")]
        MouseForwardDouble = 3017,

        /// <summary>
        /// MouseForwardTriple
        /// </summary>
        [Description("MouseForwardTriple")]
        MouseForwardTriple = 3018,

        /// <summary>
        /// MouseBackSingle
        /// </summary>
        [Description("MouseBackSingle")]
        MouseBackSingle = 3019,

        /// <summary>
        /// MouseBackDouble
        /// </summary>
        [Description("MouseBackDouble")]
        MouseBackDouble = 3020,

        /// <summary>
        /// MouseBackTriple
        /// </summary>
        [Description("MouseBackTriple")]
        MouseBackTriple = 3021,

        /// <summary>
        /// FscRightSingle
        /// </summary>
        [Description("FscRightSingle")]
        FscRightSingle = 3022,

        /// <summary>
        /// FscRightDouble
        /// </summary>
        [Description("FscRightDouble")]
        FscRightDouble = 3023,

        /// <summary>
        /// 滑动
        /// </summary>
        [Description("滑动")]
        滑动 = 3024,

        /// <summary>
        /// Function
        /// </summary>
        [Description("Function")]
        Function = 3025,

        /// <summary>
        /// FunctionWithShift
        /// </summary>
        [Description("FunctionWithShift")]
        FunctionWithShift = 3026,

        /// <summary>
        /// DigitAndSymbol
        /// </summary>
        [Description("DigitAndSymbol")]
        DigitAndSymbol = 3027,

        /// <summary>
        /// DigitAndSymbolWithShift
        /// </summary>
        [Description("DigitAndSymbolWithShift")]
        DigitAndSymbolWithShift = 3028,

        /// <summary>
        /// Letter
        /// </summary>
        [Description("Letter")]
        Letter = 3029,

        /// <summary>
        /// LetterWithShift
        /// </summary>
        [Description("LetterWithShift")]
        LetterWithShift = 3030,

        /// <summary>
        /// NumPad
        /// </summary>
        [Description("NumPad")]
        NumPad = 3031,

        /// <summary>
        /// IpSpecial
        /// </summary>
        [Description("IpSpecial")]
        IpSpecial = 3032,

        /// <summary>
        /// ProtectMode
        /// </summary>
        [Description("ProtectMode")]
        ProtectMode = 3033,

        /// <summary>
        /// Symbol
        /// </summary>
        [Description("Symbol")]
        Symbol = 3034,

        /// <summary>
        /// SymbolWithShift
        /// </summary>
        [Description("SymbolWithShift")]
        SymbolWithShift = 3035,

        /// <summary>
        /// FlowRateControl
        /// </summary>
        [Description("FlowRateControl")]
        FlowRateControl = 3036,
    }
}
