/*
 * App-wide settings for one platform. CrossGlideCtrlLimit starts off and CrossCopyAndPaste starts
 * on. MouseSystemSetting is created up front so it is not null.
 */
using RenmeBex.KeyLink.Entity.Lib.System.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Profile.Global
{
    public class GlobalSetting
    {
        public PlatformType Platform { get; set; }
        public bool CrossGlideCtrlLimit { get; set; } = false;
        public MouseSystemSetting MouseSystemSetting { get; set; } = new MouseSystemSetting();
        public bool CrossCopyAndPaste { get; set; } = true;
    }
}
