namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Gesture.Attributes;

/// <summary>
/// 一次性手势的手势功能
/// </summary>
[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Property)]
public class GestureOnceFuncAttribute : Attribute
{
}
