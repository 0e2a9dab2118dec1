using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.Equipment.Base.Lib.Interface
{
    /// <summary>
    /// Mouse-specific parameters; each call targets the profile given by profileId and returns a
    /// JsonResult.
    /// </summary>
    public interface IMouse : IButton
    {
        /// <summary>
        /// 修改当前DPI灯数量
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="dpiIndex">DPI灯位置</param>
        JsonResult ChangeDPI(string profileId, int dpiIndex);
        /// <summary>
        /// 修改DPI灯等级
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="level">DPI灯等级</param>
        JsonResult ChangeDPILevel(string profileId, int level);
        /// <summary>
        /// 改变DPI
        /// </summary>
        JsonResult ChangeDPIValue(string profileId, int dpiLevel, int dpiIndex, int dpiValue);
        /// <summary>
        /// 修改智能DPI
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="value">智能DPI数值</param>
        JsonResult ChangeSmartDPI(string profileId, int value);
        /// <summary>
        /// 绑定智能DPI
        /// </summary>
        JsonResult BindSmartDPIToButton(string profileId, ButtonInfo button, ButtonLayer layer);
        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        JsonResult ResetParam(string profileId);
        /// <summary>
        /// 设置LOD距离
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="lodValue">LOD距离</param>
        JsonResult ChangeLod(string profileId, string lodValue);
        /// <summary>
        /// 获取鼠标菜单功能
        /// </summary>
        /// <returns>鼠标菜单功能</returns>
        JsonResult GetMouseMenu();
        /// <summary>
        /// 修改鼠标的轮询速率
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="rate">鼠标的轮询速率</param>
        /// <returns>鼠标的轮询速率</returns>
        JsonResult ChangeRate(string profileId, int rate);
        /// <summary>
        /// 修改鼠标的双击速度
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="speed">鼠标的双击速度</param>
        /// <returns>鼠标的双击速度</returns>
        JsonResult ChangeDoubleClickSpeed(string profileId, int speed);
        /// <summary>
        /// 修改鼠标的滚动速度
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="speed">鼠标的滚动速度</param>
        /// <returns>鼠标的滚动速度</returns>
        JsonResult ChangeScrollSpeed(string profileId, int speed);
        /// <summary>
        /// 修改鼠标报告率
        /// </summary>
        /// <param name="profileId">配置文件Id</param>
        /// <param name="value">鼠标报告率</param>
        /// <returns>鼠标报告率</returns>
        JsonResult ChangeRepotRate(string profileId, int value);
        /// <summary>
        /// 获取鼠标参数
        /// </summary>
        /// <returns>鼠标参数</returns>
        JsonResult GetMouseParam();
    }

}
