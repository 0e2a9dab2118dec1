/*
 * MacroMgr keeps one RunMacro player per trigger source in a dictionary, keyed by device type plus
 * button, by "System_" plus the hotkey id, or by a fixed simulation key. Hotkey registration binds
 * each HotKeyMacro to ExecuteSystemMacro and stores whether the binding succeeded in IsBind. If a
 * source's player is still running when it is triggered again, it is aborted instead of restarted,
 * so one trigger both starts and stops. MacRunMacro plays a macro's cards in order: text, app
 * actions, key and mouse events, system functions and delays. It runs on a background task for
 * triggers, or inline for a simulation that reports per-step results. Once no player is running,
 * it releases all keys.
 */
namespace RenmeBex.KeyLink.Base.Lib.MacroMgr
{
    using Entity.Lib.Equipment.Device.Enums;
    using Entity.Lib.Equipment.Button;
    using Entity.Lib.Equipment.Macro;
    using Entity.Lib.Equipment.Macro.Enums;
    using HotKey;
    using Hook;
    using global::System.Threading;
    using Application;
    using Button;
    using Com.Lib;
    using Log.Lib;
    using RenmeBex.Mac.Lib;
    using RenmeBex.Mac.Lib.Input;
    using RenmeBex.Com.Lib;
    using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
    using RenmeBex.KeyLink.Entity.Lib;
    using EVT_Com = RenmeBex.KeyLink.Entity.Lib.EVT_Def.EVT_Com;

    /// <summary>
    /// GetRunMacro creates players on first use. Only the simulation entry is ever removed from the
    /// dictionary; device and hotkey players are reused.
    /// </summary>
    public class MacroMgr : Singleton<MacroMgr>
    {
        /// <summary>
        /// Guards the dictionary snapshots taken by the stop handler and by IsMacroRun.
        /// </summary>
        private readonly Lock _lockObj = new Lock();
        private const string SimulationID = "SimulationRunMacro";
        private Dictionary<string, RunMacro> _runMacroDic = new Dictionary<string, RunMacro>();

        protected override void Init()
        {
            base.Init();
            // On the StopSoftMacro event every known player is aborted. The values are copied with
            // ToList first, so the loop walks a snapshot rather than the live dictionary.
            EventSystem.Register(EVT_Com.StopSoftMacro, (_, _) =>
            {
                lock (_lockObj)
                {
                    foreach (var runMacro in _runMacroDic.Values.ToList())
                    {
                        runMacro.Abort();
                    }
                }
            });

            // Any mouse button release ends a running simulation. Returning false means the click
            // is not reported as handled.
            DeviceHook.Instance.RegMouseClickHandler((_, _, isPress) =>
            {
                if (!isPress) StopSimulationRunMacro();
                return false;
            }, 999);

            // Keyboard key releases stop a simulation in the same way.
            DeviceHook.Instance.RegKeyboardClickHandler((_, _, isPress) =>
            {
                if (!isPress) StopSimulationRunMacro();
                return false;
            }, 999);
        }

        /// <summary>
        /// Registers a single hotkey whose callback runs its macro. IsBind takes the result of
        /// RegisterHotKey directly.
        /// </summary>
        public void RegMacroHotKey(HotKeyMacro hotkey)
        {
            var res = HotKeyMgr.Instance.RegisterHotKey(hotkey.ID, hotkey.Code, hotkey.Win, hotkey.Ctrl, hotkey.Shift, hotkey.Alt,
                () =>
                {
                    ExecuteSystemMacro(hotkey);
                });
            hotkey.IsBind = res;

        }
        
