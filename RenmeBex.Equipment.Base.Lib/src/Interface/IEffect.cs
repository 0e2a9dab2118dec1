namespace RenmeBex.Equipment.Base.Lib.Interface
{
    /// <summary>
    /// 设备效果接口
    /// </summary>
    public interface IEffect : IProfile
    {
    }
}
