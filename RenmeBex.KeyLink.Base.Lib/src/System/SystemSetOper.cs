namespace RenmeBex.KeyLink.Base.Lib.System
{
    /// <summary>
    /// 系统设置
    /// </summary>
    public abstract class SystemSetOper
    {
        /// <summary>
        /// This is always a MacSystemSetOper. Its settings act only after Init has registered the
        /// input handlers.
        /// </summary>
        private static SystemSetOper instance;

        /// <summary>
        /// 单例
        /// </summary>
        public static SystemSetOper Instance => instance ??= new MacSystemSetOper();

        /// <summary>
        /// Registers the platform handlers. The getters and setters below do not call it.
        /// </summary>
        public abstract void Init();

        public abstract int GetMouseMoveSpeed();

        public abstract int GetOSMouseWheelScrollLine();

        /// <summary>
        /// 获取系统鼠标滚轮是否单页滚动
        /// </summary>
        public abstract bool GetOSMouseWheelScrollOnePage();

        public abstract bool GetSwapMouseButton();

        public abstract void SetMouseMoveSpeed(int speed);

        public abstract void SetMouseWheelScrollLine(bool bOnePage, int speed);

        public abstract void SetSwapMouseButton(bool swap);
    }
}
