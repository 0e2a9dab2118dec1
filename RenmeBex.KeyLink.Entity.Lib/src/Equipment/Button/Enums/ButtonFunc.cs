using System;
using System.ComponentModel;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Attributes;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Gesture.Attributes;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums
{
    /// <summary>
    /// Button功能枚举码
    /// </summary>
    public enum ButtonFunc
    {
        #region 其他
        /// <summary>
        /// NULL
        /// </summary>
        [Description("NULL")]
        [UnbindEnumExtended]
        NULL = -1,
        #endregion

        #region 键盘映射
        /// <summary>
        /// 0
        /// </summary>
        [Description("0")]
        [KeyboardFunc]
        D0 = 48,

        /// <summary>
        /// 1
        /// </summary>
        [Description("1")]
        [KeyboardFunc]
        D1 = 49,

        /// <summary>
        /// 2
        /// </summary>
        [Description("2")]
        [KeyboardFunc]
        D2 = 50,

        /// <summary>
        /// 3
        /// </summary>
        [Description("3")]
        [KeyboardFunc]
        D3 = 51,

        /// <summary>
        /// 4
        /// </summary>
        [Description("4")]
        [KeyboardFunc]
        D4 = 52,

        /// <summary>
        /// 5
        /// </summary>
        [Description("5")]
        [KeyboardFunc]
        D5 = 53,

        /// <summary>
        /// 6
        /// </summary>
        [Description("6")]
        [KeyboardFunc]
        D6 = 54,

        /// <summary>
        /// 7
        /// </summary>
        [Description("7")]
        [KeyboardFunc]
        D7 = 55,

        /// <summary>
        /// 8
        /// </summary>
        [Description("8")]
        [KeyboardFunc]
        D8 = 56,

        /// <summary>
        /// 9
        /// </summary>
        [Description("9")]
        [KeyboardFunc]
        D9 = 57,

        /// <summary>
        /// A
        /// </summary>
        [Description("A")]
        [KeyboardFunc]
        A = 65,

        /// <summary>
        /// B
        /// </summary>
        [Description("B")]
        [KeyboardFunc]
        B = 66,

        /// <summary>
        /// C
        /// </summary>
        [Description("C")]
        [KeyboardFunc]
        C = 67,

        /// <summary>
        /// D
        /// </summary>
        [Description("D")]
        [KeyboardFunc]
        D = 68,

        /// <summary>
        /// E
        /// </summary>
        [Description("E")]
        [KeyboardFunc]
        E = 69,

        /// <summary>
        /// F
        /// </summary>
        [Description("F")]
        [KeyboardFunc]
        F = 70,

        /// <summary>
        /// G
        /// </summary>
        [Description("G")]
        [KeyboardFunc]
        G = 71,

        /// <summary>
        /// H
        /// </summary>
        [Description("H")]
        [KeyboardFunc]
        H = 72,

        /// <summary>
        /// I
        /// </summary>
        [Description("I")]
        [KeyboardFunc]
        I = 73,

        /// <summary>
        /// J
        /// </summary>
        [Description("J")]
        [KeyboardFunc]
        J = 74,

        /// <summary>
        /// K
        /// </summary>
        [Description("K")]
        [KeyboardFunc]
        K = 75,

        /// <summary>
        /// L
        /// </summary>
        [Description("L")]
        [KeyboardFunc]
        L = 76,

        /// <summary>
        /// M
        /// </summary>
        [Description("M")]
        [KeyboardFunc]
        M = 77,

        /// <summary>
        /// N
        /// </summary>
        [Description("N")]
        [KeyboardFunc]
        N = 78,

        /// <summary>
        /// O
        /// </summary>
        [Description("O")]
        [KeyboardFunc]
        O = 79,

        /// <summary>
        /// P
        /// </summary>
        [Description("P")]
        [KeyboardFunc]
        P = 80,

        /// <summary>
        /// Q
        /// </summary>
        [Description("Q")]
        [KeyboardFunc]
        Q = 81,

        /// <summary>
        /// R
        /// </summary>
        [Description("R")]
        [KeyboardFunc]
        R = 82,

        /// <summary>
        /// S
        /// </summary>
        [Description("S")]
        [KeyboardFunc]
        S = 83,

        /// <summary>
        /// T
        /// </summary>
        [Description("T")]
        [KeyboardFunc]
        T = 84,

        /// <summary>
        /// U
        /// </summary>
        [Description("U")]
        [KeyboardFunc]
        U = 85,

        /// <summary>
        /// V
        /// </summary>
        [Description("V")]
        [KeyboardFunc]
        V = 86,

        /// <summary>
        /// W
        /// </summary>
        [Description("W")]
        [KeyboardFunc]
        W = 87,

        /// <summary>
        /// X
        /// </summary>
        [Description("X")]
        [KeyboardFunc]
        X = 88,

        /// <summary>
        /// Y
        /// </summary>
        [Description("Y")]
        [KeyboardFunc]
        Y = 89,

        /// <summary>
        /// Z
        /// </summary>
        [Description("Z")]
        [KeyboardFunc]
        Z = 90,

        /// <summary>
        /// Backspace
        /// </summary>
        [Description("Backspace")]
        [KeyboardFunc]
        Back = 8,

        /// <summary>
        /// Tab
        /// </summary>
        [Description("Tab")]
        [KeyboardFunc]
        Tab = 9,

        /// <summary>
        /// Enter
        /// </summary>
        [Description("Enter")]
        [KeyboardFunc]
        Enter = 13,

        /// <summary>
        /// Return
        /// </summary>
        [Description("Return")]
        [KeyboardFunc]
        Return = 14,

        /// <summary>
        /// Esc
        /// </summary>
        [Description("Esc")]
        [KeyboardFunc]
        Escape = 27,

        /// <summary>
        /// Space
        /// </summary>
        [Description("Space")]
        [KeyboardFunc]
        Space = 32,

        /// <summary>
        /// Delete
        /// </summary>
        [Description("Delete")]
        [KeyboardFunc]
        Delete = 46,

        /// <summary>
        /// Insert
        /// </summary>
        [Description("Insert")]
        [KeyboardFunc]
        Insert = 45,

        /// <summary>
        /// Home
        /// </summary>
        [Description("Home")]
        [KeyboardFunc]
        Home = 36,

        /// <summary>
        /// End
        /// </summary>
        [Description("End")]
        [KeyboardFunc]
        End = 35,

        /// <summary>
        /// PageUp
        /// </summary>
        [Description("PageUp")]
        [KeyboardFunc]
        PageUp = 33,

        /// <summary>
        /// PageDown
        /// </summary>
        [Description("PageDown")]
        [KeyboardFunc]
        PageDown = 34,

        /// <summary>
        /// PrintScreen
        /// </summary>
        [Description("PrintScreen")]
        [KeyboardFunc]
        PrintScreen = 44,

        /// <summary>
        /// Pause
        /// </summary>
        [Description("Pause")]
        [KeyboardFunc]
        Pause = 19,

        /// <summary>
        /// Application
        /// </summary>
        [Description("Application")]
        [KeyboardFunc]
        Apps = 93,

        /// <summary>
        /// Shift
        /// </summary>
        [Description("Shift")]
        [KeyboardFunc]
        ShiftKey = 16,

        /// <summary>
        /// Ctrl
        /// </summary>
        [Description("Ctrl")]
        [KeyboardFunc]
        ControlKey = 17,

        /// <summary>
        /// Alt
        /// </summary>
        [Description("Alt")]
        [KeyboardFunc]
        Menu = 18,

        /// <summary>
        /// CapsLock
        /// </summary>
        [Description("CapsLock")]
        [KeyboardFunc]
        CapsLock = 20,

        /// <summary>
        /// NumLock
        /// </summary>
        [Description("NumLock")]
        [KeyboardFunc]
        NumLock = 144,

        /// <summary>
        /// ScrollLock
        /// </summary>
        [Description("ScrollLock")]
        [KeyboardFunc]
        ScrollLock = 145,

        /// <summary>
        /// Left Shift
        /// </summary>
        [Description("Left Shift")]
        [KeyboardFunc]
        LShiftKey = 160,

        /// <summary>
        /// Right Shift
        /// </summary>
        [Description("Right Shift")]
        [KeyboardFunc]
        RShiftKey = 161,

        /// <summary>
        /// Left Ctrl
        /// </summary>
        [Description("Left Ctrl")]
        [KeyboardFunc]
        LControlKey = 162,

        /// <summary>
        /// Right Ctrl
        /// </summary>
        [Description("Right Ctrl")]
        [KeyboardFunc]
        RControlKey = 163,

        /// <summary>
        /// Left Alt
        /// </summary>
        [Description("Left Alt")]
        [KeyboardFunc]
        LMenu = 164,

        /// <summary>
        /// Right Alt
        /// </summary>
        [Description("Right Alt")]
        [KeyboardFunc]
        RMenu = 165,

        /// <summary>
        /// Left Win
        /// </summary>
        [Description("Left Win")]
        [KeyboardFunc]
        LWin = 91,

        /// <summary>
        /// Right Win
        /// </summary>
        [Description("Right Win")]
        [KeyboardFunc]
        RWin = 92,

        /// <summary>
        /// F1
        /// </summary>
        [Description("F1")]
        [KeyboardFunc]
        F1 = 112,

        /// <summary>
        /// F2
        /// </summary>
        [Description("F2")]
        [KeyboardFunc]
        F2 = 113,

        /// <summary>
        /// F3
        /// </summary>
        [Description("F3")]
        [KeyboardFunc]
        F3 = 114,

        /// <summary>
        /// F4
        /// </summary>
        [Description("F4")]
        [KeyboardFunc]
        F4 = 115,

        /// <summary>
        /// F5
        /// </summary>
        [Description("F5")]
        [KeyboardFunc]
        F5 = 116,

        /// <summary>
        /// F6
        /// </summary>
        [Description("F6")]
        [KeyboardFunc]
        F6 = 117,

        /// <summary>
        /// F7
        /// </summary>
        [Description("F7")]
        [KeyboardFunc]
        F7 = 118,

        /// <summary>
        /// F8
        /// </summary>
        [Description("F8")]
        [KeyboardFunc]
        F8 = 119,

        /// <summary>
        /// F9
        /// </summary>
        [Description("F9")]
        [KeyboardFunc]
        F9 = 120,

        /// <summary>
        /// F10
        /// </summary>
        [Description("F10")]
        [KeyboardFunc]
        F10 = 121,

        /// <summary>
        /// F11
        /// </summary>
        [Description("F11")]
        [KeyboardFunc]
        F11 = 122,

        /// <summary>
        /// F12
        /// </summary>
        [Description("F12")]
        [KeyboardFunc]
        F12 = 123,

        /// <summary>
        /// F13
        /// </summary>
        [Description("F13")]
        [KeyboardFunc]
        F13 = 124,

        /// <summary>
        /// F14
        /// </summary>
        [Description("F14")]
        [KeyboardFunc]
        F14 = 125,

        /// <summary>
        /// F15
        /// </summary>
        [Description("F15")]
        [KeyboardFunc]
        F15 = 126,

        /// <summary>
        /// F16
        /// </summary>
        [Description("F16")]
        [KeyboardFunc]
        F16 = 127,

        /// <summary>
        /// F17
        /// </summary>
        [Description("F17")]
        [KeyboardFunc]
        F17 = 128,

        /// <summary>
        /// F18
        /// </summary>
        [Description("F18")]
        [KeyboardFunc]
        F18 = 129,

        /// <summary>
        /// F19
        /// </summary>
        [Description("F19")]
        [KeyboardFunc]
        F19 = 130,

        /// <summary>
        /// F20
        /// </summary>
        [Description("F20")]
        [KeyboardFunc]
        F20 = 131,

        /// <summary>
        /// F21
        /// </summary>
        [Description("F21")]
        [KeyboardFunc]
        F21 = 132,

        /// <summary>
        /// F22
        /// </summary>
        [Description("F22")]
        [KeyboardFunc]
        F22 = 133,

        /// <summary>
        /// F23
        /// </summary>
        [Description("F23")]
        [KeyboardFunc]
        F23 = 134,

        /// <summary>
        /// F24
        /// </summary>
        [Description("F24")]
        [KeyboardFunc]
        F24 = 135,

        /// <summary>
        /// NumPad0
        /// </summary>
        [Description("NumPad0")]
        [KeyboardFunc]
        NumPad0 = 96,

        /// <summary>
        /// NumPad1
        /// </summary>
        [Description("NumPad1")]
        [KeyboardFunc]
        NumPad1 = 97,

        /// <summary>
        /// NumPad2
        /// </summary>
        [Description("NumPad2")]
        [KeyboardFunc]
        NumPad2 = 98,

        /// <summary>
        /// NumPad3
        /// </summary>
        [Description("NumPad3")]
        [KeyboardFunc]
        NumPad3 = 99,

        /// <summary>
        /// NumPad4
        /// </summary>
        [Description("NumPad4")]
        [KeyboardFunc]
        NumPad4 = 100,

        /// <summary>
        /// NumPad5
        /// </summary>
        [Description("NumPad5")]
        [KeyboardFunc]
        NumPad5 = 101,

        /// <summary>
        /// NumPad6
        /// </summary>
        [Description("NumPad6")]
        [KeyboardFunc]
        NumPad6 = 102,

        /// <summary>
        /// NumPad7
        /// </summary>
        [Description("NumPad7")]
        [KeyboardFunc]
        NumPad7 = 103,

        /// <summary>
        /// NumPad8
        /// </summary>
        [Description("NumPad8")]
        [KeyboardFunc]
        NumPad8 = 104,

        /// <summary>
        /// NumPad9
        /// </summary>
        [Description("NumPad9")]
        [KeyboardFunc]
        NumPad9 = 105,

        /// <summary>
        /// Multiply
        /// </summary>
        [Description("Multiply")]
        [KeyboardFunc]
        Multiply = 106,

        /// <summary>
        /// Add
        /// </summary>
        [Description("Add")]
        [KeyboardFunc]
        Add = 107,

        /// <summary>
        /// Subtract
        /// </summary>
        [Description("Subtract")]
        [KeyboardFunc]
        Subtract = 109,

        /// <summary>
        /// Decimal
        /// </summary>
        [Description("Decimal")]
        [KeyboardFunc]
        Decimal = 110,

        /// <summary>
        /// Divide
        /// </summary>
        [Description("Divide")]
        [KeyboardFunc]
        Divide = 111,

        /// <summary>
        /// ;
        /// </summary>
        [Description(";")]
        [KeyboardFunc]
        OemSemicolon = 186,

        /// <summary>
        /// =
        /// </summary>
        [Description("=")]
        [KeyboardFunc]
        OemPlus = 187,

        /// <summary>
        /// ,
        /// </summary>
        [Description(",")]
        [KeyboardFunc]
        OemComma = 188,

        /// <summary>
        /// -
        /// </summary>
        [Description("-")]
        [KeyboardFunc]
        OemMinus = 189,

        /// <summary>
        /// .
        /// </summary>
        [Description(".")]
        [KeyboardFunc]
        OemPeriod = 190,

        /// <summary>
        /// /
        /// </summary>
        [Description("/")]
        [KeyboardFunc]
        OemQuestion = 191,

        /// <summary>
        /// `
        /// </summary>
        [Description("`")]
        [KeyboardFunc]
        OemTilde = 192,

        /// <summary>
        /// [
        /// </summary>
        [Description("[")]
        [KeyboardFunc]
        OemOpenBrackets = 219,

        /// <summary>
        /// ]
        /// </summary>
        [Description("]")]
        [KeyboardFunc]
        OemCloseBrackets = 221,

        /// <summary>
        /// \
        /// </summary>
        [Description("\\")]
        [KeyboardFunc]
        OemBackslash = 220,

        /// <summary>
        /// '
        /// </summary>
        [Description("'")]
        [KeyboardFunc]
        OemQuotes = 222,

        /// <summary>
        /// |
        /// </summary>
        [Description("|")]
        [KeyboardFunc]
        OemPipe = 220,    // 同 \

        /// <summary>
        /// Left
        /// </summary>
        [Description("Left")]
        [KeyboardFunc]
        Left = 0x25,

        /// <summary>
        /// Up
        /// </summary>
        [Description("Up")]
        [KeyboardFunc]
        Up = 0x26,

        /// <summary>
        /// Right
        /// </summary>
        [Description("Right")]
        [KeyboardFunc]
        Right = 39,

        /// <summary>
        /// Down
        /// </summary>
        [Description("Down")]
        [KeyboardFunc]
        Down = 40,
        #endregion

        #region 鼠标映射
        /// <summary>
        /// 双击
        /// </summary>
        [Description("双击")]
        Mouse_DoubleClick = 301,

        /// <summary>
        /// 三击
        /// </summary>
        [Description("三击")]
        Mouse_ThreeClick = 302,

        /// <summary>
        /// 左键
        /// </summary>
        [Description("左键")]
        [MouseFunc]
        Mouse_LeftClick = 303,

        /// <summary>
        /// 右键
        /// </summary>
        [Description("右键")]
        [MouseFunc]
        Mouse_RightClick = 304,

        /// <summary>
        /// 滚轮键
        /// </summary>
        [Description("滚轮键")]
        [MouseFunc]
        Mouse_ScrollClick = 305,

        /// <summary>
        /// 后退键
        /// </summary>
        [Description("后退键")]
        [MouseFunc]
        Mouse_Backward = 306,

        /// <summary>
        /// 前进键
        /// </summary>
        [Description("前进键")]
        [MouseFunc]
        Mouse_Forward = 307,

        /// <summary>
        /// 向上滚动
        /// </summary>
        [Description("向上滚动")]
        Mouse_ScrollUp = 308,

        /// <summary>
        /// 向下滚动
        /// </summary>
        [Description("向下滚动")]
        Mouse_ScrollDown = 309,

        /// <summary>
        /// 向左滚动
        /// </summary>
        [Description("向左滚动")]
        Mouse_ScrollLeft = 310,

        /// <summary>
        /// 向右滚动
        /// </summary>
        [Description("向右滚动")]
        Mouse_ScrollRight = 311,

        /// <summary>
        /// 高级点击
        /// </summary>
        [Description("高级点击")]
        AdvancedClick = 312,
        #endregion

        #region 功能键
        /// <summary>
        /// 重置
        /// </summary>
        [Description("重置")]
        Preset = 351,

        /// <summary>
        /// 无动作
        /// </summary>
        [Description("无动作")]
        NoAction = 352,

        /// <summary>
        /// 高效动作
        /// </summary>
        [Description("高效动作")]
        EfficientAction = 353,
        #endregion

        #region 多媒体映射
        /// <summary>
        /// 扬声器静音
        /// </summary>
        [Description("扬声器静音")]
        Media_Mute = 401,

        /// <summary>
        /// 音量减少
        /// </summary>
        [Description("音量减少")]
        Media_VolumeDown = 402,

        /// <summary>
        /// 音量增大
        /// </summary>
        [Description("音量增大")]
        Media_VolumeUp = 403,

        /// <summary>
        /// 上一曲
        /// </summary>
        [Description("上一曲")]
        Media_PreviousTrack = 404,

        /// <summary>
        /// 下一曲
        /// </summary>
        [Description("下一曲")]
        Media_NextTrack = 405,

        /// <summary>
        /// 播放/暂停
        /// </summary>
        [Description("播放/暂停")]
        Media_PlayOrPause = 406,

        /// <summary>
        /// 停止
        /// </summary>
        [Description("停止")]
        Media_Stop = 407,

        /// <summary>
        /// 麦克风静音
        /// </summary>
        [Description("麦克风静音")]
        Media_MicrophoneMute = 408,
        #endregion

        #region Windows
        #region 高效动作

        /// <summary>
        /// 手势
        /// </summary>
        [Description("手势")]
        Gesture = 451,
        #endregion

        #region 一键操作
        /// <summary>
        /// 切换应用程序
        /// </summary>
        [Description("切换应用程序")]
        SwitchApp = 452,

        /// <summary>
        /// 向左切换应用程序
        /// </summary>
        [Description("向左切换应用程序")]
        SwitchAppLeft = 453,

        /// <summary>
        /// 向右切换应用程序
        /// </summary>
        [Description("向右切换应用程序")]
        SwitchAppRight = 454,

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [Description("关闭窗口")]
        CloseWindow = 455,

        /// <summary>
        /// 最大化窗口
        /// </summary>
        [Description("最大化窗口")]
        [GestureOnceFunc]
        MaximizeWindow = 456,

        /// <summary>
        /// 最小化窗口
        /// </summary>
        [Description("最小化窗口")]
        [GestureOnceFunc]
        MinimizedWindow = 457,

        /// <summary>
        /// 新标签页
        /// </summary>
        [Description("新标签页")]
        NewTabPage = 458,

        /// <summary>
        /// 打开应用程序
        /// </summary>
        [Description("打开应用程序")]
        OpenApp = 459,

        /// <summary>
        /// 打开文件
        /// </summary>
        [Description("打开文件")]
        OpenFile = 460,

        /// <summary>
        /// 打开文件夹
        /// </summary>
        [Description("打开文件夹")]
        OpenFolder = 461,

        /// <summary>
        /// 剪切
        /// </summary>
        [Description("剪切")]
        Cut = 462,

        /// <summary>
        /// 复制
        /// </summary>
        [Description("复制")]
        Copy = 463,

        /// <summary>
        /// 粘贴
        /// </summary>
        [Description("粘贴")]
        Paste = 464,

        /// <summary>
        /// 撤销
        /// </summary>
        [Description("撤销")]
        Undo = 465,

        /// <summary>
        /// 重做
        /// </summary>
        [Description("重做")]
        Redo = 466,

        /// <summary>
        /// 放大
        /// </summary>
        [Description("放大")]
        Magnify = 467,

        /// <summary>
        /// 缩小
        /// </summary>
        [Description("缩小")]
        Lessen = 468,

        /// <summary>
        /// 此PC
        /// </summary>
        [Description("此PC")]
        ThisPc = 469,

        /// <summary>
        /// 计算器
        /// </summary>
        [Description("计算器")]
        Calculator = 470,

        /// <summary>
        /// 文本
        /// </summary>
        [Description("文本")]
        Text = 471,

        /// <summary>
        /// 关闭标签页
        /// </summary>
        [Description("关闭标签页")]
        CloseTabPage = 472,

        /// <summary>
        /// 首页
        /// </summary>
        [Description("首页")]
        OpenHomePage = 473,
        #endregion

        #region 系统操作
        /// <summary>
        /// 亮度升高
        /// </summary>
        [Description("亮度升高")]
        TurnUpBrightness = 501,

        /// <summary>
        /// 亮度降低
        /// </summary>
        [Description("亮度降低")]
        TurnDownBrightness = 502,

        /// <summary>
        /// 右Ctrl
        /// </summary>
        [Description("右Ctrl")]
        RightCtrl = 503,

        /// <summary>
        /// 听写
        /// </summary>
        [Description("听写")]
        Dictation = 504,

        /// <summary>
        /// 屏幕截图
        /// </summary>
        [Description("屏幕截图")]
        SystemPrintScreen = 505,

        /// <summary>
        /// 语音输入
        /// </summary>
        [Description("语音输入")]
        VoiceInput = 506,

        /// <summary>
        /// 操作中心
        /// </summary>
        [Description("操作中心")]
        OperationCenter = 507,

        /// <summary>
        /// 桌面向右
        /// </summary>
        [Description("桌面向右")]
        DesktopFacesRight = 508,

        /// <summary>
        /// 桌面向左
        /// </summary>
        [Description("桌面向左")]
        DesktopFacesLeft = 509,

        /// <summary>
        /// 表情符号
        /// </summary>
        [Description("表情符号")]
        Emoji = 510,

        /// <summary>
        /// 输入语言
        /// </summary>
        [Description("输入语言")]
        InputLanguage = 511,

        /// <summary>
        /// 锁定
        /// </summary>
        [Description("锁定")]
        Lock = 512,

        /// <summary>
        /// 开始菜单
        /// </summary>
        [Description("开始菜单")]
        [GestureOnceFunc]
        StartMenu = 513,

        /// <summary>
        /// 显示Or隐藏桌面
        /// </summary>
        [Description("显示Or隐藏桌面")]
        [GestureOnceFunc]
        ShowDesktop = 514,

        /// <summary>
        /// 任务视图
        /// </summary>
        [Description("任务视图")]
        [GestureOnceFunc]
        TaskView = 515,

        /// <summary>
        /// 向左贴靠
        /// </summary>
        [Description("向左贴靠")]
        LeanLeft = 516,

        /// <summary>
        /// 向右贴靠
        /// </summary>
        [Description("向右贴靠")]
        LeanRight = 517,

        /// <summary>
        /// 左旋转
        /// </summary>
        [Description("左旋转")]
        RotateLeft = 518,

        /// <summary>
        /// 右旋转
        /// </summary>
        [Description("右旋转")]
        RotateRight = 519,

        /// <summary>
        /// 缩放重置
        /// </summary>
        [Description("缩放重置")]
        ZoomReset = 520,

        /// <summary>
        /// 键盘按键
        /// </summary>
        [Description("键盘按键")]
        Keyboard = 521,

        /// <summary>
        /// WindowsCopilot
        /// </summary>
        [Description("WindowsCopilot")]
        WindowsCopilot = 522,

        /// <summary>
        /// 应用程式菜单
        /// </summary>
        [Description("应用程式菜单")]
        ApplicationMenu = 523,

        /// <summary>
        /// 设置
        /// </summary>
        [Description("设置")]
        Setting = 524,

        /// <summary>
        /// 关机
        /// </summary>
        [Description("关机")]
        ShutDown = 525,

        /// <summary>
        /// 睡眠
        /// </summary>
        [Description("睡眠")]
        Sleep = 526,

        /// <summary>
        /// 刷新
        /// </summary>
        [Description("刷新")]
        Refresh = 527,

        /// <summary>
        /// 打印
        /// </summary>
        [Description("打印")]
        Print = 528,

        /// <summary>
        /// 搜索
        /// </summary>
        [Description("搜索")]
        Search = 529,

        /// <summary>
        /// Windows高对比度
        /// </summary>
        [Description("Windows高对比度")]
        WindowsHighContrast = 530,
        #endregion
        #endregion

        #region MacOS
        #region 高效动作
        /// <summary>
        /// 启动台
        /// </summary>
        [Description("启动台")]
        Launchpad = 531,

        /// <summary>
        /// 调度中心
        /// </summary>
        [Description("调度中心")]
        MissionControl = 532,

        /// <summary>
        /// AppExposé
        /// </summary>
        [Description("AppExposé")]
        AppExpose = 533,

        /// <summary>
        /// 智能缩放
        /// </summary>
        [Description("智能缩放")]
        SmartZoom = 534,

        /// <summary>
        /// 勿扰模式
        /// </summary>
        [Description("勿扰模式")]
        DoNotDisturb = 535,

        // used by RenmeBex.KeyLink.Base.Lib
        /// <summary>
        /// OpenUrl
        /// </summary>
        [Description("OpenUrl")]
        OpenUrl = 2000,

        /// <summary>
        /// HoldControl
        /// </summary>
        [Description("HoldControl")]
        HoldControl = 2001,

        /// <summary>
        /// MouseDecelerateFuncU
        /// </summary>
        [Description("MouseDecelerateFuncU")]
        MouseDecelerateFuncU = 2002,

        /// <summary>
        /// MouseDecelerateFuncD
        /// </summary>
        [Description("MouseDecelerateFuncD")]
        MouseDecelerateFuncD = 2003,

        /// <summary>
        /// MouseDecelerateFuncL
        /// </summary>
        [Description("MouseDecelerateFuncL")]
        MouseDecelerateFuncL = 2004,

        /// <summary>
        /// MouseDecelerateFuncR
        /// </summary>
        [Description("MouseDecelerateFuncR")]
        MouseDecelerateFuncR = 2005,

        /// <summary>
        /// AcceleratorKeysFuncU
        /// </summary>
        [Description("AcceleratorKeysFuncU")]
        AcceleratorKeysFuncU = 2006,

        /// <summary>
        /// AcceleratorKeysFuncD
        /// </summary>
        [Description("AcceleratorKeysFuncD")]
        AcceleratorKeysFuncD = 2007,

        /// <summary>
        /// ScrollPagesHorizontallyFuncD
        /// </summary>
        [Description("ScrollPagesHorizontallyFuncD")]
        ScrollPagesHorizontallyFuncD = 2008,

        /// <summary>
        /// ScrollPagesHorizontallyFuncU
        /// </summary>
        [Description("ScrollPagesHorizontallyFuncU")]
        ScrollPagesHorizontallyFuncU = 2009,

        /// <summary>
        /// AcceleratorKeysFuncL
        /// </summary>
        [Description("AcceleratorKeysFuncL")]
        AcceleratorKeysFuncL = 2010,

        /// <summary>
        /// MouseMeKeyU
        /// </summary>
        [Description("MouseMeKeyU")]
        MouseMeKeyU = 2011,

        /// <summary>
        /// MouseMeKeyD
        /// </summary>
        [Description("MouseMeKeyD")]
        MouseMeKeyD = 2012,

        /// <summary>
        /// MouseMeKeyL
        /// </summary>
        [Description("MouseMeKeyL")]
        MouseMeKeyL = 2013,

        /// <summary>
        /// MouseMagnetismU
        /// </summary>
        [Description("MouseMagnetismU")]
        MouseMagnetismU = 2014,

        /// <summary>
        /// MouseMagnetismL
        /// </summary>
        [Description("MouseMagnetismL")]
        MouseMagnetismL = 2015,

        /// <summary>
        /// VerticalScrollUpKeyF
        /// </summary>
        [Description("VerticalScrollUpKeyF")]
        VerticalScrollUpKeyF = 2016,

        /// <summary>
        /// VerticalScrollDnKeyF
        /// </summary>
        [Description("VerticalScrollDnKeyF")]
        VerticalScrollDnKeyF = 2017,

        /// <summary>
        /// LongPressL
        /// </summary>
        [Description("LongPressL")]
        LongPressL = 2018,

        /// <summary>
        /// LowSpeedFuncU
        /// </summary>
        [Description("LowSpeedFuncU")]
        LowSpeedFuncU = 2019,

        /// <summary>
        /// LowSpeedFuncD
        /// </summary>
        [Description("LowSpeedFuncD")]
        LowSpeedFuncD = 2020,

        /// <summary>
        /// LowSpeedFuncL
        /// </summary>
        [Description("LowSpeedFuncL")]
        LowSpeedFuncL = 2021,

        /// <summary>
        /// LowSpeedFuncR
        /// </summary>
        [Description("LowSpeedFuncR")]
        LowSpeedFuncR = 2022,

        /// <summary>
        /// SwitchLeftScreenF
        /// </summary>
        [Description("SwitchLeftScreenF")]
        SwitchLeftScreenF = 2023,

        /// <summary>
        /// SwitchRightScreenF
        /// </summary>
        [Description("SwitchRightScreenF")]
        SwitchRightScreenF = 2024,

        /// <summary>
        /// 系统_音量调节
        /// </summary>
        [Description("系统_音量调节")]
        ButtonFunc_RegButtonVolCtrl = 2025,

        /// <summary>
        /// 系统_开机
        /// </summary>
        [Description("系统_开机")]
        ButtonFunc_RegButtonSwitchPowerOn = 2026,

        /// <summary>
        /// 系统_开关机
        /// </summary>
        [Description("系统_开关机")]
        ButtonFunc_RegButtonSwitchPowerSwitch = 2027,

        /// <summary>
        /// 保存
        /// </summary>
        [Description("保存")]
        ButtonFunc_RegButtonSave = 2028,

        /// <summary>
        /// 另存为
        /// </summary>
        [Description("另存为")]
        ButtonFunc_RegButtonSave_Shift = 2029,

        /// <summary>
        /// 删除
        /// </summary>
        [Description("删除")]
        ButtonFunc_RegButtonDel = 2030,

        /// <summary>
        /// 左手模式
        /// </summary>
        [Description("左手模式")]
        ButtonFunc_RegButtonMouse_LeftCtrlMode_Operate = 2031,

        /// <summary>
        /// 右手模式
        /// </summary>
        [Description("右手模式")]
        ButtonFunc_RegButtonMouse_RightCtrlMode_Operate = 2032,

        /// <summary>
        /// 同用模式
        /// </summary>
        [Description("同用模式")]
        ButtonFunc_RegButtonMouse_LeftAndRightCtrlMode_Operate = 2033,

        /// <summary>
        /// 旁路键
        /// </summary>
        [Description("旁路键")]
        ButtonFunc_RegButtonMouse_bypass = 2034,

        /// <summary>
        /// 显示/隐藏
        /// </summary>
        [Description("显示/隐藏")]
        ButtonFun_RegButtonDisplayFormat = 2035,

        /// <summary>
        /// 直通
        /// </summary>
        [Description("直通")]
        ButtonFunc_RegButtonMouse_PassThrough = 2036,

        /// <summary>
        /// 鼠键隐藏
        /// </summary>
        [Description("鼠键隐藏")]
        ButtonFunc_RegButtonMouse_MouseHide = 2037,

        /// <summary>
        /// ButtonFunc_RegButtonMouse_MouseShow
        /// </summary>
        [Description("ButtonFunc_RegButtonMouse_MouseShow")]
        ButtonFunc_RegButtonMouse_MouseShow = 2038,

        /// <summary>
        /// ButtonFunc_RegButtonMouse_Lock
        /// </summary>
        [Description("ButtonFunc_RegButtonMouse_Lock")]
        ButtonFunc_RegButtonMouse_Lock = 2039,

        /// <summary>
        /// ButtonFunc_RegButtonMouse_Unlock
        /// </summary>
        [Description("ButtonFunc_RegButtonMouse_Unlock")]
        ButtonFunc_RegButtonMouse_Unlock = 2040,

        /// <summary>
        /// ButtonFunc_RegButtonCtrlSwitch
        /// </summary>
        [Description("ButtonFunc_RegButtonCtrlSwitch")]
        ButtonFunc_RegButtonCtrlSwitch = 2041,

        /// <summary>
        /// ButtonFunc_RegButtonCtrlPause
        /// </summary>
        [Description("ButtonFunc_RegButtonCtrlPause")]
        ButtonFunc_RegButtonCtrlPause = 2042,

        /// <summary>
        /// ButtonFunc_RegButtonCtrlResume
        /// </summary>
        [Description("ButtonFunc_RegButtonCtrlResume")]
        ButtonFunc_RegButtonCtrlResume = 2043,

        /// <summary>
        /// 切换模板_Mai2Key
        /// </summary>
        [Description("切换模板_Mai2Key")]
        ButtonFunc_RegButtonChangeShowTemplate = 2044,

        /// <summary>
        /// 切换模板_Keypad
        /// </summary>
        [Description("切换模板_Keypad")]
        ButtonFunc_RegButtonChangeShowKeyPad = 2045,

        /// <summary>
        /// ButtonFunc_RegButtonChangeHideKeyPad
        /// </summary>
        [Description("ButtonFunc_RegButtonChangeHideKeyPad")]
        ButtonFunc_RegButtonChangeHideKeyPad = 2046,

        /// <summary>
        /// ButtonFunc_RegButtonChangeNextTemplate
        /// </summary>
        [Description("ButtonFunc_RegButtonChangeNextTemplate")]
        ButtonFunc_RegButtonChangeNextTemplate = 2047,

        /// <summary>
        /// ButtonFunc_RegButtonChangePrevTemplate
        /// </summary>
        [Description("ButtonFunc_RegButtonChangePrevTemplate")]
        ButtonFunc_RegButtonChangePrevTemplate = 2048,

        /// <summary>
        /// 系统_手柄
        /// </summary>
        [Description("系统_手柄")]
        ButtonFunc_RegButtonGamepad = 2049,

        /// <summary>
        /// ButtonFunc_RegButtonGamepadOn
        /// </summary>
        [Description("ButtonFunc_RegButtonGamepadOn")]
        ButtonFunc_RegButtonGamepadOn = 2050,

        /// <summary>
        /// ButtonFunc_RegButtonGamepadOff
        /// </summary>
        [Description("ButtonFunc_RegButtonGamepadOff")]
        ButtonFunc_RegButtonGamepadOff = 2051,

        /// <summary>
        /// mai2Ctrl导航
        /// </summary>
        [Description("mai2Ctrl导航")]
        ButtonFunc_RegButtonCtrlNav = 2052,

        /// <summary>
        /// mai2Ctrl前滚
        /// </summary>
        [Description("mai2Ctrl前滚")]
        ButtonFunc_RegButtonCtrlMouseFront = 2053,

        /// <summary>
        /// mai2Ctrl套铁
        /// </summary>
        [Description("mai2Ctrl套铁")]
        ButtonFunc_RegButtonCtrlTaoTie = 2054,

        /// <summary>
        /// 分隔符
        /// </summary>
        [Description("分隔符")]
        ButtonFunc_RegButtonSplit = 2055,

        /// <summary>
        /// 导入profile
        /// </summary>
        [Description("导入profile")]
        ButtonFunc_RegButtonImportProfile = 2056,

        /// <summary>
        /// 固件更新
        /// </summary>
        [Description("固件更新")]
        ButtonFunc_RegButtonFirmwareUpdate = 2057,

        /// <summary>
        /// 自动获取取色
        /// </summary>
        [Description("自动获取取色")]
        MACRO_COLORPICKER = 2058,

        /// <summary>
        /// 获取取色
        /// </summary>
        [Description("获取取色")]
        MACRO_COLORPICK = 2059,

        /// <summary>
        /// 触控取色模式
        /// </summary>
        [Description("触控取色模式")]
        MACRO_COLOR_TOUCHMODE = 2060,

        /// <summary>
        /// 视频取色模式
        /// </summary>
        [Description("视频取色模式")]
        MACRO_COLOR_CAPMODE = 2061,

        /// <summary>
        /// 上一个
        /// </summary>
        [Description("上一个")]
        MACRO_COLOR_PREV = 2062,

        /// <summary>
        /// 下一个
        /// </summary>
        [Description("下一个")]
        MACRO_COLOR_NEXT = 2063,

        /// <summary>
        /// 创建识别位置
        /// </summary>
        [Description("创建识别位置")]
        MACRO_MACROSCREEN_STATIC = 2064,

        /// <summary>
        /// 修改识别位置
        /// </summary>
        [Description("修改识别位置")]
        MACRO_MACROSCREEN_EDIT = 2065,

        /// <summary>
        /// 删除识别位置
        /// </summary>
        [Description("删除识别位置")]
        MACRO_MACROSCREEN_CANCEL = 2066,

        /// <summary>
        /// 图像识别程序识别中
        /// </summary>
        [Description("图像识别程序识别中")]
        MACRO_MACROCAP_FIND_IMG = 2067,

        /// <summary>
        /// MACRO_MENU_JUMPOTHERRUNMACRO
        /// </summary>
        [Description("MACRO_MENU_JUMPOTHERRUNMACRO")]
        MACRO_MENU_JUMPOTHERRUNMACRO = 2068,

        /// <summary>
        /// MACRO_MENU_JUMPOTHERRUNMACRO_EX
        /// </summary>
        [Description("MACRO_MENU_JUMPOTHERRUNMACRO_EX")]
        MACRO_MENU_JUMPOTHERRUNMACRO_EX = 2069,

        /// <summary>
        /// MACRO_MENU_APP_OPEN
        /// </summary>
        [Description("MACRO_MENU_APP_OPEN")]
        MACRO_MENU_APP_OPEN = 2070,

        /// <summary>
        /// MACRO_MENU_MINI
        /// </summary>
        [Description("MACRO_MENU_MINI")]
        MACRO_MENU_MINI = 2071,

        /// <summary>
        /// MACRO_MENU_EXECUTE_PRO
        /// </summary>
        [Description("MACRO_MENU_EXECUTE_PRO")]
        MACRO_MENU_EXECUTE_PRO = 2072,

        /// <summary>
        /// MACRO_MENU_RUN_MACRO
        /// </summary>
        [Description("MACRO_MENU_RUN_MACRO")]
        MACRO_MENU_RUN_MACRO = 2073,

        /// <summary>
        /// 启动录制
        /// </summary>
        [Description("启动录制")]
        MACRO_MENU_AUTORECORD = 2074,

        /// <summary>
        /// 停止录制
        /// </summary>
        [Description("停止录制")]
        MACRO_MENU_AUTORECORD_STOP = 2075,

        /// <summary>
        /// 鼠标精准移动
        /// </summary>
        [Description("鼠标精准移动")]
        MACRO_MENU_MOUSE_MOVE_FOR_ACCURATE = 2076,

        /// <summary>
        /// 停顿时间
        /// </summary>
        [Description("停顿时间")]
        MACRO_MENU_STOPTIME = 2077,

        /// <summary>
        /// 录制设置
        /// </summary>
        [Description("录制设置")]
        MACRO_MENU_AUTORECORD_SETTING = 2078,

        /// <summary>
        /// MACRO_MENU_SCRIPT
        /// </summary>
        [Description("MACRO_MENU_SCRIPT")]
        MACRO_MENU_SCRIPT = 2079,

        /// <summary>
        /// MACRO_MENU_AUTORECORD_CONFIG
        /// </summary>
        [Description("MACRO_MENU_AUTORECORD_CONFIG")]
        MACRO_MENU_AUTORECORD_CONFIG = 2080,

        /// <summary>
        /// MACRO_MENU_ICONLIB
        /// </summary>
        [Description("MACRO_MENU_ICONLIB")]
        MACRO_MENU_ICONLIB = 2081,

        /// <summary>
        /// MACRO_MENU_BARICON
        /// </summary>
        [Description("MACRO_MENU_BARICON")]
        MACRO_MENU_BARICON = 2082,

        /// <summary>
        /// MACRO_MENU_SCRIPTLIB
        /// </summary>
        [Description("MACRO_MENU_SCRIPTLIB")]
        MACRO_MENU_SCRIPTLIB = 2083,

        /// <summary>
        /// MACRO_MENU_LANGUAGE
        /// </summary>
        [Description("MACRO_MENU_LANGUAGE")]
        MACRO_MENU_LANGUAGE = 2084,

        /// <summary>
        /// MACRO_MENU_SW_ORIGIN
        /// </summary>
        [Description("MACRO_MENU_SW_ORIGIN")]
        MACRO_MENU_SW_ORIGIN = 2085,

        /// <summary>
        /// MACRO_MENU_MACRO
        /// </summary>
        [Description("MACRO_MENU_MACRO")]
        MACRO_MENU_MACRO = 2086,

        /// <summary>
        /// MACRO_MENU_FIRSTMACROKEY
        /// </summary>
        [Description("MACRO_MENU_FIRSTMACROKEY")]
        MACRO_MENU_FIRSTMACROKEY = 2087,

        /// <summary>
        /// MACRO_MENU_PREVMACROKEY
        /// </summary>
        [Description("MACRO_MENU_PREVMACROKEY")]
        MACRO_MENU_PREVMACROKEY = 2088,

        /// <summary>
        /// MACRO_MENU_NEXTMACROKEY
        /// </summary>
        [Description("MACRO_MENU_NEXTMACROKEY")]
        MACRO_MENU_NEXTMACROKEY = 2089,

        /// <summary>
        /// MACRO_MENU_DELMACROKEY
        /// </summary>
        [Description("MACRO_MENU_DELMACROKEY")]
        MACRO_MENU_DELMACROKEY = 2090,

        /// <summary>
        /// MACRO_MENU_MODE_MENU
        /// </summary>
        [Description("MACRO_MENU_MODE_MENU")]
        MACRO_MENU_MODE_MENU = 2091,

        /// <summary>
        /// MACRO_MENU_MODE_BATCH
        /// </summary>
        [Description("MACRO_MENU_MODE_BATCH")]
        MACRO_MENU_MODE_BATCH = 2092,

        /// <summary>
        /// MACRO_MENU_MODE_DRAW
        /// </summary>
        [Description("MACRO_MENU_MODE_DRAW")]
        MACRO_MENU_MODE_DRAW = 2093,

        /// <summary>
        /// MACRO_MENU_VIEWMODE1
        /// </summary>
        [Description("MACRO_MENU_VIEWMODE1")]
        MACRO_MENU_VIEWMODE1 = 2094,

        /// <summary>
        /// MACRO_MENU_VIEWMODE2
        /// </summary>
        [Description("MACRO_MENU_VIEWMODE2")]
        MACRO_MENU_VIEWMODE2 = 2095,

        /// <summary>
        /// MACRO_MENU_VIEWMODE
        /// </summary>
        [Description("MACRO_MENU_VIEWMODE")]
        MACRO_MENU_VIEWMODE = 2096,

        /// <summary>
        /// MACRO_MENU_VIEWPARAM
        /// </summary>
        [Description("MACRO_MENU_VIEWPARAM")]
        MACRO_MENU_VIEWPARAM = 2097,

        /// <summary>
        /// MACRO_DIR_MOVE
        /// </summary>
        [Description("MACRO_DIR_MOVE")]
        MACRO_DIR_MOVE = 2098,

        /// <summary>
        /// MACRO_DIR_ROTATE
        /// </summary>
        [Description("MACRO_DIR_ROTATE")]
        MACRO_DIR_ROTATE = 2099,

        // used by the RenmeBex.Equipment and RenmeBex.Framework.Core libraries
        /// <summary>
        /// 宏
        /// </summary>
        [Description("宏")]
        Macro = 3000,

        /// <summary>
        /// MultimediaButton1
        /// </summary>
        [Description("MultimediaButton1")]
        MultimediaButton1 = 3001,

        /// <summary>
        /// MultimediaButton2
        /// </summary>
        [Description("MultimediaButton2")]
        MultimediaButton2 = 3002,

        /// <summary>
        /// MultimediaButton3
        /// </summary>
        [Description("MultimediaButton3")]
        MultimediaButton3 = 3003,

        /// <summary>
        /// MultimediaButton4
        /// </summary>
        [Description("MultimediaButton4")]
        MultimediaButton4 = 3004,

        /// <summary>
        /// MultimediaButton5
        /// </summary>
        [Description("MultimediaButton5")]
        MultimediaButton5 = 3005,

        /// <summary>
        /// MultimediaButton6
        /// </summary>
        [Description("MultimediaButton6")]
        MultimediaButton6 = 3006,

        /// <summary>
        /// MultimediaButton7
        /// </summary>
        [Description("MultimediaButton7")]
        MultimediaButton7 = 3007,

        /// <summary>
        /// MultimediaButton8
        /// </summary>
        [Description("MultimediaButton8")]
        MultimediaButton8 = 3008,

        /// <summary>
        /// MultimediaButton9
        /// </summary>
        [Description("MultimediaButton9")]
        MultimediaButton9 = 3009,

        /// <summary>
        /// MultimediaButton10
        /// </summary>
        [Description("MultimediaButton10")]
        MultimediaButton10 = 3010,

        /// <summary>
        /// MultimediaButton11
        /// </summary>
        [Description("MultimediaButton11")]
        MultimediaButton11 = 3011,

        /// <summary>
        /// MultimediaButton12
        /// </summary>
        [Description("MultimediaButton12")]
        MultimediaButton12 = 3012,

        /// <summary>
        /// MacLSTouch
        /// </summary>
        [Description("MacLSTouch")]
        MacLSTouch = 3013,

        /// <summary>
        /// MacLSTouchLeft
        /// </summary>
        [Description("MacLSTouchLeft")]
        MacLSTouchLeft = 3014,

        /// <summary>
        /// MacLSTouchDown
        /// </summary>
        [Description("MacLSTouchDown")]
        MacLSTouchDown = 3182,

        /// <summary>
        /// MacLSTouchRight
        /// </summary>
        [Description("MacLSTouchRight")]
        MacLSTouchRight = 3015,

        /// <summary>
        /// MacLSTouchUp
        /// </summary>
        [Description("MacLSTouchUp")]
        MacLSTouchUp = 3016,

        /// <summary>
        /// MacRSLeft
        /// </summary>
        [Description("MacRSLeft")]
        MacRSLeft = 3017,

        /// <summary>
        /// MacCtrl
        /// </summary>
        [Description("MacCtrl")]
        MacCtrl = 3018,

        /// <summary>
        /// MacL1
        /// </summary>
        [Description("MacL1")]
        MacL1 = 3019,

        /// <summary>
        /// MacL1R2
        /// </summary>
        [Description("MacL1R2")]
        MacL1R2 = 3020,

        /// <summary>
        /// MacL3
        /// </summary>
        [Description("MacL3")]
        MacL3 = 3021,

        /// <summary>
        /// Mac3
        /// </summary>
        [Description("Mac3")]
        Mac3 = 3022,

        /// <summary>
        /// MacW
        /// </summary>
        [Description("MacW")]
        MacW = 3023,

        /// <summary>
        /// MacQ
        /// </summary>
        [Description("MacQ")]
        MacQ = 3024,

        /// <summary>
        /// Mac4
        /// </summary>
        [Description("Mac4")]
        Mac4 = 3025,

        /// <summary>
        /// Mac5
        /// </summary>
        [Description("Mac5")]
        Mac5 = 3026,

        /// <summary>
        /// MacAppLight
        /// </summary>
        [Description("MacAppLight")]
        MacAppLight = 3027,

        /// <summary>
        /// MacCmd
        /// </summary>
        [Description("MacCmd")]
        MacCmd = 3028,

        /// <summary>
        /// MacGyroTotal
        /// </summary>
        [Description("MacGyroTotal")]
        MacGyroTotal = 3029,

        /// <summary>
        /// MacGyroX
        /// </summary>
        [Description("MacGyroX")]
        MacGyroX = 3030,

        /// <summary>
        /// MacGyroY
        /// </summary>
        [Description("MacGyroY")]
        MacGyroY = 3031,

        /// <summary>
        /// MacGyroZ
        /// </summary>
        [Description("MacGyroZ")]
        MacGyroZ = 3032,

        /// <summary>
        /// MacGyroXN
        /// </summary>
        [Description("MacGyroXN")]
        MacGyroXN = 3033,

        /// <summary>
        /// MacGyroYN
        /// </summary>
        [Description("MacGyroYN")]
        MacGyroYN = 3034,

        /// <summary>
        /// MacGyroZN
        /// </summary>
        [Description("MacGyroZN")]
        MacGyroZN = 3035,

        /// <summary>
        /// MacGyroReset
        /// </summary>
        [Description("MacGyroReset")]
        MacGyroReset = 3036,

        /// <summary>
        /// MacGyroHold
        /// </summary>
        [Description("MacGyroHold")]
        MacGyroHold = 3037,

        /// <summary>
        /// MacRSDown
        /// </summary>
        [Description("MacRSDown")]
        MacRSDown = 3038,

        /// <summary>
        /// MacRSRight
        /// </summary>
        [Description("MacRSRight")]
        MacRSRight = 3039,

        /// <summary>
        /// MacRSUp
        /// </summary>
        [Description("MacRSUp")]
        MacRSUp = 3040,

        /// <summary>
        /// MacRSLeftDownInclined
        /// </summary>
        [Description("MacRSLeftDownInclined")]
        MacRSLeftDownInclined = 3041,

        /// <summary>
        /// MacRSRightDownInclined
        /// </summary>
        [Description("MacRSRightDownInclined")]
        MacRSRightDownInclined = 3042,

        /// <summary>
        /// MacRSRightUpInclined
        /// </summary>
        [Description("MacRSRightUpInclined")]
        MacRSRightUpInclined = 3043,

        /// <summary>
        /// MacRSLeftUpInclined
        /// </summary>
        [Description("MacRSLeftUpInclined")]
        MacRSLeftUpInclined = 3044,

        /// <summary>
        /// MacRSTouch
        /// </summary>
        [Description("MacRSTouch")]
        MacRSTouch = 3045,

        /// <summary>
        /// MacRSTouchLeft
        /// </summary>
        [Description("MacRSTouchLeft")]
        MacRSTouchLeft = 3046,

        /// <summary>
        /// MacRSTouchDown
        /// </summary>
        [Description("MacRSTouchDown")]
        MacRSTouchDown = 3047,

        /// <summary>
        /// MacRSTouchRight
        /// </summary>
        [Description("MacRSTouchRight")]
        MacRSTouchRight = 3048,

        /// <summary>
        /// MacRSTouchUp
        /// </summary>
        [Description("MacRSTouchUp")]
        MacRSTouchUp = 3049,

        /// <summary>
        /// MacTouchSlideX
        /// </summary>
        [Description("MacTouchSlideX")]
        MacTouchSlideX = 3050,

        /// <summary>
        /// MacTouchSlideY
        /// </summary>
        [Description("MacTouchSlideY")]
        MacTouchSlideY = 3051,

        /// <summary>
        /// MacTouchSlideXPlus
        /// </summary>
        [Description("MacTouchSlideXPlus")]
        MacTouchSlideXPlus = 3052,

        /// <summary>
        /// MacTouchSlideXMinus
        /// </summary>
        [Description("MacTouchSlideXMinus")]
        MacTouchSlideXMinus = 3053,

        /// <summary>
        /// MacTouchSlideYPlus
        /// </summary>
        [Description("MacTouchSlideYPlus")]
        MacTouchSlideYPlus = 3054,

        /// <summary>
        /// MacTouchSlideYMinus
        /// </summary>
        [Description("MacTouchSlideYMinus")]
        MacTouchSlideYMinus = 3055,

        /// <summary>
        /// MacLSInCircle
        /// </summary>
        [Description("MacLSInCircle")]
        MacLSInCircle = 3056,

        /// <summary>
        /// MacLSInCircleRollCCW
        /// </summary>
        [Description("MacLSInCircleRollCCW")]
        MacLSInCircleRollCCW = 3057,

        /// <summary>
        /// MacLSInCircleRollCW
        /// </summary>
        [Description("MacLSInCircleRollCW")]
        MacLSInCircleRollCW = 3058,

        /// <summary>
        /// MacLSInCircleRollCCW45
        /// </summary>
        [Description("MacLSInCircleRollCCW45")]
        MacLSInCircleRollCCW45 = 3059,

        /// <summary>
        /// MacLSInCircleRollCW45
        /// </summary>
        [Description("MacLSInCircleRollCW45")]
        MacLSInCircleRollCW45 = 3060,

        /// <summary>
        /// MacLSLeft
        /// </summary>
        [Description("MacLSLeft")]
        MacLSLeft = 3061,

        /// <summary>
        /// MacLSDown
        /// </summary>
        [Description("MacLSDown")]
        MacLSDown = 3062,

        /// <summary>
        /// MacLSRight
        /// </summary>
        [Description("MacLSRight")]
        MacLSRight = 3063,

        /// <summary>
        /// MacLSUp
        /// </summary>
        [Description("MacLSUp")]
        MacLSUp = 3064,

        /// <summary>
        /// MacLSLeftDownInclined
        /// </summary>
        [Description("MacLSLeftDownInclined")]
        MacLSLeftDownInclined = 3065,

        /// <summary>
        /// MacLSRightDownInclined
        /// </summary>
        [Description("MacLSRightDownInclined")]
        MacLSRightDownInclined = 3066,

        /// <summary>
        /// MacLSRightUpInclined
        /// </summary>
        [Description("MacLSRightUpInclined")]
        MacLSRightUpInclined = 3067,

        /// <summary>
        /// MacLSLeftUpInclined
        /// </summary>
        [Description("MacLSLeftUpInclined")]
        MacLSLeftUpInclined = 3068,

        /// <summary>
        /// MacLSPress
        /// </summary>
        [Description("MacLSPress")]
        MacLSPress = 3069,

        /// <summary>
        /// MAC_BACK
        /// </summary>
        [Description("MAC_BACK")]
        MAC_BACK = 3070,

        /// <summary>
        /// MAC_FORWARD
        /// </summary>
        [Description("MAC_FORWARD")]
        MAC_FORWARD = 3071,

        /// <summary>
        /// MAC_APP
        /// </summary>
        [Description("MAC_APP")]
        MAC_APP = 3072,

        /// <summary>
        /// MAC_BROWSER
        /// </summary>
        [Description("MAC_BROWSER")]
        MAC_BROWSER = 3073,

        /// <summary>
        /// MAC_OTHER
        /// </summary>
        [Description("MAC_OTHER")]
        MAC_OTHER = 3074,

        /// <summary>
        /// VIDEO_FAST_FORWARD
        /// </summary>
        [Description("VIDEO_FAST_FORWARD")]
        VIDEO_FAST_FORWARD = 3075,

        /// <summary>
        /// VIDEO_REWIND
        /// </summary>
        [Description("VIDEO_REWIND")]
        VIDEO_REWIND = 3076,

        /// <summary>
        /// VIDEO_OPEN
        /// </summary>
        [Description("VIDEO_OPEN")]
        VIDEO_OPEN = 3077,

        /// <summary>
        /// VIDEO_PLAY
        /// </summary>
        [Description("VIDEO_PLAY")]
        VIDEO_PLAY = 3078,

        /// <summary>
        /// VIDEO_PAUSE
        /// </summary>
        [Description("VIDEO_PAUSE")]
        VIDEO_PAUSE = 3079,

        /// <summary>
        /// 媒体播放
        /// </summary>
        [Description("媒体播放")]
        媒体播放 = 3080,

        /// <summary>
        /// OPEN_EMAIL
        /// </summary>
        [Description("OPEN_EMAIL")]
        OPEN_EMAIL = 3081,

        /// <summary>
        /// OPEN_BROWSER
        /// </summary>
        [Description("OPEN_BROWSER")]
        OPEN_BROWSER = 3082,

        /// <summary>
        /// OPEN_MUSIC
        /// </summary>
        [Description("OPEN_MUSIC")]
        OPEN_MUSIC = 3083,

        /// <summary>
        /// OPEN_BILI
        /// </summary>
        [Description("OPEN_BILI")]
        OPEN_BILI = 3084,

        /// <summary>
        /// MACRO_SWITCH
        /// </summary>
        [Description("MACRO_SWITCH")]
        MACRO_SWITCH = 3085,

        /// <summary>
        /// MACRO_ENABLE
        /// </summary>
        [Description("MACRO_ENABLE")]
        MACRO_ENABLE = 3086,

        /// <summary>
        /// DPI
        /// </summary>
        [Description("DPI")]
        DPI = 3087,

        /// <summary>
        /// DPI_LOOP
        /// </summary>
        [Description("DPI_LOOP")]
        DPI_LOOP = 3088,

        /// <summary>
        /// DPI_X
        /// </summary>
        [Description("DPI_X")]
        DPI_X = 3089,

        /// <summary>
        /// DPI_Y
        /// </summary>
        [Description("DPI_Y")]
        DPI_Y = 3090,

        /// <summary>
        /// DPI_X_INC
        /// </summary>
        [Description("DPI_X_INC")]
        DPI_X_INC = 3091,

        /// <summary>
        /// DPI_X_DEC
        /// </summary>
        [Description("DPI_X_DEC")]
        DPI_X_DEC = 3092,

        /// <summary>
        /// DPI_Y_INC
        /// </summary>
        [Description("DPI_Y_INC")]
        DPI_Y_INC = 3093,

        /// <summary>
        /// DPI_Y_DEC
        /// </summary>
        [Description("DPI_Y_DEC")]
        DPI_Y_DEC = 3094,

        /// <summary>
        /// DPI_INCREASE
        /// </summary>
        [Description("DPI_INCREASE")]
        DPI_INCREASE = 3095,

        /// <summary>
        /// DPI_DECREASE
        /// </summary>
        [Description("DPI_DECREASE")]
        DPI_DECREASE = 3096,

        /// <summary>
        /// 输入源_1
        /// </summary>
        [Description("输入源_1")]
        输入源_1 = 3097,

        /// <summary>
        /// 键盘组合键_Ctrl__Shift__Alt_Z
        /// </summary>
        [Description("键盘组合键_Ctrl__Shift__Alt_Z")]
        键盘组合键_Ctrl__Shift__Alt_Z = 3098,

        /// <summary>
        /// 模拟_电源
        /// </summary>
        [Description("模拟_电源")]
        模拟_电源 = 3099,

        /// <summary>
        /// 音量增加_1
        /// </summary>
        [Description("音量增加_1")]
        音量增加_1 = 3100,

        /// <summary>
        /// 音量减少_2
        /// </summary>
        [Description("音量减少_2")]
        音量减少_2 = 3101,

        /// <summary>
        /// 频道上一个
        /// </summary>
        [Description("频道上一个")]
        频道上一个 = 3102,

        /// <summary>
        /// 频道下一个
        /// </summary>
        [Description("频道下一个")]
        频道下一个 = 3103,

        /// <summary>
        /// 电视主页
        /// </summary>
        [Description("电视主页")]
        电视主页 = 3104,

        /// <summary>
        /// 电视返回
        /// </summary>
        [Description("电视返回")]
        电视返回 = 3105,

        /// <summary>
        /// 静音_1
        /// </summary>
        [Description("静音_1")]
        静音_1 = 3106,

        /// <summary>
        /// 播放
        /// </summary>
        [Description("播放")]
        播放 = 3107,

        /// <summary>
        /// 暂停
        /// </summary>
        [Description("暂停")]
        暂停 = 3108,

        /// <summary>
        /// 录制
        /// </summary>
        [Description("录制")]
        录制 = 3109,

        /// <summary>
        /// 音量增加_2
        /// </summary>
        [Description("音量增加_2")]
        音量增加_2 = 3110,

        /// <summary>
        /// 音量中减
        /// </summary>
        [Description("音量中减")]
        音量中减 = 3111,

        /// <summary>
        /// 音量减少_1
        /// </summary>
        [Description("音量减少_1")]
        音量减少_1 = 3112,

        /// <summary>
        /// 音量大减
        /// </summary>
        [Description("音量大减")]
        音量大减 = 3113,

        /// <summary>
        /// 上一章节
        /// </summary>
        [Description("上一章节")]
        上一章节 = 3114,

        /// <summary>
        /// 下一章节
        /// </summary>
        [Description("下一章节")]
        下一章节 = 3115,

        /// <summary>
        /// 往后快退
        /// </summary>
        [Description("往后快退")]
        往后快退 = 3116,

        /// <summary>
        /// 往前快送
        /// </summary>
        [Description("往前快送")]
        往前快送 = 3117,

        /// <summary>
        /// 往后跳转
        /// </summary>
        [Description("往后跳转")]
        往后跳转 = 3118,

        /// <summary>
        /// 往前跳转
        /// </summary>
        [Description("往前跳转")]
        往前跳转 = 3119,

        /// <summary>
        /// 字幕
        /// </summary>
        [Description("字幕")]
        字幕 = 3120,

        /// <summary>
        /// 音轨
        /// </summary>
        [Description("音轨")]
        音轨 = 3121,

        /// <summary>
        /// 影院菜单
        /// </summary>
        [Description("影院菜单")]
        影院菜单 = 3122,

        /// <summary>
        /// 影院返回
        /// </summary>
        [Description("影院返回")]
        影院返回 = 3123,

        /// <summary>
        /// 媒体_快退
        /// </summary>
        [Description("媒体_快退")]
        媒体_快退 = 3124,

        /// <summary>
        /// 媒体_快进
        /// </summary>
        [Description("媒体_快进")]
        媒体_快进 = 3125,

        /// <summary>
        /// 媒体_返回
        /// </summary>
        [Description("媒体_返回")]
        媒体_返回 = 3126,

        /// <summary>
        /// 媒体_主页
        /// </summary>
        [Description("媒体_主页")]
        媒体_主页 = 3127,

        /// <summary>
        /// SystemLock
        /// </summary>
        [Description("SystemLock")]
        SystemLock = 3128,

        /// <summary>
        /// LockHot
        /// </summary>
        [Description("LockHot")]
        LockHot = 3129,

        /// <summary>
        /// LockFunc
        /// </summary>
        [Description("LockFunc")]
        LockFunc = 3130,

        /// <summary>
        /// KeyF1
        /// </summary>
        [Description("KeyF1")]
        KeyF1 = 3131,

        /// <summary>
        /// KeyF2
        /// </summary>
        [Description("KeyF2")]
        KeyF2 = 3132,

        /// <summary>
        /// KeyF3
        /// </summary>
        [Description("KeyF3")]
        KeyF3 = 3133,

        /// <summary>
        /// KeyF4
        /// </summary>
        [Description("KeyF4")]
        KeyF4 = 3134,

        /// <summary>
        /// KeyF5
        /// </summary>
        [Description("KeyF5")]
        KeyF5 = 3135,

        /// <summary>
        /// Related19
        /// </summary>
        [Description("Related19")]
        Related19 = 3136,

        /// <summary>
        /// Ok
        /// </summary>
        [Description("Ok")]
        Ok = 3137,

        /// <summary>
        /// Special
        /// </summary>
        [Description("Special")]
        Special = 3138,

        /// <summary>
        /// Power1
        /// </summary>
        [Description("Power1")]
        Power1 = 3139,

        /// <summary>
        /// Power2
        /// </summary>
        [Description("Power2")]
        Power2 = 3140,

        /// <summary>
        /// Wake
        /// </summary>
        [Description("Wake")]
        Wake = 3141,

        /// <summary>
        /// CloseMe
        /// </summary>
        [Description("CloseMe")]
        CloseMe = 3142,

        /// <summary>
        /// Window
        /// </summary>
        [Description("Window")]
        Window = 3143,

        /// <summary>
        /// Show
        /// </summary>
        [Description("Show")]
        Show = 3144,

        /// <summary>
        /// TvMute
        /// </summary>
        [Description("TvMute")]
        TvMute = 3145,

        /// <summary>
        /// TvUp
        /// </summary>
        [Description("TvUp")]
        TvUp = 3146,

        /// <summary>
        /// TvDown
        /// </summary>
        [Description("TvDown")]
        TvDown = 3147,

        /// <summary>
        /// TvPrev
        /// </summary>
        [Description("TvPrev")]
        TvPrev = 3148,

        /// <summary>
        /// TvNext
        /// </summary>
        [Description("TvNext")]
        TvNext = 3149,

        /// <summary>
        /// TvHome
        /// </summary>
        [Description("TvHome")]
        TvHome = 3150,

        /// <summary>
        /// Pip
        /// </summary>
        [Description("Pip")]
        Pip = 3151,

        /// <summary>
        /// PipPos
        /// </summary>
        [Description("PipPos")]
        PipPos = 3152,

        /// <summary>
        /// Hdmi1
        /// </summary>
        [Description("Hdmi1")]
        Hdmi1 = 3153,

        /// <summary>
        /// Hdmi2
        /// </summary>
        [Description("Hdmi2")]
        Hdmi2 = 3154,

        /// <summary>
        /// Hdmi3
        /// </summary>
        [Description("Hdmi3")]
        Hdmi3 = 3155,

        /// <summary>
        /// Hdmi4
        /// </summary>
        [Description("Hdmi4")]
        Hdmi4 = 3156,

        /// <summary>
        /// Vga1
        /// </summary>
        [Description("Vga1")]
        Vga1 = 3157,

        /// <summary>
        /// Vga2
        /// </summary>
        [Description("Vga2")]
        Vga2 = 3158,

        /// <summary>
        /// Vga3
        /// </summary>
        [Description("Vga3")]
        Vga3 = 3159,

        /// <summary>
        /// Vga4
        /// </summary>
        [Description("Vga4")]
        Vga4 = 3160,

        /// <summary>
        /// Dp1
        /// </summary>
        [Description("Dp1")]
        Dp1 = 3161,

        /// <summary>
        /// Dp2
        /// </summary>
        [Description("Dp2")]
        Dp2 = 3162,

        /// <summary>
        /// Dp3
        /// </summary>
        [Description("Dp3")]
        Dp3 = 3163,

        /// <summary>
        /// Dp4
        /// </summary>
        [Description("Dp4")]
        Dp4 = 3164,

        /// <summary>
        /// BackTV
        /// </summary>
        [Description("BackTV")]
        BackTV = 3165,

        /// <summary>
        /// HdmiBind
        /// </summary>
        [Description("HdmiBind")]
        HdmiBind = 3166,

        /// <summary>
        /// HdmiModule
        /// </summary>
        [Description("HdmiModule")]
        HdmiModule = 3167,

        /// <summary>
        /// TbHorizontal
        /// </summary>
        [Description("TbHorizontal")]
        TbHorizontal = 3168,

        /// <summary>
        /// TbVertical
        /// </summary>
        [Description("TbVertical")]
        TbVertical = 3169,

        /// <summary>
        /// Hdmi
        /// </summary>
        [Description("Hdmi")]
        Hdmi = 3170,

        /// <summary>
        /// Vga
        /// </summary>
        [Description("Vga")]
        Vga = 3171,

        /// <summary>
        /// Dp
        /// </summary>
        [Description("Dp")]
        Dp = 3172,

        /// <summary>
        /// Horizontal
        /// </summary>
        [Description("Horizontal")]
        Horizontal = 3173,

        /// <summary>
        /// Vertical
        /// </summary>
        [Description("Vertical")]
        Vertical = 3174,

        /// <summary>
        /// Save
        /// </summary>
        [Description("Save")]
        Save = 3175,

        /// <summary>
        /// Pre
        /// </summary>
        [Description("Pre")]
        Pre = 3176,

        /// <summary>
        /// Vol
        /// </summary>
        [Description("Vol")]
        Vol = 3177,

        /// <summary>
        /// Ch
        /// </summary>
        [Description("Ch")]
        Ch = 3178,

        /// <summary>
        /// PreArrow
        /// </summary>
        [Description("PreArrow")]
        PreArrow = 3179,

        /// <summary>
        /// VolArrow
        /// </summary>
        [Description("VolArrow")]
        VolArrow = 3180,

        /// <summary>
        /// ChArrow
        /// </summary>
        [Description("ChArrow")]
        ChArrow = 3181,
        #endregion
        #endregion
    }
}
