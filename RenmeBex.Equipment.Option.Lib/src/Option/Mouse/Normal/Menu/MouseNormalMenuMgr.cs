/*
 * Supplies the button and gesture function menus for normal mice through an abstract provider. Its
 * static Instance is built as a MacMouseNormalMenuMgr on first access and reused after that.
 */
using RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal.Menu.Mac;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal.Menu
{
    public abstract class MouseNormalMenuMgr
    {
        protected MouseNormalMenuMgr()
        {

        }

        private static MouseNormalMenuMgr? instance = null;

        /// <summary>  
        /// 支持的按键功能
        /// </summary>
        public abstract List<SupportButtonFunc> GetSupportButtonFuncs();

        /// <summary>
        /// 获取每个类别支持的按键功能
        /// </summary>
        public abstract Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs();

        /// <summary>
        /// 支持的手势按键功能
        /// </summary>
        public abstract List<SupportButtonFunc> Gesture_GetSupportFuncs();

        /// <summary>
        /// 获取每个类别支持的手势按键功能
        /// </summary>
        public abstract Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendGestureFuncs();

        public static MouseNormalMenuMgr Instance
        {
            // The ??= style assignment creates the provider only while the field is null, so later
            // reads return the same object and every caller shares one menu provider.
            get { return instance??(instance = new MacMouseNormalMenuMgr()); }
        }
    }
}
