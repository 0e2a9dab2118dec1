/*
 * Holds the list of supported macro functions behind an abstract base, with a shared instance that
 * is built as the Mac implementation.
 */
using RenmeBex.KeyLink.Base.Lib.MacroMgr.Mac;

namespace RenmeBex.KeyLink.Base.Lib.MacroMgr
{
    using Entity.Lib.Equipment.Macro;
    using global::System.Collections.Generic;

    public abstract class MacroFuncMenuMgr
    {
        private static MacroFuncMenuMgr? instance;

        /// <summary>
        /// The first read creates MacMacroFuncMenuMgr, and every later read returns that same
        /// object.
        /// </summary>
        public static MacroFuncMenuMgr Instance=> instance ??= new MacMacroFuncMenuMgr();
        
        protected List<SupportMacroFunc> s_supportMacroFuncs;
        public abstract List<SupportMacroFunc> GetSupportFuncs();
    }
}