        /// <summary>
        /// Batch form: builds one registration per macro, with each closure capturing its own
        /// hotkey. IsBind becomes true only for ids found in the collection RegisterHotKey returns.
        /// </summary>
        public void RegMacroHotKey(List<HotKeyMacro> hotkeyList)
        {
            List<HotKeyReg> regList = new List<HotKeyReg>();
            foreach (var hotkey in hotkeyList)
            {
                regList.Add(new HotKeyReg()
                {
                    StrId = hotkey.ID,
                    KeyValue = hotkey.Code,
                    Alt = hotkey.Alt,
                    Ctrl = hotkey.Ctrl,
                    Shift = hotkey.Shift,
                    Win = hotkey.Win,
                    Action = () =>
                    {
                        ExecuteSystemMacro(hotkey);
                    }
                });
            }

            var res = HotKeyMgr.Instance.RegisterHotKey(regList);
            hotkeyList.ForEach(x=>x.IsBind = res.Contains(x.ID));
        }

        public void RemoveMacroHotKey(HotKeyMacro hotkey)
        {
            HotKeyMgr.Instance.RemoveHotKey(hotkey.ID);
            hotkey.IsBind = false;
        }

        /// <summary>
        /// Removes all ids in one call, then clears IsBind on every entry whatever the removal
        /// reported.
        /// </summary>
        public void RemoveMacroHotKey(List<HotKeyMacro> hotkeyList)
        {
            var removeList = hotkeyList.Select(x => x.ID).ToList();
            HotKeyMgr.Instance.RemoveHotKey(removeList);
            hotkeyList.ForEach(x=>x.IsBind = false);
        }

        /// <summary>
        /// 判断有没有宏在执行中
        /// </summary>
        /// <returns></returns>
        public bool IsMacroRun()
        {
            // Takes a snapshot under the lock and returns true if any player reports InPlayMacro.
            // Players call this from their finally blocks after clearing their own flag.
            lock (_lockObj)
            {
                return _runMacroDic.Values.ToList().Any(x => x.InPlayMacro);
            }
        }

        /// <summary>
        /// Every player created by the manager is the Mac implementation.
        /// </summary>
        private RunMacro GetRunMacro()
        {
            return new MacRunMacro();
        }

        /// <summary>
        /// Runs the macro bound to a device button. Unknown macro ids are logged and disabled
        /// macros are ignored.
        /// </summary>
        public void FuncExecuteMacro(DeviceType deviceType, string macroId, ButtonInfo buttonInfo)
        {
            if (!Global.MacroData.AllMacro.TryGetValue(macroId, out var macroInfo))
            {
                ZLog.Error($"not MacroInfo: {macroId}");
                return;
            }

            if (macroInfo.State != MacroState.Enable)
            {
                return;
            }

            // One player per device type and button pair: different buttons can play at the same
            // time, but one button cannot overlap itself.
            var id = $"{deviceType}{buttonInfo.ButtonType}";

            if (_runMacroDic.TryGetValue(id, out var run))
            {
                // Triggering a button again while its macro plays stops it rather than restarting.
                // Abort is async void and returns at its first await, so the 600 ms sleep blocks
                // this caller while the play loop winds down, and nothing is started.
                if (run.InPlayMacro)
                {
                    run.Abort();
                    Thread.Sleep(600);
                    return;
                }

                // An idle player is reused; its own InPlayMacro check ignores a start that arrives
                // while it is still busy.
                run.FuncExecuteMacro(id, macroInfo);
            }
            else
            {
                run = GetRunMacro();
                _runMacroDic[id] = run;
                run.FuncExecuteMacro(id, macroInfo);
            }
        }

