using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;

namespace RenmeBex.Equipment.Base.Lib.Interface
{
    /// <summary>
    /// Button operations shared by keyboards and mice, including lookup and unbinding of macros
    /// bound to buttons.
    /// </summary>
    public interface IButton : IEffect
    {
        /// <summary>
        /// 获取按键功能菜单
        /// </summary>
        /// <returns>按键功能菜单</returns>
        JsonResult GetButtonFuncMenu();
        /// <summary>
        /// 获取手势动作功能菜单
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="layer">按键层</param>
        /// <returns>手势动作菜单</returns>
        JsonResult GetGestureMenu(string profileId, ButtonLayer layer);
        /// <summary>
        /// 获取支持的按键功能
        /// </summary>
        /// <returns>按键功能</returns>
        List<SupportButtonFunc> GetSupportButtonFuncs();
        /// <summary>
        /// 推荐功能
        /// </summary>
        /// <returns>推荐功能</returns>
        Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs();
        /// <summary>
        /// 获取按键指定层配置
        /// </summary>
        List<ButtonInfo> GetButtons(string profileId, ButtonLayer layer);
        /// <summary>
        /// 设置按键功能
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="layer">按键层</param>
        /// <param name="button">按键数据</param>
        JsonResult SetButton(string profileId, ButtonLayer layer, ButtonInfo button);
        /// <summary>
        /// 重置按键
        /// </summary>
        JsonResult ResetButtons(string profileId, ButtonLayer layer);
        /// <summary>
        /// 获取设备的按键绑定的宏
        /// </summary>
        List<DeviceKeyMacroBind> GetDeviceMacroBind();
        /// <summary>
        /// 移除宏与按键的绑定关系
        /// </summary>
        /// <returns>是否有修改</returns>
        bool RemoveMacroBind(string macroId);
    }
}
