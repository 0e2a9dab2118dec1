/*
 * Gives lazily created shared access to a menu manager whose Instance is always a
 * MacKeyboardNormalMenuMgr, and defines the supported and per-key recommended button functions
 * that subclasses must supply.
 */
using RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal.Menu.Mac;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal.Menu
{
    public abstract class KeyboardNormalMenuMgr
    {
        private static KeyboardNormalMenuMgr instance;

        // 静态获取方法
        public static KeyboardNormalMenuMgr Instance
        {
            get
            {
                return instance ??= new MacKeyboardNormalMenuMgr();
            }
        }
        
        protected KeyboardNormalMenuMgr() { }
       
        public abstract List<SupportButtonFunc> GetSupportButtonFuncs();
        public abstract Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs();
    }

}
