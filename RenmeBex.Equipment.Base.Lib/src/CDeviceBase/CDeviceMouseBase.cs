/*
 * Gives every IMouse operation a stub that returns the shared not-implemented error result, so a
 * mouse type answers all mouse calls before a concrete class supplies real ones.
 */
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Profile;

namespace RenmeBex.Equipment.Base.Lib.CDeviceBase
{
    public class CDeviceMouseBase<T> : CDeviceButtonBase<T>, IMouse where T : T_MouseBaseProfile, new()
    {
        public CDeviceMouseBase(DeviceType device) : base(device)
        {
        }
        /// <summary>
        /// These methods are not virtual. A subclass replaces one by redeclaring it with new and
        /// listing IMouse again in its base list; otherwise calls made through IMouse still reach
        /// this stub.
        /// </summary>
        public JsonResult BindSmartDPIToButton(string profileId, ButtonInfo button, ButtonLayer layer)
        {
            return Notimplemented();
        }

        /// <summary>
        /// profileId and the value arguments are ignored by every stub in this class.
        /// </summary>
        public JsonResult ChangeDoubleClickSpeed(string profileId, int speed)
        {
            return Notimplemented();
        }

        public JsonResult ChangeDPI(string profileId, int dpiIndex)
        {
            return Notimplemented();
        }

        public JsonResult ChangeDPILevel(string profileId, int level)
        {
            return Notimplemented();
        }

        public JsonResult ChangeDPIValue(string profileId, int dpiLevel, int dpiIndex, int dpiValue)
        {
            return Notimplemented();
        }

        public JsonResult ChangeLod(string profileId, string lodValue)
        {
            return Notimplemented();
        }

        public JsonResult ChangeRate(string profileId, int rate)
        {
            return Notimplemented();
        }

        public JsonResult ChangeRepotRate(string profileId, int value)
        {
            return Notimplemented();
        }

        public JsonResult ChangeScrollSpeed(string profileId, int speed)
        {
            return Notimplemented();
        }

        public JsonResult ChangeSmartDPI(string profileId, int value)
        {
            return Notimplemented();
        }

        /// <summary>
        /// Unlike GetButtonFuncMenu, nothing is cached here; each call yields a fresh error result.
        /// </summary>
        public JsonResult GetMouseMenu()
        {
            return Notimplemented();
        }

        public JsonResult GetMouseParam()
        {
            return Notimplemented();
        }

        public JsonResult ResetParam(string profileId)
        {
            return Notimplemented();
        }
    }

}
