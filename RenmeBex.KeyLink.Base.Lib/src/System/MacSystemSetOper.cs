/*
 * Mac system mouse settings. Init registers a click handler that, when the swap setting is on,
 * sends left and right clicks as the opposite button and marks them handled. It also registers a
 * raw event handler that scales movement deltas when MoveSpeed is above 1. The getters return
 * fixed values and the setters do nothing.
 */
namespace RenmeBex.KeyLink.Base.Lib.System
{
    using Hook;
    using Entity.Lib.Equipment.Button.Enums;
    using Mac.Lib.Input;
    using RenmeBex.Mac.Lib.Input;
    using RenmeBex.KeyLink.Base.Lib.Button;

    public class MacSystemSetOper:SystemSetOper
    {
        public override void Init()
        {
            DeviceHook.Instance.RegMouseClickHandler(SwapMouseButton, 1);
            DeviceHook.Instance.RegMacInputEventHandler(MouseEventHandler, 1);
        }

        /// <summary>
        /// With the swap setting off, returns false and does nothing. Otherwise left and right
        /// presses and releases are sent as the other button, and true marks the original as
        /// handled.
        /// </summary>
        private bool SwapMouseButton(string path, ButtonType buttonType, bool isPress)
        {
            if (!Global.GlobalSetting.MouseSystemSetting.SwapMouseButton) return false;
            if (buttonType == ButtonType.MouseLeftClick)
            {
                ButtonFuncOper.Instance.ExecutionMouse(ButtonFunc.Mouse_RightClick,
                    isPress ? ButtonAction.Down : ButtonAction.Up);
                return true;
            }
            if (buttonType == ButtonType.MouseRightClick)
            {
                ButtonFuncOper.Instance.ExecutionMouse(ButtonFunc.Mouse_LeftClick,
                    isPress ? ButtonAction.Down : ButtonAction.Up);
                return true;
            }

            return false;
        }

        private bool MouseEventHandler(string path, nint proxy, MacInputApi.CGEventType type, nint evt, nint refcon)
        {
            // Only speeds above 1 change movement; at 1 or below, every event returns false
            // unchanged.
            if (Global.GlobalSetting.MouseSystemSetting.MoveSpeed > 1)
            {
                if (type is MacInputApi.CGEventType.kCGEventMouseMoved or MacInputApi.CGEventType.kCGEventLeftMouseDragged
                    or MacInputApi.CGEventType.kCGEventRightMouseDragged or MacInputApi.CGEventType.kCGEventOtherMouseDragged)
                {
                    // 获取原始鼠标位置
                    long deltaX =
                        MacInputApi.CGEventGetIntegerValueField(evt, MacInputApi.CGEventField.kCGMouseEventDeltaX);
                    long deltaY =
                        MacInputApi.CGEventGetIntegerValueField(evt, MacInputApi.CGEventField.kCGMouseEventDeltaY);

                   var p= MacInputApi.CGEventGetLocation(evt);
                    // Deltas are multiplied by MoveSpeed / 25 and added to the event location.
                    // Speed 50 gives factor 2, so a delta of 3 adds 6.
                    double speedFactor = Global.GlobalSetting.MouseSystemSetting.MoveSpeed / 25.0;

                    // 应用速度加成
                    double adjustedDeltaX = deltaX * speedFactor;
                    double adjustedDeltaY = deltaY * speedFactor;

                    // 移动鼠标
                    InputUtil.MoveMouse(p.x + adjustedDeltaX, p.y + adjustedDeltaY, type);
                    // Returns true after moving, so the original event is treated as handled and
                    // not passed through.
                    return true;
                }
            }


            return false;
        }


        /// <summary>
        /// Returns a fixed 1. The speed and swap values actually applied are read from global
        /// settings by the handlers above.
        /// </summary>
        public override int GetMouseMoveSpeed()
        {
            return 1;
        }


        public override int GetOSMouseWheelScrollLine()
        {
            // Fixed at 10 lines per wheel step.
            return 10;
        }

        /// <summary>
        /// 获取系统鼠标滚轮是否单页滚动
        /// </summary>
        public override bool GetOSMouseWheelScrollOnePage()
        {
            return false;
        }

        public override bool GetSwapMouseButton()
        {
            return false;
        }


        public override void SetMouseMoveSpeed(int speed)
        {
        }

        public override void SetMouseWheelScrollLine(bool bOnePage, int speed)
        {
        }

        public override void SetSwapMouseButton(bool swap)
        {
        }
        

    }
}
