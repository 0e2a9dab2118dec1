/*
 * Models stored macros. MacroData maps string keys to Macro objects for one platform. Each Macro
 * holds an ordered list of MacroCard steps plus its hotkey and device-button bindings. A card can
 * carry app-launch data (AppMacroInfo), a recorded key sequence (ExtMacroKey, made of
 * MacroKeyDetailData steps of MacroKeyDetailInfo key events), a system function, a delay or string
 * data. HotKeyMacro and DeviceKeyMacroBind link a macro, by MacroId, to a hotkey or to a device
 * button.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;
using RenmeBex.KeyLink.Entity.Lib.System.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro
{
    public class MacroData
    {
        public PlatformType Platform { get; set; }
        public Dictionary<string, Macro> AllMacro { get; set; } = new Dictionary<string, Macro>();
    }

    public class Macro
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long CreateTime { get; set; }
        public MacroState State { get; set; } //宏启动状态
        public string Hash { get; set; }     //hash

        /// <summary>
        /// The cards run in list order; both binding lists also start empty rather than null.
        /// </summary>
        public List<MacroCard> Content { get; set; } = new List<MacroCard>();
        public List<HotKeyMacro> HotKeyBind { get; set; } = new List<HotKeyMacro>();    //热键
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public List<DeviceKeyMacroBind> DeviceBind { get; set; } = new List<DeviceKeyMacroBind>();    //按键
    }

    public class MacroCard
    {
        public MacroCardType MacroCardType { get; set; }     //类型
        public ButtonFunc SystemFunc { get; set; } = ButtonFunc.NULL;      //宏内系统功能
        /// <summary>
        /// Uses ToString, so this gives the enum name, not the GetText text that other Text
        /// properties in this library return.
        /// </summary>
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string SystemFuncText => SystemFunc.ToString();

        public AppMacroInfo ExtAppInfo { get; set; }    //应用信息
        public string ExtStr { get; set; }  //其它字符数据
        public string UIExtStr { get; set; }            //UI展示数据
        public ExtMacroKey ExtKey { get; set; }         //录制数据
        public float ExtDelayTime { get; set; }         //间隔时间
        public bool ErrorState { get; set; }            //错误状态
    }

    //应用宏数据
    public class AppMacroInfo
    {
        public AppOperationType AppOperation { get; set; }      //启动类型
        public string AppPath { get; set; }         //应用路径
        public string AppName { get; set; }         //应用名称
        public string IconPath { get; set; }            //图标所在路径
    }

    public class ExtMacroKey
    {
        public MacroRecordMode RecordMode { get; set; } = MacroRecordMode.Advanced;   //录制模式
        public bool IsFixedTimeRecord { get; set; }     //是否固定时间播放
        public float FixedTime { get; set; }            //播放间隔定时间
        /// <summary>
        /// Each entry is one time step. Delay is measured from the previous step, so delays 0, 50
        /// and 30 put the steps at 0, 50 and 80 in the same unit.
        /// </summary>
        public List<MacroKeyDetailData> KeyList { get; set; } = new List<MacroKeyDetailData>();//录制的按键数据集
    }

    public class MacroKeyDetailData
    {
        public float Delay { get; set; }   //当前时间与上一次时间差
        /// <summary>
        /// All key events that happen together at this step.
        /// </summary>
        public List<MacroKeyDetailInfo> Content { get; set; } = new List<MacroKeyDetailInfo>(); //当时时间下的所有按键
    }

    public class MacroKeyDetailInfo
    {
        public int Key { get; set; }  //按键vk
        public MacroAction MacroAction { get; set; }  //按下或抬起的行为 Press=按下 Release=抬起
        public bool IsKeyboard { get; set; } //是否键盘
    }

    public class HotKeyMacro
    {
        private string id;
        [JsonIgnore]
        public string ID => id.IsNullOrEmpty() ? id = $"{Code}{(Ctrl ? "-Ctrl" : string.Empty)}{(Shift ? "-Shift" : string.Empty)}{(Alt ? "-Command" : string.Empty)}{(Win ? "-Option" : string.Empty)}{Guid.NewGuid().GetHashCode()}" : id;

        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public bool IsBind { get; set; } //是否绑定键

        /// <summary>
        /// Links to a Macro by its ID.
        /// </summary>
        public string MacroId { get; set; }     //宏ID

        public int Code { get; set; }       //热键
        public bool Ctrl { get; set; }      //热键Ctrl
        public bool Shift { get; set; }     //热键Shift
        public bool Alt { get; set; }     //热键Alt
        public bool Win { get; set; }     //热键Win

        public string UIExtStr { get; set; }            //额外数据
        public long Time { get; set; }      //绑定时间戳
    }

    //按键绑定宏
    public class DeviceKeyMacroBind
    {
        public string ProfileId { get; set; }               //编辑Id
        public string IconPath { get; set; }                //图标地址
        public string MacroId { get; set; }                 //关联宏
        /// <summary>
        /// The binding targets one button on a device identified by DeviceType and ModelName,
        /// within the profile named by ProfileId.
        /// </summary>
        public DeviceType DeviceType { get; set; }          //设备类型
        public string ModelName { get; set; }
        public ButtonType ButtonType { get; set; }          //绑定按键
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string ButtonName => ButtonType.ToString();

        public string UIExtStr { get; set; }            //额外数据
        public long Time { get; set; }      //绑定时间戳
    }
}