        /// <summary>
        /// Hotkey counterpart of FuncExecuteMacro, with the same lookup, enabled check and
        /// stop-on-repeat behaviour.
        /// </summary>
        public void ExecuteSystemMacro(HotKeyMacro hotkey)
        {
            if (!Global.MacroData.AllMacro.TryGetValue(hotkey.MacroId, out var macroInfo))
            {
                ZLog.Error($"not MacroInfo: {hotkey.MacroId}");
                return;
            }

            if (macroInfo.State != MacroState.Enable)
            {
                return;
            }

            // The System_ prefix keeps hotkey player ids apart from device button ids.
            var id = $"System_{hotkey.ID}";

            if (_runMacroDic.TryGetValue(id, out var run))
            {
                if (run.InPlayMacro)
                {
                    run.Abort();
                    Thread.Sleep(600);
                    return;
                }

                run.FuncExecuteMacro(id, macroInfo);
            }
            else
            {
                run = GetRunMacro();
                _runMacroDic[id] = run;
                run.FuncExecuteMacro(id, macroInfo);
            }
        }

        /// <summary>
        /// Plays a macro inline and returns its step result. Every simulation shares the player
        /// stored under SimulationID.
        /// </summary>
        public async Task<JsonResult> SimulationRunMacro(Macro macro)
        {
            if (macro.IsNull())
            {
                return JsonResult.Error("Macros do not exist.", JsonResult.ERROR);
            }

            if (_runMacroDic.TryGetValue(SimulationID, out var run))
            {
                if (run.InPlayMacro)
                {
                    // Abort sets the stop flag and cancels the token. It does not wait here before
                    // the same player is asked to play again.
                    run.Abort();
                }

                return await run.SimulationRunMacro(macro);
            }
            else
            {
                run = GetRunMacro();
                _runMacroDic[SimulationID] = run;
                return await run.SimulationRunMacro(macro);
            }
        }

        /// <summary>
        /// Aborts a playing simulation and drops its player, so the next simulation gets a fresh
        /// one.
        /// </summary>
        private void StopSimulationRunMacro()
        {
            if (_runMacroDic.TryGetValue(SimulationID, out var run))
            {
                if (run.InPlayMacro)
                {
                    run.Abort();
                }

                _runMacroDic.Remove(SimulationID);
            }
        }
    }

    /// <summary>
    /// Contract for a macro player: implementations set ID and InPlayMacro, and Abort must end a
    /// play in progress.
    /// </summary>
    public abstract class RunMacro
    {
        public string ID { get; protected set; }
        public bool InPlayMacro { get; protected set; }
        public abstract void Abort();
        public abstract void FuncExecuteMacro(string id, Macro macroInfo);
        public abstract Task<JsonResult> SimulationRunMacro(Macro macroInfo);

    }

    /// <summary>
    /// Mac player. The abort flag and token source are reset on each start, so one player can be
    /// reused for many runs.
    /// </summary>
    public class MacRunMacro : RunMacro
    {
        private bool _abort = false;
        private CancellationTokenSource? _cts;

        /// <summary>
        /// Sets the flag the play loop checks between steps and cancels any pending delay. It then
        /// polls every 10 ms until the loop clears InPlayMacro.
        /// </summary>
        public override async void Abort()
        {
            ZLog.Debug(
                $"id = {Environment.CurrentManagedThreadId} ================ Aboart {ID}");
            _abort = true;
            _cts?.Cancel();
            while (InPlayMacro)
            {
                await Task.Delay(10);
            }

            ZLog.Debug(
                $"id = {Environment.CurrentManagedThreadId} ================ Aboart end {ID}");
        }

