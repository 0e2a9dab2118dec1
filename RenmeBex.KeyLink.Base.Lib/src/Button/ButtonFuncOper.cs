using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.KeyLink.Base.Lib.Button;

/// <summary>
/// 按钮方法操作
/// </summary>
public abstract class ButtonFuncOper
{
    
    /// <summary>
    /// 单例实例
    /// </summary>
    private static ButtonFuncOper instance;
    /// <summary>
    /// 单例
    /// </summary>
    public static ButtonFuncOper Instance => instance ??= new MacButtonFuncOper();

    /// <summary>
    /// 执行方法
    /// </summary>
    /// <param name="buttonInfo"></param>
    /// <param name="action"></param>
    public abstract void Execution(ButtonInfo buttonInfo, ButtonAction action);
    
    /// <summary>
    /// 执行方法
    /// </summary>
    /// <param name="buttonFunc"></param>
    /// <param name="extAdvancedClick"></param>
    public abstract void Execution(ButtonFunc buttonFunc, ExtAdvancedClick extAdvancedClick);
    
    /// <summary>
    /// 触发鼠标手势
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="offsetX"></param>
    /// <param name="offsetY"></param>
    public abstract bool MouseGestureHandle(int x, int y, int offsetX, int offsetY);

    /// <summary>
    /// 方法执行
    /// </summary>
    /// <param name="buttonFunc"></param>
    /// <param name="extStr"></param>
    public abstract void Execution(ButtonFunc buttonFunc, string extStr);
    
    /// <summary>
    /// 方法执行
    /// </summary>
    /// <param name="buttonFunc"></param>
    /// <param name="extKeyInfo"></param>
    public abstract void Execution(ButtonFunc buttonFunc, ExtKeyInfo extKeyInfo);

    /// <summary>
    /// 鼠标方法执行
    /// </summary>
    /// <param name="buttonFunc"></param>
    /// <param name="action"></param>
    public abstract void ExecutionMouse(ButtonFunc buttonFunc, ButtonAction action);
    
    /// <summary>
    /// 键盘方法执行
    /// </summary>
    /// <param name="buttonFunc"></param>
    /// <param name="action"></param>
    public abstract void ExecutionKeyboard(ButtonFunc buttonFunc, ButtonAction action);
}
