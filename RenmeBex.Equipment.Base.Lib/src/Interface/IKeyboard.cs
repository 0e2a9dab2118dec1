namespace RenmeBex.Equipment.Base.Lib.Interface
{
    /// <summary>
    /// 键盘设备接口
    /// </summary>
    public interface IKeyboard : IButton
    {
    }
}
