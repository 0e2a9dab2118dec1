/*
 * Turns configured button functions into macOS input: synthesized key, mouse, media and
 * special-key events, magnification and rotation phase events, and started processes.
 * Execution(ButtonInfo, ButtonAction) is the entry point for a physical button edge. It forwards
 * mouse- and keyboard-attributed functions press by press. Gesture, HoldControl and SwitchApp act
 * on press; other functions fire once on release. Gesture mode runs from GestureDown through
 * repeated MouseGestureHandle calls to GestureUp, and those three share the private fields with
 * ExecutionGesture, which runs on thread pool tasks. GestureUp resets the fields and closes any
 * app switcher, zoom or rotation sequence a gesture opened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Base.Lib.Button;
using RenmeBex.KeyLink.Base.Lib.Gesture;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Attributes;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Gesture.Attributes;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums;
using RenmeBex.Mac.Lib;
using RenmeBex.Mac.Lib.Input;

namespace RenmeBex.KeyLink.Base.Lib
{
    /// <summary>
    /// macOS implementation of ButtonFuncOper. Most entry points queue their work with Task.Run, so
    /// callers return before any event is posted. ExecutionMouse and ExecutionKeyboard post
    /// synchronously on the caller's thread.
    /// </summary>
    public class MacButtonFuncOper : ButtonFuncOper
    {
        /// <summary>
        /// Set when a directional gesture has fired during the current hold. GestureUp then skips
        /// the Click gesture, so a drag never also counts as a click.
        /// </summary>
        private bool _isMoveEvent = false;
        /// <summary>
        /// Gesture set for the held menu. It is non-null only between GestureDown and GestureUp,
        /// and while it is null MouseGestureHandle lets every move through.
        /// </summary>
        private GestureListInfo _gestureListInfo = null;
        /// <summary>
        /// Baseline for the response-time wait: the moment of GestureDown, then the moment the last
        /// directional gesture fired.
        /// </summary>
        private DateTime? _gestureLongPressTime = null;
        /// <summary>
        /// Reference position that movement is measured from. It is null until the first move after
        /// GestureDown and is replaced after each fired gesture.
        /// </summary>
        private GesturePoint _gesturePoint = null;
        /// <summary>
        /// True once a gesture has opened the Command+Tab switcher. GestureUp then sends the
        /// Command release that ends the switch.
        /// </summary>
        private bool _startAppSwitch = false;
        /// <summary>
        /// True once a gesture has posted a magnification Begin. GestureUp posts the matching End.
        /// </summary>
        private bool _zoomPhase = false;
        /// <summary>
        /// True once a gesture has posted a rotation Begin. GestureUp posts the matching End.
        /// </summary>
        private bool _rotationPhase = false;
        /// <summary>
        /// Set after a function marked GestureOnceFuncAttribute runs. Later gestures in the same
        /// hold skip their function until GestureUp clears it, but the switcher and phase openers
        /// in ExecutionGesture still run.
        /// </summary>
        private bool _gestureOnce = false;

        /// <summary>
        /// Returns true when the move is consumed by gesture mode and false when it should pass
        /// through, either because no gesture is held or because the chosen direction has no
        /// configured gesture.
        /// </summary>
        public override bool MouseGestureHandle(int x, int y, int offsetX, int offsetY)
        {
            // Gestures are only tracked between a GestureMenu key down (GestureDown) and its key
            // up (GestureUp). Outside that window every move is passed on as unhandled. The fields
            // are read once, since GestureUp may clear them on another thread meanwhile.
            var gestureListInfo = _gestureListInfo;
            var gestureLongPressTime = _gestureLongPressTime;
            var gesturePoint = _gesturePoint;
            if (gestureListInfo.IsNull() || gestureLongPressTime.IsNull() || gestureListInfo.List.IsNull())
            {
                return false;
            }

            // Safe to unwrap, because the null case returned above.
            var lastLongPressTime = gestureLongPressTime!.Value;
            // On the first move after GestureDown, only the reference point is recorded. The move
            // is consumed, so no direction is judged from a single sample.
            if (gesturePoint.IsNull())
            {
                _gesturePoint = gesturePoint = new GesturePoint();
                gesturePoint.X = x;
                gesturePoint.Y = y;
                return true;
            }

            var now = DateTime.Now;
            var movedX = x - gesturePoint!.X;
            var movedY = y - gesturePoint!.Y;

            GestureType gestureType;
            // The larger axis decides the direction. Moved (30, -10) gives Right because 30 > 10,
            // and moved (5, -20) gives Top. A tie such as (15, 15) falls to the vertical branch,
            // and no movement at all, (0, 0), yields Top.
            if (Math.Abs(movedX) > Math.Abs(movedY))
            {
                gestureType = movedX > 0 ? GestureType.Right : GestureType.Left;
            }
            else
            {
                gestureType = movedY > 0 ? GestureType.Bottom : GestureType.Top;
            }

            // With no gesture bound to that direction, the move is released to the system as
            // unhandled.
            var info = gestureListInfo.List.FirstOrDefault(a => a.GestureType == gestureType);
            if (info.IsNull())
            {
                return false;
            }

            // Until the function's response time has passed since the last baseline, the move is
            // swallowed. Subtracting the offsets from the reference point adds them to the next
            // computed distance.
            var waitTime = GestureOper.GetFuncResponseTime(info!.ButtonFunc);
            var diffTime = (now - lastLongPressTime).TotalMilliseconds;
            if (diffTime < waitTime)
            {
                gesturePoint.X -= offsetX;
                gesturePoint.Y -= offsetY;
                return true;
            }

            // Below the minimum distance on both axes, the gesture has not started yet. With min
            // 50, a move of (30, -40) waits, while (60, 10) fires Right.
            var min = GestureOper.GetMinGestureDistance(info!.ButtonFunc);
            if (Math.Abs(movedX) < min && Math.Abs(movedY) < min)
            {
                gesturePoint.X -= offsetX;
                gesturePoint.Y -= offsetY;
                return true;
            }

            // The gesture runs on the thread pool so this mouse handler returns at once.
            // Afterwards the reference point moves to the current position and the baseline
            // restarts, so repeating the gesture needs a new wait and a new distance.
            global::System.Threading.Tasks.Task.Run(() =>
            {
                ExecutionGesture(info);
            });

            _gesturePoint = gesturePoint = new GesturePoint();
            gesturePoint.X = x;
            gesturePoint.Y = y;
            _isMoveEvent = true;
            _gestureLongPressTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Chooses the gesture set for the pressed menu. Custom uses the supplied info, and any
        /// other menu takes the first default entry with that GestureMenu. If none is found the set
        /// stays null, and moves in this hold are not handled.
        /// </summary>
        private void GestureDown(GestureMenuType menu, GestureListInfo? customGestureInfo = null)
        {
            if (menu == GestureMenuType.Custom)
            {
                _gestureListInfo = customGestureInfo;
            }
            else
            {
                var listInfos = GestureOper.GetDefault();
                _gestureListInfo = listInfos.FirstOrDefault(x => x.GestureMenu == menu);
            }

            // Starting the baseline here makes the first directional gesture wait its response
            // time counted from the press.
            _gestureLongPressTime = DateTime.Now;
            _isMoveEvent = false;
            _gesturePoint = null;
        }

        /// <summary>
        /// Ends gesture mode on release. If no directional gesture fired and the set has a Click
        /// entry, that entry runs on the thread pool. All state is then cleared and any open
        /// switcher or phase sequence is closed.
        /// </summary>
        private void GestureUp()
        {
            if (!_isMoveEvent && _gestureListInfo.IsNotNull())
            {
                var info = _gestureListInfo!.List.FirstOrDefault(x => x.GestureType == GestureType.Click);
                if (info.IsNotNull())
                {
                    global::System.Threading.Tasks.Task.Run(() =>
                    {
                        ExecutionGesture(info!);
                    });
                }
            }

            _gestureListInfo = null;
            _gestureLongPressTime = null;
            _gesturePoint = null;
            _isMoveEvent = false;
            _gestureOnce = false;
            // Releasing Command here ends the Command+Tab switch that ExecutionGesture opened.
            if (_startAppSwitch)
            {
                _startAppSwitch = false;
                InputUtil.SendShortcutKey(KeyCode.Command, false, (MacInputApi.CGEventFlags)0);
            }
            // Closes the magnification sequence that ExecutionGesture began, with a zero End
            // event.
            if (_zoomPhase)
            {
                _zoomPhase = false;
                InputUtil.PostMagnificationEventWithMagnification(MacInputApi.PhaseEventType.End, 0);
            }

            // Closes the rotation sequence the same way.
            if (_rotationPhase)
            {
                _rotationPhase = false;
                InputUtil.PostRotationEventWithRotation(MacInputApi.PhaseEventType.End, 0);
            }
        }

        /// <summary>
        /// Runs one gesture's function. App switching, zoom and rotation first open their
        /// continuous sequence once per hold, so repeated gestures in one hold only add steps to
        /// it.
        /// </summary>
        private void ExecutionGesture(GestureInfo info)
        {
            // Command+Tab is sent as Tab down and up with the Command flag. Command is released
            // later by GestureUp, and until then the arrow keys that the SwitchAppLeft/Right
            // branches of Execution(ButtonFunc, string) send move through the open switcher.
            if (info.ButtonFunc == ButtonFunc.SwitchAppRight
                || info.ButtonFunc == ButtonFunc.SwitchAppLeft)
            {
                if (!_startAppSwitch)
                {
                    _startAppSwitch = true;
                    InputUtil.SendShortcutKey(KeyCode.Tab, true, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                    InputUtil.SendShortcutKey(KeyCode.Tab, false, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                }
            }
            if (info.ButtonFunc == ButtonFunc.Magnify
                || info.ButtonFunc == ButtonFunc.Lessen)
            {
                if (!_zoomPhase)
                {
                    _zoomPhase = true;
                    InputUtil.PostMagnificationEventWithMagnification(MacInputApi.PhaseEventType.Begin, 0);
                }
            }

            if (info.ButtonFunc == ButtonFunc.RotateLeft
                || info.ButtonFunc == ButtonFunc.RotateRight)
            {
                if (!_rotationPhase)
                {
                    _rotationPhase = true;
                    InputUtil.PostRotationEventWithRotation(MacInputApi.PhaseEventType.Begin, 0);
                }
            }

            // After a once-only function has run in this hold, no further function runs until
            // GestureUp.
            if (_gestureOnce)
            {
                return;
            }

            if (AttributeUtil.GetAttribute<GestureOnceFuncAttribute>(info.ButtonFunc).IsNotNull())
            {
                _gestureOnce = true;
            }

            switch (info.ButtonFunc)
            {
                // Gesture mouse functions are complete clicks, a down immediately followed by an
                // up.
                case ButtonFunc.Mouse_LeftClick:
                case ButtonFunc.Mouse_RightClick:
                case ButtonFunc.Mouse_ScrollClick:
                case ButtonFunc.Mouse_Backward:
                case ButtonFunc.Mouse_Forward:
                    ExecutionMouse(info.ButtonFunc, ButtonAction.Down);
                    ExecutionMouse(info.ButtonFunc, ButtonAction.Up);
                    break;
                case ButtonFunc.OpenApp:
                case ButtonFunc.OpenUrl:
                case ButtonFunc.OpenFolder:
                case ButtonFunc.Text:
                    ButtonFuncOper.Instance.Execution(info.ButtonFunc, info.ExtStr!);
                    break;
                // GestureUp runs first, so gesture state is cleared and any held Command or open
                // phase is closed before the lock shortcut is sent.
                case ButtonFunc.Lock:
                    GestureUp();
                    ButtonFuncOper.Instance.Execution(info.ButtonFunc, info.ExtStr!);
                    break;
                case ButtonFunc.Keyboard:
                    ButtonFuncOper.Instance.Execution(info.ButtonFunc, info.ExtKeyInfo);
                    break;
                case ButtonFunc.AdvancedClick:
                    ButtonFuncOper.Instance.Execution(info.ButtonFunc, info.ExtAdvancedClick);
                    break;
                // Any other function is a one-shot, fed with ExtStr.
                default:
                    ButtonFuncOper.Instance.Execution(info.ButtonFunc, info.ExtStr!);
                    break;
            }
        }

        /// <summary>
        /// Queues the whole dispatch on the thread pool. Mouse- and keyboard-attributed functions
        /// get each press and release forwarded, so holding the button holds the input. The rest
        /// act on press only for hold-style functions and fire their one-shot action on release.
        /// </summary>
        public override void Execution(ButtonInfo buttonInfo, ButtonAction action)
        {
            Task.Run(() =>
            {
                if (AttributeUtil.GetAttribute<MouseFuncAttribute>(buttonInfo.ButtonFunc).IsNotNull())
                {
                    ExecutionMouse(buttonInfo.ButtonFunc, action);
                }
                else if (AttributeUtil.GetAttribute<KeyboardFuncAttribute>(buttonInfo.ButtonFunc).IsNotNull())
                {
                    ExecutionKeyboard(buttonInfo.ButtonFunc, action);
                }
                else
                {
                    if (action == ButtonAction.Down)
                    {
                        switch (buttonInfo.ButtonFunc)
                        {
                            // Gesture mode lasts from this press until the matching release calls
                            // GestureUp.
                            case ButtonFunc.Gesture:
                                GestureDown(buttonInfo.GestureMenu, buttonInfo.CustomGestureInfo);
                                break;
                            // Control is pressed here and released on the button's release, so it
                            // is held as long as the button is.
                            case ButtonFunc.HoldControl:
                                InputUtil.SendKeyboardKey(KeyCode.Control, true, 1625342536L);
                                break;
                            // Press opens the app switcher with Command+Tab, and the release
                            // branch sends Command up.
                            case ButtonFunc.SwitchApp:
                                InputUtil.SendShortcutKey(KeyCode.Tab, true, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                                InputUtil.SendShortcutKey(KeyCode.Tab, false, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                                break;
                        }
                    }
                    else
                    {
                        switch (buttonInfo.ButtonFunc)
                        {
                            case ButtonFunc.Gesture:
                                GestureUp();
                                break;
                            case ButtonFunc.HoldControl:
                                InputUtil.SendKeyboardKey(KeyCode.Control, false, 1625342536L);
                                break;
                            // Keyboard and AdvancedClick take their own extension data instead of
                            // ExtStr.
                            case ButtonFunc.Keyboard:
                                Execution(buttonInfo.ButtonFunc, buttonInfo.ExtKeyInfo);
                                break;
                            case ButtonFunc.AdvancedClick:
                                Execution(buttonInfo.ButtonFunc, buttonInfo.ExtAdvancedClick);
                                break;
                            case ButtonFunc.SwitchApp:
                                // 按下command放行
                                InputUtil.SendShortcutKey(KeyCode.Command, false, (MacInputApi.CGEventFlags)0);
                                break;
                            // Every other function fires once on release, with ExtStr as its
                            // argument.
                            default:
                                Execution(buttonInfo.ButtonFunc, buttonInfo.ExtStr);
                                break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Runs a one-shot function asynchronously. extStr is used only by InputText, OpenApp,
        /// OpenUrl, OpenFile and OpenFolder.
        /// </summary>
        public override void Execution(ButtonFunc buttonFunc, string extStr)
        {
            // Each function posts its events on a thread pool task. A function with no case here
            // does nothing.
            Task.Run(async () =>
            {
                switch (buttonFunc)
                {
                    case ButtonFunc.Media_PreviousTrack:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.Previous);
                        break;
                    case ButtonFunc.Media_NextTrack:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.Next);
                        break;
                    // These send Command+Left and Command+Right. Inside a switcher opened by
                    // ExecutionGesture they step the selection.
                    case ButtonFunc.SwitchAppLeft:
                        InputUtil.SendShortcutKey(KeyCode.Left, true, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        InputUtil.SendShortcutKey(KeyCode.Left, false, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.SwitchAppRight:
                        InputUtil.SendShortcutKey(KeyCode.Right, true, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        InputUtil.SendShortcutKey(KeyCode.Right, false, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.Text:
                        // Null or empty text types nothing.
                        if (!extStr.IsNullOrEmpty())
                        {
                            InputUtil.SendUnicode(extStr);
                        }
                        break;
                    case ButtonFunc.TurnUpBrightness:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.BrightnessUp);
                        break;
                    case ButtonFunc.TurnDownBrightness:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.BrightnessDown);
                        break;
                    case ButtonFunc.CloseTabPage:
                        InputUtil.SendShortcutKey(KeyCode.W, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.Cut:
                        InputUtil.SendShortcutKey(KeyCode.X, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.Dictation:
                        InputUtil.SendShortcutKey(KeyCode.Dictation, MacInputApi.CGEventFlags.kCGEventFlagMaskSecondaryFn);
                        break;
                    case ButtonFunc.Copy:
                        InputUtil.SendShortcutKey(KeyCode.C, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.SystemPrintScreen:
                        InputUtil.SendShortcutKey(KeyCode.Four, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand | MacInputApi.CGEventFlags.kCGEventFlagMaskShift);
                        break;
                    // Runs "open -a" with the app name. ArgumentList passes the name as one
                    // argument, so names with spaces need no quoting.
                    case ButtonFunc.OpenApp:
                        {
                            var psi = new ProcessStartInfo
                            {
                                FileName = "open",
                                UseShellExecute = false,
                            };
                            psi.ArgumentList.Add("-a");
                            psi.ArgumentList.Add(extStr);
                            Process.Start(psi);
                        }
                        break;
                    // Files and URLs both go to "open", which hands them to their default handler.
                    case ButtonFunc.OpenFile:
                    case ButtonFunc.OpenUrl:
                        {
                            var psi = new ProcessStartInfo
                            {
                                FileName = "open",
                                UseShellExecute = false,
                            };
                            psi.ArgumentList.Add(extStr);
                            Process.Start(psi);
                        }
                        break;
                    // A path that is not an existing directory is ignored. An existing one is
                    // opened through the shell.
                    case ButtonFunc.OpenFolder:
                        if (global::System.IO.Directory.Exists(extStr))
                        {
                            Process.Start(new ProcessStartInfo()
                            {
                                FileName = extStr,
                                UseShellExecute = true,
                            });
                        }
                        break;
                    case ButtonFunc.Media_Mute:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.Mute);
                        break;
                    case ButtonFunc.Undo:
                        InputUtil.SendShortcutKey(KeyCode.Z, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.Redo:
                        InputUtil.SendShortcutKey(KeyCode.Z, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand | MacInputApi.CGEventFlags.kCGEventFlagMaskShift);
                        break;
                    case ButtonFunc.Media_PlayOrPause:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.Play);
                        break;
                    case ButtonFunc.NewTabPage:
                        InputUtil.SendShortcutKey(KeyCode.T, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.MaximizeWindow:
                        InputUtil.SendShortcutKey(KeyCode.F, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand | MacInputApi.CGEventFlags.kCGEventFlagMaskControl);
                        break;
                    case ButtonFunc.MinimizedWindow:
                        InputUtil.SendShortcutKey(KeyCode.M, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.DesktopFacesRight:
                        InputUtil.SendShortcutKey(KeyCode.Right, MacInputApi.CGEventFlags.kCGEventFlagMaskSecondaryFn | MacInputApi.CGEventFlags.kCGEventFlagMaskNumericPad | MacInputApi.CGEventFlags.kCGEventFlagMaskControl);
                        break;
                    case ButtonFunc.DesktopFacesLeft:
                        InputUtil.SendShortcutKey(KeyCode.Left, MacInputApi.CGEventFlags.kCGEventFlagMaskSecondaryFn | MacInputApi.CGEventFlags.kCGEventFlagMaskNumericPad | MacInputApi.CGEventFlags.kCGEventFlagMaskControl);
                        break;
                    case ButtonFunc.Paste:
                        InputUtil.SendShortcutKey(KeyCode.V, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    // Lessen and Magnify each post one Changed step of -0.1 or +0.1. A Begin goes
                    // first only when no gesture-opened zoom sequence is active.
                    case ButtonFunc.Lessen:
                        if (!_zoomPhase)
                        {
                            InputUtil.PostMagnificationEventWithMagnification(MacInputApi.PhaseEventType.Begin, 0);
                        }
                        InputUtil.PostMagnificationEventWithMagnification(MacInputApi.PhaseEventType.Changed, -0.1);
                        break;
                    case ButtonFunc.Magnify:
                        if (!_zoomPhase)
                        {
                            InputUtil.PostMagnificationEventWithMagnification(MacInputApi.PhaseEventType.Begin, 0);
                        }
                        InputUtil.PostMagnificationEventWithMagnification(MacInputApi.PhaseEventType.Changed, 0.1);
                        break;
                    case ButtonFunc.SmartZoom:
                        InputUtil.PostSmartZoomEvent();
                        break;
                    case ButtonFunc.Emoji:
                        InputUtil.SendShortcutKey(KeyCode.Space, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand | MacInputApi.CGEventFlags.kCGEventFlagMaskControl);
                        break;
                    case ButtonFunc.Calculator:
                        SystemUtil.OpenCalculator();
                        break;
                    case ButtonFunc.Launchpad:
                        SystemUtil.OpenLaunchpad();
                        break;
                    case ButtonFunc.MissionControl:
                        SystemUtil.OpenMissionControl();
                        break;
                    case ButtonFunc.InputLanguage:
                        InputUtil.SendShortcutKey(KeyCode.Space, MacInputApi.CGEventFlags.kCGEventFlagMaskControl);
                        break;
                    case ButtonFunc.Lock:
                        InputUtil.SendShortcutKey(KeyCode.Q, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand | MacInputApi.CGEventFlags.kCGEventFlagMaskControl);
                        break;
                    case ButtonFunc.Media_VolumeUp:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.SoundUp);
                        break;
                    case ButtonFunc.Media_VolumeDown:
                        InputUtil.SendSpecialKey(MacInputApi.MacSpecialKeyType.SoundDown);
                        break;
                    case ButtonFunc.ShowDesktop:
                        InputUtil.SendShortcutKey(KeyCode.F11, MacInputApi.CGEventFlags.kCGEventFlagMaskSecondaryFn);
                        break;
                    // Rotate left is a Changed step of +1 and rotate right one of -1, with a Begin
                    // first only when no gesture-opened rotation sequence is active.
                    case ButtonFunc.RotateLeft:
                        if (!_rotationPhase)
                        {
                            InputUtil.PostRotationEventWithRotation(MacInputApi.PhaseEventType.Begin, 0);
                        }
                        InputUtil.PostRotationEventWithRotation(MacInputApi.PhaseEventType.Changed, 1);
                        break;
                    case ButtonFunc.RotateRight:
                        if (!_rotationPhase)
                        {
                            InputUtil.PostRotationEventWithRotation(MacInputApi.PhaseEventType.Begin, 0);
                        }
                        InputUtil.PostRotationEventWithRotation(MacInputApi.PhaseEventType.Changed, -1);
                        break;
                    // The first argument is the vertical amount and the second the horizontal one.
                    // Up is -10, down +10, right +10 and left -10.
                    case ButtonFunc.Mouse_ScrollUp:
                        InputUtil.SendInputMouseWheelEvent(-10, 0);
                        break;
                    case ButtonFunc.Mouse_ScrollDown:
                        InputUtil.SendInputMouseWheelEvent(10, 0);
                        break;
                    case ButtonFunc.Mouse_ScrollRight:
                        InputUtil.SendInputMouseWheelEvent(0, 10);
                        break;
                    case ButtonFunc.Mouse_ScrollLeft:
                        InputUtil.SendInputMouseWheelEvent(0, -10);
                        break;
                    // The second argument is the click count: 2 here and 3 for a triple click.
                    case ButtonFunc.Mouse_DoubleClick:
                        InputUtil.SendMouseKey(MacInputApi.CGMouseButton.Left, 2);
                        break;
                    case ButtonFunc.Mouse_ThreeClick:
                        InputUtil.SendMouseKey(MacInputApi.CGMouseButton.Left, 3);
                        break;
                    case ButtonFunc.Setting:
                        SystemUtil.OpenSystemSettings();
                        break;
                    case ButtonFunc.Sleep:
                        SystemUtil.Sleep();
                        break;
                    case ButtonFunc.Search:
                        InputUtil.SendShortcutKey(KeyCode.Space, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.ShutDown:
                        SystemUtil.ShutDown();
                        break;
                    case ButtonFunc.Refresh:
                        InputUtil.SendShortcutKey(KeyCode.R, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.Print:
                        InputUtil.SendShortcutKey(KeyCode.P, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.CloseWindow:
                        InputUtil.SendShortcutKey(KeyCode.W, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                        break;
                    case ButtonFunc.ThisPc:
                        InputUtil.SendShortcutKey(KeyCode.H, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand | MacInputApi.CGEventFlags.kCGEventFlagMaskShift);
                        break;
                    case ButtonFunc.AppExpose:
                        InputUtil.SendShortcutKey(KeyCode.Down, MacInputApi.CGEventFlags.kCGEventFlagMaskSecondaryFn | MacInputApi.CGEventFlags.kCGEventFlagMaskNumericPad | MacInputApi.CGEventFlags.kCGEventFlagMaskControl);
                        break;
                    case ButtonFunc.DoNotDisturb:
                        InputUtil.SendShortcutKey(KeyCode.DoNotDisturb, MacInputApi.CGEventFlags.kCGEventFlagMaskSecondaryFn);
                        break;
                }
            });
        }

        /// <summary>
        /// Posts synchronously, with the press state taken from action. Left, right and middle
        /// buttons follow both edges. Functions not listed here are ignored.
        /// </summary>
        public override void ExecutionMouse(ButtonFunc buttonFunc, ButtonAction action)
        {
            switch (buttonFunc)
            {
                case ButtonFunc.Mouse_LeftClick:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.Left, action == ButtonAction.Down, 1625342536L);
                    break;
                case ButtonFunc.Mouse_RightClick:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.Right, action == ButtonAction.Down, 1625342536L);
                    break;
                case ButtonFunc.Mouse_ScrollClick:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.Middle, action == ButtonAction.Down, 1625342536L);
                    break;
                case ButtonFunc.Mouse_Backward:
                    // Back and Forward are sent as Command+[ and Command+] once, on key down.
                    if (action == ButtonAction.Down) InputUtil.SendShortcutKey(KeyCode.LeftBracket, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                    break;
                case ButtonFunc.Mouse_Forward:
                    if (action == ButtonAction.Down) InputUtil.SendShortcutKey(KeyCode.RightBracket, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);
                    break;

            }
        }

        /// <summary>
        /// Sends one key combination. A null ExtKeyInfo does nothing. The modifiers map as Ctrl to
        /// Control, Shift to Shift, Alt to Command and Win to Option (Alternate), so Ctrl+Alt+C is
        /// sent as Control+Command with the converted C key.
        /// </summary>
        public override void Execution(ButtonFunc buttonFunc, ExtKeyInfo extKeyInfo)
        {
            if (extKeyInfo.IsNull())
            {
                return;
            }
            Task.Run(() =>
            {
                // Starts with no flags, so a key with no modifiers is sent bare.
                var flags = (MacInputApi.CGEventFlags)0;
                if (extKeyInfo.Ctrl)
                {
                    flags |= MacInputApi.CGEventFlags.kCGEventFlagMaskControl;
                }
                if (extKeyInfo.Shift)
                {
                    flags |= MacInputApi.CGEventFlags.kCGEventFlagMaskShift;
                }
                if (extKeyInfo.Alt)
                {
                    flags |= MacInputApi.CGEventFlags.kCGEventFlagMaskCommand;
                }
                if (extKeyInfo.Win)
                {
                    flags |= MacInputApi.CGEventFlags.kCGEventFlagMaskAlternate;
                }
                // The stored key code is converted to the macOS KeyCode before sending.
                InputUtil.SendShortcutKey(extKeyInfo.Code.Convert(), flags);
            });
        }

        /// <summary>
        /// Performs a modified click. A null ExtAdvancedClick does nothing.
        /// </summary>
        public override void Execution(ButtonFunc buttonFunc, ExtAdvancedClick extAdvancedClick)
        {
            if (extAdvancedClick.IsNull())
            {
                return;
            }
            Task.Run(async () =>
            {
                // Modifiers are pressed in the order Shift, Control, Command (from Alt) and Option
                // (from Win), with a 10 ms pause before each, and are released in that same order
                // after the click.
                var keylist = new List<KeyCode>();
                if (extAdvancedClick.Shift)
                {
                    keylist.Add(KeyCode.Shift);
                }
                if (extAdvancedClick.Ctrl)
                {
                    keylist.Add(KeyCode.Control);
                }
                if (extAdvancedClick.Alt)
                {
                    keylist.Add(KeyCode.Command);
                }
                if (extAdvancedClick.Win)
                {
                    keylist.Add(KeyCode.Option);
                }
                // With Shift and Ctrl set, about 20 ms of pauses come before the click and 20 ms
                // after it.
                foreach (var key in keylist)
                {
                    await Task.Delay(10);
                    InputUtil.SendKeyboardKey(key, true, 1625342536L);
                }
                // Only the five mouse functions produce a click. Any other ButtonFunc just presses
                // and releases the modifiers.
                switch (extAdvancedClick.ButtonFunc)
                {
                    case ButtonFunc.Mouse_LeftClick:
                    case ButtonFunc.Mouse_RightClick:
                    case ButtonFunc.Mouse_ScrollClick:
                    case ButtonFunc.Mouse_Backward:
                    case ButtonFunc.Mouse_Forward:
                        ExecutionMouse(extAdvancedClick.ButtonFunc, ButtonAction.Down);
                        ExecutionMouse(extAdvancedClick.ButtonFunc, ButtonAction.Up);
                        break;
                }
                foreach (var key in keylist)
                {
                    await Task.Delay(10);
                    InputUtil.SendKeyboardKey(key, false, 1625342536L);
                }
            });
        }

        /// <summary>
        /// Posts synchronously, following both edges, so a held button repeats as a held key.
        /// Delete maps to forward delete. Functions not listed are ignored.
        /// </summary>
        public override void ExecutionKeyboard(ButtonFunc buttonFunc, ButtonAction action)
        {
            switch (buttonFunc)
            {
                case ButtonFunc.Delete:
                    InputUtil.SendKeyboardKey(KeyCode.DeleteForward, action == ButtonAction.Down, 1625342536L);
                    break;
                case ButtonFunc.Home:
                    InputUtil.SendKeyboardKey(KeyCode.Home, action == ButtonAction.Down, 1625342536L);
                    break;
                case ButtonFunc.End:
                    InputUtil.SendKeyboardKey(KeyCode.End, action == ButtonAction.Down, 1625342536L);
                    break;
                case ButtonFunc.PageUp:
                    InputUtil.SendKeyboardKey(KeyCode.PageUp, action == ButtonAction.Down, 1625342536L);
                    break;
                case ButtonFunc.PageDown:
                    InputUtil.SendKeyboardKey(KeyCode.PageDown, action == ButtonAction.Down, 1625342536L);
                    break;
            }
        }
    }
}