        /// <summary>
        /// Starts a background play and returns at once. A call made while already playing is
        /// ignored.
        /// </summary>
        public override void FuncExecuteMacro(string id, Macro macroInfo)
        {
            if(InPlayMacro) return;
            InputUtil.ClearModifiersFlags();
            ID = id;
            // The state is set before Task.Run, so InPlayMacro is already true when this method
            // returns and a second trigger sees it.
            InPlayMacro = true;
            _abort = false;
            ZLog.Debug($"FuncExecuteMacro {id} 触发");
            _cts = new CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    if (_abort)
                    {
                        return;
                    }

                    var itemCount = macroInfo.Content.Count;
                    // The abort flag is checked before each card. A card already running finishes
                    // unless it is waiting on a cancelled delay.
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (_abort)
                        {
                            break;
                        }

                        var info = macroInfo.Content[i];
                        switch (info.MacroCardType)
                        {
                            case MacroCardType.Text:
                                ButtonFuncOper.Instance.Execution(ButtonFunc.Text, info.ExtStr);
                                try
                                {
                                    // Text cards wait ExtDelayTime × 100 ms, so 0.5 waits 50 ms. A
                                    // cancelled delay throws, the exception is swallowed, and the
                                    // loop stops at the next abort check.
                                    await Task.Delay((int)(info.ExtDelayTime * 100f), _cts.Token);
                                }
                                catch (Exception e)
                                {
                                }

                                break;
                            case MacroCardType.App:
                                ExecuteAppFunc(info.ExtAppInfo);
                                break;
                            case MacroCardType.Key:
                                // The key step's result is ignored here; only the simulation path
                                // checks it.
                                await ExecuteKeyFunc(info.ExtKey, _cts);
                                break;
                            case MacroCardType.System:
                                ButtonFuncOper.Instance.Execution(info.SystemFunc, info.ExtStr);
                                break;
                            case MacroCardType.Delay:
                                try
                                {
                                    // Delay cards scale by 1000, so 1.5 becomes 1500 ms.
                                    await Task.Delay((int)(info.ExtDelayTime * 1000f), _cts.Token);
                                }
                                catch (Exception e)
                                {
                                }

                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    ZLog.Error(e);
                }
                finally
                {
                    // The flag is cleared before calling IsMacroRun so this player does not count
                    // itself. When no player is still running, CheckEnd releases held keys.
                    InPlayMacro = false;
                    if (!Singleton<MacroMgr>.Instance.IsMacroRun())
                    {
                        // 输入可能已经丢失
                        CheckEnd(macroInfo);
                    }
                }
            });
        }

        /// <summary>
        /// Same card order as FuncExecuteMacro, but app, key and file steps are checked first. A
        /// failure returns IsSuccess false with the step Index and an ErrorCode: 2 when an app path
        /// is missing, otherwise 1.
        /// </summary>
        public override async Task<JsonResult> SimulationRunMacro(Macro macroInfo)
        {
            if (InPlayMacro)
            {
                return JsonResult.Error("It's already playing!", JsonResult.ERROR);
            }

            ID = "Simulation-Macro";
            InPlayMacro = true;
            _abort = false;
            ZLog.Debug($"FuncExecuteMacro {ID} 触发");
            _cts = new CancellationTokenSource();

            try
            {
                if (_abort)
                {
                    return JsonResult.Error("Macro interrupted!", JsonResult.ERROR);
                }

                var itemCount = macroInfo.Content.Count;
                for (int i = 0; i < itemCount; i++)
                {
                    if (_abort)
                    {
                        break;
                    }

                    var info = macroInfo.Content[i];
                    switch (info.MacroCardType)
                    {
                        case MacroCardType.Text:
                            ButtonFuncOper.Instance.Execution(ButtonFunc.Text, info.ExtStr);
                            try
                            {
                                await Task.Delay((int)(info.ExtDelayTime * 100f), _cts.Token);
                            }
                            catch (Exception e)
                            {
                            }

                            break;
                        case MacroCardType.App:
                            // App paths are tested as directories, so a path that exists only as a
                            // file fails with code 2.
                            if (!Directory.Exists(info.ExtAppInfo.AppPath))
                            {
                                return JsonResult.Succ(new
                                {
                                    IsSuccess = false,
                                    Index = i,
                                    ErrorCode = 2,
                                    Msg = "No application was found！"
                                });
                            }

                            if (!ExecuteAppFunc(info.ExtAppInfo))
                            {
                                return JsonResult.Succ(new
                                {
                                    IsSuccess = false,
                                    Index = i,
                                    ErrorCode = 1,
                                    Msg = "It has stopped at this step！"
                                });
                            }

                            break;
                        case MacroCardType.Key:
                            // ExecuteKeyFunc returns false only for a null or empty key list.
                            if (!await ExecuteKeyFunc(info.ExtKey, _cts))
                            {
                                return JsonResult.Succ(new
                                {
                                    IsSuccess = false,
                                    Index = i,
                                    ErrorCode = 1,
                                    Msg = "It has stopped at this step！"
                                });
                            }

                            break;
                        case MacroCardType.System:
                            // OpenFile needs an existing file, while OpenApp and OpenFolder need
                            // an existing directory; other system functions run without a check.
                            if (info.SystemFunc == ButtonFunc.OpenFile && !File.Exists(info.ExtStr))
                            {
                                return JsonResult.Succ(new
                                {
                                    IsSuccess = false,
                                    Index = i,
                                    ErrorCode = 1,
                                    Msg = "It has stopped at this step！"
                                });
                            }

                            if (info.SystemFunc == ButtonFunc.OpenApp && !Directory.Exists(info.ExtStr))
                            {
                                return JsonResult.Succ(new
                                {
                                    IsSuccess = false,
                                    Index = i,
                                    ErrorCode = 2,
                                    Msg = "No application was found！"
                                });
                            }

                            if (info.SystemFunc == ButtonFunc.OpenFolder && !Directory.Exists(info.ExtStr))
                            {
                                return JsonResult.Succ(new
                                {
                                    IsSuccess = false,
                                    Index = i,
                                    ErrorCode = 1,
                                    Msg = "It has stopped at this step！"
                                });
                            }

                            ButtonFuncOper.Instance.Execution(info.SystemFunc, info.ExtStr);
                            break;
                        case MacroCardType.Delay:
                            try
                            {
                                await Task.Delay((int)(info.ExtDelayTime * 1000f), _cts.Token);
                            }
                            catch (Exception e)
                            {
                            }

                            break;
                    }
                }
            }
            catch (Exception e)
            {
                ZLog.Error(e);
            }
            finally
            {
                // The finally block also runs on the early failure returns, so keys are released
                // however play ends.
                InPlayMacro = false;
                if (!Singleton<MacroMgr>.Instance.IsMacroRun())
                {
                    // 输入可能已经丢失
                    CheckEnd(macroInfo);
                }
            }

            // Reached after the last card, after an abort, or after an exception was logged.
            return JsonResult.Succ(new
            {
                IsSuccess = true,
            });
        }


        /// <summary>
        /// Releases every held key and clears modifier flags; the macro argument is not read.
        /// </summary>
        private void CheckEnd(Macro macroInfo)
        {
          
            ZLog.Debug("macro execution end! check key!");
            InputUtil.ReleaseAllKeys();
            InputUtil.ClearModifiersFlags();
        }

        /// <summary>
        /// 执行程序
        /// </summary>
        /// <param name="appMacroInfo"></param>
        private bool ExecuteAppFunc(AppMacroInfo appMacroInfo)
        {
            if (appMacroInfo.IsNull())
            {
                return false;
            }

            if (!ApplicationMgr.Instance.IsApp(appMacroInfo.AppPath))
            {
                return false;
            }

            switch (appMacroInfo.AppOperation)
            {
                case AppOperationType.Open:
                    var process = new global::System.Diagnostics.Process();
                    // Launches the macOS open command, passing the path as a single argument
                    // through ArgumentList.
                    global::System.Diagnostics.ProcessStartInfo startInfo = new global::System.Diagnostics.ProcessStartInfo("open");
                    startInfo.UseShellExecute = false;
                    startInfo.ArgumentList.Add(appMacroInfo.AppPath);
                    process.StartInfo = startInfo;
                    process.Start();
                    break;
                case AppOperationType.Close:
                    // The remaining operations look up the bundle id from the path and act on that
                    // app.
                    SystemUtil.QuitAppByBundleId(SystemUtil.GetBundleId(appMacroInfo.AppPath));
                    break;
                case AppOperationType.Minimization:
                    SystemUtil.MinimizeAppWindow(SystemUtil.GetBundleId(appMacroInfo.AppPath));
                    break;
                case AppOperationType.Maximization:
                    SystemUtil.MaximizeAppWindow(SystemUtil.GetBundleId(appMacroInfo.AppPath));
                    break;
                case AppOperationType.TopPosition:
                    SystemUtil.ActivateByBundleId(SystemUtil.GetBundleId(appMacroInfo.AppPath));
                    break;
                    
            }


            return true;
        }

        /// <summary>
        /// Sends one mouse press or release for the given button value; values with no case send
        /// nothing. Every synthesized event carries the same extraInfo value.
        /// </summary>
        private void ExecuteMouseKeyFunc(int value, MacroAction action)
        {
            int extraInfo = 0x60E0C248;


            switch (value)
            {
                case (int)MacInputApi.CGMouseButton.kCGMouseButtonLeft:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.kCGMouseButtonLeft,
                        action == MacroAction.Down,extraInfo: extraInfo);
                    break;
                case (int)MacInputApi.CGMouseButton.kCGMouseButtonRight:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.kCGMouseButtonCenter,
                        action == MacroAction.Down,extraInfo: extraInfo);
                    break;
                case (int)MacInputApi.CGMouseButton.kCGMouseButtonCenter:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.kCGMouseButtonRight,
                        action == MacroAction.Down,extraInfo:extraInfo);
                    break;
                case (int)MacInputApi.CGMouseButton.kCGMouseButtonLeft1:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.kCGMouseButtonLeft1,
                        action == MacroAction.Down,extraInfo: extraInfo);
                    break;
                    
                case (int)MacInputApi.CGMouseButton.kCGMouseButtonRight1:
                    InputUtil.SendMouseKey(MacInputApi.CGMouseButton.kCGMouseButtonRight1,
                        action == MacroAction.Down,extraInfo:extraInfo);
                    break;
                
            }
        }

        /// <summary>
        /// Plays the key groups in order. Each non-empty group first waits its Delay in seconds,
        /// with a floor of 10 ms (0 gives 10 ms, 0.25 gives 250 ms), then sends all its events
        /// without pause.
        /// </summary>
        private async Task<bool> ExecuteKeyFunc(ExtMacroKey macroKey, CancellationTokenSource cts)
        {
            if (macroKey.IsNull())
            {
                return false;
            }

            // Returns false for a null key or an empty list. Groups with no content are skipped
            // without waiting.
            if (macroKey.KeyList.Count < 1)
            {
                return false;
            }

            foreach (var keyDetailData in macroKey.KeyList)
            {
                if (keyDetailData.Content.Count >= 1)
                {
                    var delay = Math.Max((int)(keyDetailData.Delay * 1000), 10);
                    try
                    {
                        await Task.Delay(delay, cts.Token);
                    }
                    catch (Exception e)
                    {
                    }

                    // Checked after the wait, so an abort during the delay stops before this
                    // group's events go out; the method still returns true.
                    if (_abort)
                    {
                        break;
                    }

                    
                    foreach (var keyDetailInfo in keyDetailData.Content)
                    {
                        if (keyDetailInfo.IsKeyboard)
                        {
                            int extraInfo = 0x60E0C248;

                            // Key codes are converted before sending. Down presses the key, and
                            // any other action releases it.
                            InputUtil.SendKeyboardKey(KeyCodeConvert.Convert(keyDetailInfo.Key), keyDetailInfo.MacroAction == MacroAction.Down, extraInfo);
                        }
                        else
                        {
                            ExecuteMouseKeyFunc(keyDetailInfo.Key, keyDetailInfo.MacroAction);
                        }
                    }
                }
            }

            return true;
        }
    }
}
