/*
 * Builds the list of macro functions this platform offers in its macro menu. Each function is
 * paired with a menu category and a button menu. GetSupportFuncs overrides the base class method.
 * On first use it fills the list field s_supportMacroFuncs, and on later calls it returns that
 * same list. The fill runs again whenever the list is null or empty, so an emptied list is rebuilt
 * rather than handed back. Entries are appended in fixed groups by MacroFunMenuType, and callers
 * see them in that order.
 */
using System.Collections.Generic;

using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;

namespace RenmeBex.KeyLink.Base.Lib.MacroMgr.Mac
{
    /// <summary>
    /// Subclass of MacroFuncMenuMgr whose only change is the set of functions that GetSupportFuncs
    /// reports.
    /// </summary>
    public class MacMacroFuncMenuMgr : MacroFuncMenuMgr
    {
        /// <summary>
        /// Returns the field's list itself, not a copy. Any change a caller makes is seen by every
        /// later caller until the list is emptied and refilled here.
        /// </summary>
        public override List<SupportMacroFunc> GetSupportFuncs()
        {
            // Either a null reference or a zero count starts the fill. A non-empty list is
            // returned as it stands, whatever entries it holds.
            if (s_supportMacroFuncs == null || s_supportMacroFuncs.Count == 0)
            {
                // A new list replaces the old reference, so an empty list object a caller already
                // holds is not the one that gets filled.
                s_supportMacroFuncs = new();

                // Each entry takes its menu category first, then the ButtonMenu it belongs to,
                // then the ButtonFunc. This System group is the only one built with
                // ButtonMenu.Preset.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.System, ButtonMenu.Preset, ButtonFunc.ButtonFunc_RegButtonVolCtrl)); //系统_音量调节
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.System, ButtonMenu.Preset, ButtonFunc.Media_VolumeUp)); //系统_增大音量
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.System, ButtonMenu.Preset, ButtonFunc.ButtonFunc_RegButtonSwitchPowerOn)); //系统_开机
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.System, ButtonMenu.Preset, ButtonFunc.Media_VolumeDown)); //系统_减少音量
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.System, ButtonMenu.Preset, ButtonFunc.ShutDown));//系统_关机
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.System, ButtonMenu.Preset, ButtonFunc.ButtonFunc_RegButtonSwitchPowerSwitch));//系统_开关机


                // The standard key, file and program, editor and mouse groups that follow all use
                // ButtonMenu_KKKey as their button menu.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_StandardKey, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.Copy)); //复制
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_StandardKey, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.Paste)); //粘贴
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_StandardKey, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.Cut)); //剪切

                // Save and save-as are separate ButtonFunc values, the second carrying a Shift
                // suffix, so each appears as its own menu entry.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.FileAndProgram, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFunc_RegButtonSave)); //保存
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.FileAndProgram, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFunc_RegButtonSave_Shift)); //另存为
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.FileAndProgram, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFunc_RegButtonDel));//删除

                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.Editor, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.Redo)); //重做
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.Editor, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.Undo)); //撤销
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.Editor, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.Search));//搜索


                // Mouse-category entries cover the left, right and combined hand modes, the bypass
                // key and the show or hide toggle, five in all.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mouse, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFunc_RegButtonMouse_LeftCtrlMode_Operate)); //左手模式
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mouse, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFunc_RegButtonMouse_RightCtrlMode_Operate));//右手模式
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mouse, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFunc_RegButtonMouse_LeftAndRightCtrlMode_Operate));//同用模式
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mouse, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFunc_RegButtonMouse_bypass)); //旁路键
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mouse, ButtonMenu.ButtonMenu_KKKey, ButtonFunc.ButtonFun_RegButtonDisplayFormat)); //显示/隐藏


                // From here to the end, every entry uses ButtonMenu_Mai2Key. This group has eight
                // entries: mouse pass-through, hide, show, lock and unlock, then switch, pause and
                // resume.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonMouse_PassThrough)); //直通
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonMouse_MouseHide));//鼠键隐藏
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonMouse_MouseShow));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonMouse_Lock));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonMouse_Unlock));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonCtrlSwitch));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonCtrlPause));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Mai2Key, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonCtrlResume));

                // These five Keypad-category entries change or step through templates and show or
                // hide the keypad. Like the rest of this tail, they sit under ButtonMenu_Mai2Key.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Keypad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonChangeShowTemplate)); //切换模板_Mai2Key
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Keypad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonChangeShowKeyPad)); //切换模板_Keypad
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Keypad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonChangeHideKeyPad));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Keypad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonChangeNextTemplate));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Keypad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonChangePrevTemplate));

                // The Gamepad category holds three entries: the general gamepad function plus
                // separate on and off functions.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Gamepad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonGamepad)); //系统_手柄
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Gamepad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonGamepadOn));
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Gamepad, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonGamepadOff));



                // The Functional category starts with three Ctrl entries for navigation, the front
                // scroll and the last Ctrl function.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Functional, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonCtrlNav)); //mai2Ctrl导航
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Functional, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonCtrlMouseFront));//mai2Ctrl前滚
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Functional, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonCtrlTaoTie)); //mai2Ctrl套铁

                // The separator, profile import and firmware update entries share the Functional
                // category with the three entries above. They therefore land in the same group,
                // after them.
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Functional, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonSplit)); //分隔符
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Functional, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonImportProfile)); //导入profile
                s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.HighLightType_Functional, ButtonMenu.ButtonMenu_Mai2Key, ButtonFunc.ButtonFunc_RegButtonFirmwareUpdate));//固件更新


            }

            // After a fill, the list holds 42 entries in the order added above. Otherwise it is
            // whatever non-empty list the field already referenced.
            return s_supportMacroFuncs;
        }
    }
}
