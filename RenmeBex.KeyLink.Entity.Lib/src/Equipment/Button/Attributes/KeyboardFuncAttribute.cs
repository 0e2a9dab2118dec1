namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Attributes;

/// <summary>
/// 键盘功能按钮属性
/// </summary>
[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Property)]
public class KeyboardFuncAttribute : Attribute
{
}
