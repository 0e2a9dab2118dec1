/*
 * Describes one button mapping choice: a menu paired with a function, plus a recommended flag and
 * optional extra data. Its name properties come from the enum values.
 */
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button;

/// <summary>
/// 支持的按钮映射功能
/// </summary>
public class SupportButtonFunc
{
    /// <summary>
    /// Defaults to NULL, so an instance built without arguments maps nothing.
    /// </summary>
    public ButtonMenu ButtonMenu { get; set; } = ButtonMenu.NULL;

    public ButtonFunc ButtonFunc { get; set; } = ButtonFunc.NULL;


    public string ButtonMenuName => ButtonMenu.ToString();

    public string FuncName => ButtonFunc.ToString();

    /// <summary>
    /// The constructors leave this false; GetButtonRecommended can set it.
    /// </summary>
    public bool IsDefault { get; set; }

    /// <summary>
    /// 功能扩展
    /// </summary>
    public object? Ext { get; set; }

    public SupportButtonFunc() { }

    public SupportButtonFunc(ButtonMenu menu, ButtonFunc func)
    {
        ButtonMenu = menu;
        ButtonFunc = func;
    }

    /// <summary>
    /// Only this constructor sets Ext; the others leave it null.
    /// </summary>
    public SupportButtonFunc(ButtonMenu menu, ButtonFunc func, object ext)
    {
        ButtonMenu = menu;
        ButtonFunc = func;
        Ext = ext;
    }

    /// <summary>
    /// 获取按键映射推荐
    /// </summary>
    /// <param name="menu"></param>
    /// <param name="func"></param>
    /// <param name="isDefault">是否为推荐</param>
    /// <returns></returns>
    public static SupportButtonFunc GetButtonRecommended(ButtonMenu menu, ButtonFunc func, bool isDefault = false)
        => new()
        {
            ButtonMenu = menu,
            ButtonFunc = func,
            IsDefault = isDefault,
        };
}
