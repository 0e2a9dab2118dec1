/*
 * Supplies fixed menu data for a mouse: which functions may be assigned, and which are
 * recommended, first for physical buttons and then for gestures. Four overrides of
 * MouseNormalMenuMgr each build their result from literal entries on every call. There are no
 * fields and no shared state, so the methods may be called in any order and any number of times.
 * Each entry pairs a ButtonMenu value with a ButtonFunc value. Both recommendation dictionaries
 * are keyed by MouseLeftClick, MouseRightClick and 滑动.
 */
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal.Menu.Win
{
    /// <summary>
    /// Windows鼠标普通菜单管理
    /// </summary>
    public class WinMouseNormalMenuMgr : MouseNormalMenuMgr
    {
        /// <summary>
        /// Returns 44 entries in the written order: one 输入菜单 entry, the four mouse clicks, one
        /// combination-key entry carrying an AdvancedClick, NoAction, then 8 TV, 18 cinema and 11
        /// media entries.
        /// </summary>
        public override List<SupportButtonFunc> GetSupportButtonFuncs()
        {
            // Media_Mute is listed under both 电视遥控菜单 and Media, so a lookup by ButtonFunc alone
            // finds two entries. In the combination entry, Click = { ... } is a nested collection
            // initializer. It calls Add on the collection that the Click getter already returns,
            // so that collection must be non-null after construction, and the five GetItem()
            // results are appended in the written order. Ctrl, Shift and Alt are set alongside
            // those items; nothing here derives the flags from the items or the items from the
            // flags.
            var items = new List<SupportButtonFunc>() {
                new (ButtonMenu.输入菜单, ButtonFunc.输入源_1),//输入菜单-输入源_1

                new (ButtonMenu.KeyboardFunc, ButtonFunc.Mouse_LeftClick),
                new (ButtonMenu.KeyboardFunc, ButtonFunc.Mouse_RightClick),
                new (ButtonMenu.KeyboardFunc, ButtonFunc.Mouse_ScrollClick),
                new (ButtonMenu.KeyboardFunc, ButtonFunc.Mouse_DoubleClick),

                new (ButtonMenu.KeyboardFunc, ButtonFunc.键盘组合键_Ctrl__Shift__Alt_Z, new AdvancedClick()
                {
                    Click = {
                        ButtonFunc.Menu.GetItem(), ButtonFunc.ControlKey.GetItem(), ButtonFunc.ShiftKey.GetItem(), ButtonFunc.LWin.GetItem(), ButtonFunc.Mouse_LeftClick.GetItem(),
                    },
                    Ctrl = true,
                    Shift = true,
                    Alt = true,
                }),

                new (ButtonMenu.KeyboardFunc, ButtonFunc.NoAction),//键盘菜单-禁用
                new (ButtonMenu.电视遥控菜单, ButtonFunc.模拟_电源),//模拟_电源
                new (ButtonMenu.电视遥控菜单, ButtonFunc.音量增加_1),//音量增加_1
                new (ButtonMenu.电视遥控菜单, ButtonFunc.频道上一个),//频道上一个
                new (ButtonMenu.电视遥控菜单, ButtonFunc.音量减少_2),//音量减少_2
                new (ButtonMenu.电视遥控菜单, ButtonFunc.频道下一个),//频道下一个
                new (ButtonMenu.电视遥控菜单, ButtonFunc.Media_Mute),//静音
                new (ButtonMenu.电视遥控菜单, ButtonFunc.电视主页),//电视主页
                new (ButtonMenu.电视遥控菜单, ButtonFunc.电视返回),//电视返回
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1),//静音_1
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.播放),//播放
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.暂停),//暂停
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.录制),//录制
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量增加_2),//音量增加_2
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量中减),//音量中减
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量减少_1),//音量减少_1
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量大减),//音量大减
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.上一章节),//上一章节
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.下一章节),//下一章节
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往后快退),//往后快退
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往前快送),//往前快送
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往后跳转),//往后跳转
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往前跳转),//往前跳转
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.字幕),//字幕
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音轨),//音轨
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.影院菜单),//影院菜单
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.影院返回),//影院返回
                new (ButtonMenu.Media, ButtonFunc.Media_PlayOrPause),//媒体_播放暂停
                new (ButtonMenu.Media, ButtonFunc.Media_Stop),//停止
                new (ButtonMenu.Media, ButtonFunc.Media_NextTrack),//下一曲
                new (ButtonMenu.Media, ButtonFunc.Media_VolumeUp),//媒体_音量增加
                new (ButtonMenu.Media, ButtonFunc.Media_Mute),//媒体_静音
                new (ButtonMenu.Media, ButtonFunc.Media_VolumeDown),//媒体_音量减少
                new (ButtonMenu.Media, ButtonFunc.Media_PreviousTrack),//上一曲
                new (ButtonMenu.Media, ButtonFunc.媒体_快退),//媒体_快退
                new (ButtonMenu.Media, ButtonFunc.媒体_快进),//媒体_快进
                new (ButtonMenu.Media, ButtonFunc.媒体_返回),//媒体_返回
                new (ButtonMenu.Media, ButtonFunc.媒体_主页),//媒体_主页
            };
            // A new list is returned per call, so a caller may reorder or filter it without
            // changing what the next call returns.
            return items;
        }

        /// <summary>
        /// In every list only the first entry, under ButtonMenu.普通菜单, is passed true to
        /// GetButtonRecommended; all others are passed false. Menu pairings here need not match
        /// GetSupportButtonFuncs. For example, Mouse_DoubleClick is paired with 电影院遥控菜单 here but
        /// with KeyboardFunc there, and 普通菜单 does not occur there at all.
        /// </summary>
        public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs()
        {
            // Dictionary.Add throws ArgumentException when the key is already present, so adding a
            // ButtonType twice fails rather than replacing its list.
            var recommends = new Dictionary<ButtonType, List<SupportButtonFunc>>();

            // Left click has 5 entries; the bracketed collection expression is target-typed to
            // List<SupportButtonFunc> by the Add parameter. Media_Stop is paired with 电影院遥控菜单
            // here, although the support list has it under Media.
            recommends.Add(
            ButtonType.MouseLeftClick,
            [
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.普通菜单, ButtonFunc.Mouse_LeftClick, true),//鼠标左击（普通菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.Media_Stop, false),//停止（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_NextTrack, false),//下一曲（媒体遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.Mouse_DoubleClick, false),//鼠标左击_双击（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1, false),//静音_1（电影院遥控菜单）
            ]);

            // Right click has 6 entries and ends with the same Mouse_DoubleClick and 静音_1 pair
            // that closes every list in this method.
            recommends.Add(
            ButtonType.MouseRightClick,
            [
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.普通菜单, ButtonFunc.Mouse_RightClick, true),//鼠标右击（普通菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往前快送, false),//往前快送（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电视遥控菜单, ButtonFunc.频道上一个, false),//频道上一个（电视遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往前跳转, false),//往前跳转（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.Mouse_DoubleClick, false),//鼠标左击_双击（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1, false),//静音_1（电影院遥控菜单）
            ]);

            // 滑动 takes the scroll click as its default. It puts 往后快退, 音量减少_2 and 往后跳转 in the
            // positions that 往前快送, 频道上一个 and 往前跳转 hold in the right-click list.
            recommends.Add(
            ButtonType.滑动,
            [
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.普通菜单, ButtonFunc.Mouse_ScrollClick, true),//鼠标中击（普通菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往后快退, false),//往后快退（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电视遥控菜单, ButtonFunc.音量减少_2, false),//音量减少_2（电视遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往后跳转, false),//往后跳转（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.Mouse_DoubleClick, false),//鼠标左击_双击（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1, false),//静音_1（电影院遥控菜单）
            ]);

            // A ButtonType other than the three keys has no entry. An indexer lookup for it throws
            // KeyNotFoundException, while TryGetValue returns false.
            return recommends;
        }

        /// <summary>
        /// Gesture counterpart of GetSupportButtonFuncs, with 37 entries. After the opening entry,
        /// its 8 TV and 18 cinema entries match the button list in order. Its media entries are the
        /// button list's eleven without Media_PlayOrPause.
        /// </summary>
        public override List<SupportButtonFunc> Gesture_GetSupportFuncs()
        {
            // The gesture list is built fresh on each call, like the button list. It has no
            // input-menu or mouse-click entries: it starts at ButtonFunc.NoAction and then holds only
            // the TV, cinema and media remote functions.
            var items = new List<SupportButtonFunc>() {
                new (ButtonMenu.KeyboardFunc, ButtonFunc.NoAction),//禁用（键盘菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.模拟_电源),//模拟_电源（电视遥控菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.音量增加_1),//音量增加_1（电视遥控菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.频道上一个),//频道上一个（电视遥控菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.音量减少_2),//音量减少_2（电视遥控菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.频道下一个),//频道下一个（电视遥控菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.Media_Mute),//静音（电视遥控菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.电视主页),//电视主页（电视遥控菜单）
                new (ButtonMenu.电视遥控菜单, ButtonFunc.电视返回),//电视返回（电视遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1),//静音_1（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.播放),//播放（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.暂停),//暂停（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.录制),//录制（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量增加_2),//音量增加_2（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量中减),//音量中减（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量减少_1),//音量减少_1（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音量大减),//音量大减（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.上一章节),//上一章节（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.下一章节),//下一章节（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往后快退),//往后快退（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往前快送),//往前快送（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往后跳转),//往后跳转（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.往前跳转),//往前跳转（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.字幕),//字幕（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.音轨),//音轨（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.影院菜单),//影院菜单（电影院遥控菜单）
                new (ButtonMenu.电影院遥控菜单, ButtonFunc.影院返回),//影院返回（电影院遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.Media_Stop),//停止（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.Media_NextTrack),//下一曲（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.Media_VolumeUp),//媒体_音量增加（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.Media_Mute),//媒体_静音（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.Media_VolumeDown),//媒体_音量减少（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.Media_PreviousTrack),//上一曲（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.媒体_快退),//媒体_快退（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.媒体_快进),//媒体_快进（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.媒体_返回),//媒体_返回（媒体遥控菜单）
                new (ButtonMenu.Media, ButtonFunc.媒体_主页),//媒体_主页（媒体遥控菜单）
            };
            return items;
        }

        /// <summary>
        /// Gesture counterpart of GetRecommendButtonFuncs, with the same three keys. Here every
        /// entry is passed false, so none is marked as the default, and each list opens with
        /// ButtonFunc.NoAction under ButtonMenu.Preset.
        /// </summary>
        public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendGestureFuncs()
        {
            // Add throws on a repeated key here too. Unlike the button lists, none of the three
            // gesture lists holds Mouse_DoubleClick, so their lengths are 4, 5 and 5 against 5, 6
            // and 6.
            var recommends = new Dictionary<ButtonType, List<SupportButtonFunc>>();

            // Left click keeps Media_NextTrack and 静音_1 from the button list. It pairs Media_Stop
            // with KeyboardFunc rather than 电影院遥控菜单, and has NoAction where the button list has
            // the 普通菜单 Mouse_LeftClick default.
            recommends.Add(
            ButtonType.MouseLeftClick,
            [
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.Preset, ButtonFunc.NoAction, false),//禁用（空）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.KeyboardFunc, ButtonFunc.Media_Stop, false),//停止（键盘菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_NextTrack, false),//下一曲（媒体遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1, false),//静音_1（电影院遥控菜单）
            ]);

            // Same alternatives as the 右击 button list, but with ButtonFunc.NoAction in place of the
            // default.
            recommends.Add(
            ButtonType.MouseRightClick,
            [
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.Preset, ButtonFunc.NoAction, false),//禁用（空）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往前快送, false),//往前快送（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电视遥控菜单, ButtonFunc.频道上一个, false),//频道上一个（电视遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往前跳转, false),//往前跳转（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1, false),//静音_1（电影院遥控菜单）
            ]);

            // Same alternatives as the 滑动 button list, but with ButtonFunc.NoAction in place of the
            // default.
            recommends.Add(
            ButtonType.滑动,
            [
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.Preset, ButtonFunc.NoAction, false),//禁用（空）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往后快退, false),//往后快退（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电视遥控菜单, ButtonFunc.音量减少_2, false),//音量减少_2（电视遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.往后跳转, false),//往后跳转（电影院遥控菜单）
                SupportButtonFunc.GetButtonRecommended(ButtonMenu.电影院遥控菜单, ButtonFunc.静音_1, false),//静音_1（电影院遥控菜单）
            ]);

            // Every entry in this dictionary is passed false, so a caller that looks for the entry
            // passed true finds none in any of these lists.
            return recommends;
        }
    }
}
