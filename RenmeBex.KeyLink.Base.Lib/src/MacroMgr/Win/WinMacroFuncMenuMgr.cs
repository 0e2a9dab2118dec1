/*
 * Builds and caches a Windows-specific table that links each macro function-menu type to the
 * button functions it supports, together with the button menu each function belongs to. One
 * override fills a static list inherited from MacroFuncMenuMgr on first use and returns that same
 * list on later calls. Entries are added in a fixed order, grouped by menu type, and callers get
 * the list with that order kept.
 */
using System.Collections.Generic;

using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;

namespace RenmeBex.KeyLink.Base.Lib.MacroMgr.Win
{
  /// <summary>
  /// Adds no fields of its own. Its only state is the shared static list from the base class, so
  /// every instance and every call sees the same cached table.
  /// </summary>
  public class WinMacroFuncMenuMgr : MacroFuncMenuMgr
  {
    /// <summary>
    /// 获取所有功能菜单支持的功能
    /// </summary>
    /// <returns>所有功能菜单支持的功能列表</returns>
    public override List<SupportMacroFunc> GetSupportFuncs()
    {
      // The list is rebuilt when it is null or has no entries. If a caller clears the returned
      // list, the next call sees zero entries and fills it again instead of returning an empty
      // table.
      if (s_supportMacroFuncs == null || s_supportMacroFuncs.Count == 0)
      {
        // A new list is assigned rather than the old one refilled. A reference a caller kept from
        // an earlier, emptied result is not updated by this rebuild.
        s_supportMacroFuncs = new List<SupportMacroFunc>();
        // 屏幕取色菜单
        // 自动获取取色
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScreenColorPickerMenu, ButtonMenu.Magic, ButtonFunc.MACRO_COLORPICKER));
        // 获取取色
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScreenColorPickerMenu, ButtonMenu.Magic, ButtonFunc.MACRO_COLORPICK));
        // 触控取色模式
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScreenColorPickerMenu, ButtonMenu.Magic, ButtonFunc.MACRO_COLOR_TOUCHMODE));
        // 视频取色模式
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScreenColorPickerMenu, ButtonMenu.Magic, ButtonFunc.MACRO_COLOR_CAPMODE));
        // 上一个
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScreenColorPickerMenu, ButtonMenu.Magic, ButtonFunc.MACRO_COLOR_PREV));
        // 下一个
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScreenColorPickerMenu, ButtonMenu.Magic, ButtonFunc.MACRO_COLOR_NEXT));

        // 图像识别菜单
        // 创建识别位置
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ImageRecognitionMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MACROSCREEN_STATIC));
        // 修改识别位置
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ImageRecognitionMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MACROSCREEN_EDIT));
        // 删除识别位置
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ImageRecognitionMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MACROSCREEN_CANCEL));

        // 图像识别程序识别中菜单
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ImageFindingMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MACROCAP_FIND_IMG));
        // The two jump entries share the ImageFindingMenu type with the find-image entry. Each
        // entry is a separate (menu type, button menu, function) triple, so one menu type maps to
        // several rows.
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ImageFindingMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_JUMPOTHERRUNMACRO));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ImageFindingMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_JUMPOTHERRUNMACRO_EX));

        // 选择应用菜单
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.SelectApplyMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_APP_OPEN));
        // The select-application menu adds four functions, all under ButtonMenu.Macro, like the
        // recognition and recording groups around it.
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.SelectApplyMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_MINI));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.SelectApplyMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_EXECUTE_PRO));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.SelectApplyMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_RUN_MACRO));

        // 自动录制菜单
        // 启动录制
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.AutoRecordMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_AUTORECORD));
        // 停止录制
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.AutoRecordMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_AUTORECORD_STOP));
        // 鼠标精准移动
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.AutoRecordMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_MOUSE_MOVE_FOR_ACCURATE));
        // 停顿时间
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.AutoRecordMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_STOPTIME));
        // 录制设置
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.AutoRecordMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_AUTORECORD_SETTING));

        // 脚本菜单
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScriptMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_SCRIPT));
        // Within ScriptMenu the button menu changes part-way through. The first two entries use
        // ButtonMenu.Macro and the five after them use ButtonMenu.MODE, so code that looks up by
        // menu type cannot assume a single button menu per type.
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScriptMenu, ButtonMenu.Macro, ButtonFunc.MACRO_MENU_AUTORECORD_CONFIG));
        // From here to the end of the list, every entry uses ButtonMenu.MODE, covering the rest of
        // the script, macro, mode and view groups.
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScriptMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_ICONLIB));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScriptMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_BARICON));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScriptMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_SCRIPTLIB));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScriptMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_LANGUAGE));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ScriptMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_SW_ORIGIN));

        // 宏菜单
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.MacroMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_MACRO));
        // The macro menu holds five key-navigation and editing functions after its main entry, in
        // the order first, previous, next, delete.
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.MacroMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_FIRSTMACROKEY));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.MacroMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_PREVMACROKEY));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.MacroMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_NEXTMACROKEY));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.MacroMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_DELMACROKEY));

        // 模式菜单
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ModeMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_MODE_MENU));
        // The mode menu has three entries: the menu itself, batch and draw.
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ModeMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_MODE_BATCH));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ModeMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_MODE_DRAW));

        // 视角菜单
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ViewMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_VIEWMODE1));
        // The view menu is the largest MODE group, with six entries including the two direction
        // functions at its end.
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ViewMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_VIEWMODE2));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ViewMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_VIEWMODE));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ViewMenu, ButtonMenu.MODE, ButtonFunc.MACRO_MENU_VIEWPARAM));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ViewMenu, ButtonMenu.MODE, ButtonFunc.MACRO_DIR_MOVE));
        s_supportMacroFuncs.Add(new SupportMacroFunc(MacroFunMenuType.ViewMenu, ButtonMenu.MODE, ButtonFunc.MACRO_DIR_ROTATE));
      }

      // Returns the cached instance itself, not a copy. Any change a caller makes to it shows up
      // for every other caller. Once filled, the table holds 42 entries: 6 + 3 + 3 + 4 + 5 + 7 + 5
      // + 3 + 6 across the nine menu groups.
      return s_supportMacroFuncs;
    }
  }
}
