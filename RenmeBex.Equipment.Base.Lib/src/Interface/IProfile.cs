using RenmeBex.Com.Lib;

namespace RenmeBex.Equipment.Base.Lib.Interface
{
    /// <summary>
    /// 支持配置文件的设备接口
    /// </summary>
    public interface IProfile : IDevice
    {
        /// <summary>
        /// 获取指定设备的数据
        /// 如果有个性化设置，则返回个性化设置的数据
        /// </summary>
        /// <returns>返回配置文件</returns>
        JsonResult GetDeviceData(string profileId = "");
        /// <summary>
        /// 获取设备的配置文件
        /// </summary>
        /// <returns>返回配置文件</returns>
        JsonResult GetDeviceProfile();
        /// <summary>
        /// 重置数据
        /// </summary>
        /// <returns>返回配置文件</returns>
        JsonResult Reset(bool needSave = true);
        /// <summary>
        /// 读取配置文件
        /// </summary>

        void LoadProfile();
        /// <summary>
        /// 保存配置文件
        /// </summary>
        void SaveProfile();
        /// <summary>
        /// 添加个性化设置
        /// </summary>
        /// <param name="exeName">应用程序名</param>
        /// <param name="exePath">应用程序路径</param>
        /// <param name="iconPath">图标路径</param>
        /// <returns>返回添加后的配置文件</returns>
        JsonResult AddProfile(string exeName, string exePath, string iconPath);
        /// <summary>
        /// 移除个性化设置
        /// </summary>
        /// <param name="id">应用程序Id</param>
        /// <returns>返回移除后的配置文件</returns>
        JsonResult RemoveProfile(string id);
        /// <summary>
        /// 切换应用程序配置
        /// </summary>
        /// <param name="str">程序Id</param>
        void SwitchProfile(string str);
    }
}
