/*
 * Keeps a device's settings as a set of profiles keyed by id, one of them current, stored as
 * formatted JSON at a path chosen by device type. LoadProfile must run before most members, since
 * DeviceProfile is null until then; it reads or creates the file and then stamps device details
 * from DeviceInfo. Adding and removing profiles write the file at once, Reset can skip saving, and
 * SwitchProfile only changes the current id in memory.
 */
using RenmeBex.Equipment.Base.Lib.CDeviceBase;
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Profile;
using RenmeBex.Log.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.Mac.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Define;
using RenmeBex.KeyLink.Entity.Lib.System.Enums;
using System.IO;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;

namespace RenmeBex.Equipment.Base.Lib.CDeviceBase
{
    public class CDeviceProfileBase<T> : CDeviceBase, IProfile where T : T_Profile_Base, new()
    {
        public T_DeviceProfile<T> DeviceProfile { get; set; } //配置文件
        /// <summary>
        /// Throws a NullReferenceException if read before LoadProfile has assigned DeviceProfile.
        /// </summary>
        public T DeviceData => DeviceProfile.CurProfile;

        public CDeviceProfileBase(DeviceType device) : base(device)
        {
        }

        public T GetProfile(string id)
        {
            if (DeviceProfile.ProfileData.TryGetValue(id, out T Pro))
            {
                return Pro;
            }
            return null;
        }
        virtual public JsonResult GetDeviceData(string profileId = "")
        {
            if (profileId.IsNullOrEmpty())
            {
                return JsonResult.Succ(DeviceData);
            }
            // An unknown id is not an error: TryGetValue leaves data at its default of null, and
            // that null is wrapped in a success result.
            DeviceProfile.ProfileData.TryGetValue(profileId, out T data);
            return JsonResult.Succ(data);
        }

        public JsonResult GetDeviceProfile()
        {
            return JsonResult.Succ(DeviceProfile);
        }

        virtual public JsonResult Reset(bool needSave = true)
        {
            //重置每一个应用程序的设置
            foreach (var item in DeviceProfile.ProfileData.Values)
            {
                item.InitDefData(deviceType);
            }
            // With needSave false, the reset defaults exist only in memory until a later
            // SaveProfile.
            if (needSave) SaveProfile();//保存修改
            return JsonResult.Succ(DeviceProfile);
        }

        public void LoadProfile()      
        {
            DeviceType deviceType = DeviceType;
            string profilepath = WorkspacePath.GetProfilePath(deviceType);
            if (File.Exists(profilepath))
            {
                DeviceProfile = SerializeUtil.LoadTXTConfig<T_DeviceProfile<T>>(profilepath);
            }
            // Covers both a missing file and a load that yields null; the fresh set is marked Mac
            // and written at once.
            if (DeviceProfile == null)
            {
                DeviceProfile = new T_DeviceProfile<T>();
                DeviceProfile.DeviceType = deviceType;
                DeviceProfile.Platform = PlatformType.Mac;
                SaveProfile();
            }

            if (DeviceProfile.ProfileData.Count == 0)
            {
                T defData = DeviceProfile.CurProfile; //在没有配置的时候创建默认配置
            }

            // Reapplied on every load, so in memory these fields follow the current DeviceInfo
            // rather than what the file held.
            DeviceProfile.EquipmentType = DeviceInfo.EquipmentType;
            DeviceProfile.DeviceType = deviceType;
            DeviceProfile.ModelName = DeviceInfo.ModelName;
        }

        public void SaveProfile()
        { 
            //保存 device
            string path = WorkspacePath.GetProfilePath(deviceType);
            string json = DeviceProfile.JsonSerialize(JsonIgnoreExType.Default, useFormat: true);
            // A failed write is only logged; callers get no exception or return value to signal
            // it.
            if (!SerializeUtil.SaveTxtData(json, path))
            {
                ZLog.Error($"{deviceType}.{path} " + "SerializedFileUtil.SaveTXTConfig Error");
            }
        }

        public JsonResult AddProfile(string exeName, string exePath, string iconPath)
        {
            //有重复的应用程序配置,不允许添加
            if (DeviceProfile.ProfileData.Values.Any(x => string.Equals(exePath, x.ExePath)))
            {
                return JsonResult.Error("The profile of this application already exists!", 10001);
            }
            T profile = new T();
            profile.ID = ComUtil.CreateUUID();
            profile.Name = exeName;
            profile.ExePath = exePath;
            profile.ExeIcon = iconPath;
            // Unix time in milliseconds.
            profile.CreateTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            profile.InitDefData(DeviceType);
            DeviceProfile.ProfileData.Add(profile.ID, profile);
            SaveProfile();
            return JsonResult.Succ(DeviceProfile);
        }

        public JsonResult RemoveProfile(string id)
        {
            // Removing the current profile first falls back to the id Default; the file is saved
            // even when id was not present.
            if (string.Equals(id, DeviceProfile.CurProfileId))
            {
                DeviceProfile.CurProfileId = "Default";
            }
            DeviceProfile.ProfileData.Remove(id);
            SaveProfile();
            return JsonResult.Succ(DeviceProfile);
        }
        public void SwitchProfile( string str)
        {
            if (str.IsNullOrEmpty())
            {
                DeviceProfile.CurProfileId = "Default";
                return;
            }
            T newprofile = null;
            FileInfo fi = new FileInfo(str);
            foreach (var item in DeviceProfile.ProfileData.Values)
            {
                // str is compared, ignoring case, with the bundle id derived from each profile's
                // ExePath; the Default entry is never matched.
                if (string.Equals(item.ID, "Default")) continue;
                string itemPath = SystemUtil.GetBundleId(item.ExePath);
                if (string.Equals(str, itemPath, StringComparison.OrdinalIgnoreCase))
                {
                    newprofile = item;
                    break;
                }
            }
            // No match falls back to Default. No branch calls SaveProfile, so a switch is not
            // written to the file.
            if (newprofile.IsNull()) //没找到程序特定配置
            {
                DeviceProfile.CurProfileId = "Default";
                return;
            }
            if (string.Equals(newprofile.ID, DeviceProfile.CurProfileId))
            {
                return; //没有改变
            }

            DeviceProfile.CurProfileId = newprofile.ID;
            ZLog.Debug($"Swicth profile to {newprofile.ID} {newprofile.Name} {newprofile.ExePath}");
        }

        /// <summary>
        /// Devices without buttons report no bindings: null here, and RemoveMacroBind below reports
        /// no change.
        /// </summary>
        public virtual List<DeviceKeyMacroBind> GetDeviceMacroBind()
        {
            return null;
        }
        //移除宏与按键的绑定关系
        public virtual bool RemoveMacroBind(string macroId)
        {
            return false;
        }
    }
}
