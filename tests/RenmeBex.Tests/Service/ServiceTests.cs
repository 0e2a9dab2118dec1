using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums;
using Xunit;

namespace RenmeBex.Tests.Service;

/// <summary>
/// The service's jobs through its own HTTP endpoints and hub, on one running service (RunningService).
/// </summary>
[Collection("RunningService")]
public class ServiceTests(RunningService service)
{
    private const int Mouse = RunningService.Mouse;
    private const int Layer = (int)ButtonLayer.LayerBase;

    /// <summary>
    /// Query values hold JSON and file paths, so they are escaped before being put into the URL.
    /// </summary>
    private static string Q(string value) => Uri.EscapeDataString(value);

    [Fact]
    public async Task Start_ListsStandInMouseAndKeyboard_AndKeyLinkCoreAnswers()
    {
        var start = await service.Get("RenmeBex/Start");
        Assert.True((bool)start["Tag"]);
        // the service logs to its day's file
        Assert.Contains("Start RenmeBex Serve", string.Concat(Directory.GetFiles(Path.Combine(service.DataPath, "logs"), "*.txt").Select(File.ReadAllText)));

        var list = (JArray)(await service.Get("RenmeBex/Device_GetConnectList"))["Tag"];
        // The list is sorted so the order the service reports devices in does not matter.
        Assert.Equal(["SPK6748", "SPK7858"], list.Select(x => (string)x["ModelName"]).OrderBy(x => x));
        Assert.All(list, x => Assert.Equal("vid_3151", ((string)x["MacUSBStr"])[..8]));

        // the CrossGlide calls go to KeyLinkCore, which the service started beside itself
        var self = await service.Get("RenmeBex_CrossGlide/CrossGlide_GetSelfDeviceInfo");
        Assert.True((bool)self["IsSucc"]);
        Assert.False(string.IsNullOrEmpty((string)self["Tag"]!["CrossGlideDevice"]!["ID"]));

        // with no network address here, KeyLinkCore waits for one rather than spinning
        var before = RunningService.CpuTicks(service.CoreId);
        await Task.Delay(1000);
        // CPU ticks over one idle second must stay below 30.
        Assert.True(RunningService.CpuTicks(service.CoreId) - before < 30, "KeyLinkCore busy while idle");
    }

    [Fact]
    public async Task Hub_AnswersWithBridgeReflectionErrors()
    {
        var unknown = await service.Call("NoSuchFunction");
        // An unknown function and a wrong argument type both answer with err_code 9, and only
        // err_msg tells them apart.
        Assert.Equal(9, (int)unknown["err_code"]);
        Assert.Equal("functionName: NoSuchFunction undefined", (string)unknown["err_msg"]);

        // An int is passed where Macro_Del takes a macro id string.
        var wrongType = await service.Call("Macro_Del", 5);
        Assert.Equal(9, (int)wrongType["err_code"]);
        Assert.StartsWith("params error: ", (string)wrongType["err_msg"]);

        // A float argument is refused by type, even though the speed is numeric.
        var floatArg = await service.Call("System_SetMouseMoveSpeed", 1.5);
        Assert.Equal("Unsupported parameter type: Float", (string)floatArg["err_msg"]);

        // the keyboard is no mouse: Bridge returns null
        var nullResult = await service.Call("Mouse_GetMouseParam", RunningService.Keyboard);
        Assert.False((bool)nullResult["IsSucc"]);
        // The two spaces are part of the message the hub sends.
        Assert.Equal("functionName: Mouse_GetMouseParam  return null obj", (string)nullResult["err_msg"]);

        // a real call answers with its own result and the caller's request id
        var setting = await service.Call("GetGlobalSetting");
        Assert.True((bool)setting["IsSucc"]);
        Assert.Equal("GetGlobalSetting", (string)setting["FunctionName"]);
        Assert.NotNull(setting["Tag"]!["MouseSystemSetting"]);
    }

    [Fact]
    public async Task Profile_AddedForApp_SelectedByTopApp_ResetAndRemoved()
    {
        var app = MakeApp("Writer");
        var added = await service.Get($"RenmeBex_Profile/Profile_Add?device={Mouse}&str={Q(JsonConvert.SerializeObject(new[] { app.Path }))}");
        Assert.True((bool)added["IsSucc"], (string)added["err_msg"]);
        var data = await service.Get($"RenmeBex_Button/Profile_GetDeviceData?device={Mouse}");
        // Profile_Add answers with no id, so the new profile is found by its ExePath. The
        // ProfileData keys are the profile ids.
        var id = ((JObject)data["Tag"]!["ProfileData"]).Properties().Single(x => (string)x.Value["ExePath"] == app.Path).Name;

        // in the app's profile the right button types Ctrl+C; it takes effect once the app is in front
        await service.Get($"RenmeBex_Button/Button_SetKeyboard?device={Mouse}&profileId={id}&layer={Layer}" +
                          $"&buttonId={(int)ButtonType.MouseRightClick}&keyCode=67&ctrl=true&shift=false&alt=false&win=false");
        // CheckTopApp takes a JSON string. BundleId matches the CFBundleIdentifier written by
        // MakeApp.
        await service.Call("CheckTopApp", JsonConvert.SerializeObject(new { Name = app.Name, BundleId = app.BundleId }));
        var atApp = await service.Press("button 3151:4011 right down", "button 3151:4011 right up");
        // Both presses are done before any assertion, so the foreground app is always switched
        // away from Writer even when an assertion later fails.
        await service.Call("CheckTopApp", JsonConvert.SerializeObject(new { Name = "Other", BundleId = "com.example.other" }));
        var elsewhere = await service.Press("button 3151:4011 right down", "button 3151:4011 right up");
        Assert.Contains("swallowed button 3151:4011 right down", atApp);
        Assert.Contains("key down code=8 flags=0x40000", atApp); // c with control
        Assert.DoesNotContain("swallowed", elsewhere);
        Assert.DoesNotContain("code=8", elsewhere);

        // reset gives every profile its default buttons back
        await service.Get($"RenmeBex_Button/Button_SetFunc?device={Mouse}&profileId={id}&layer={Layer}" +
                          $"&buttonId={(int)ButtonType.MouseRightClick}&newMenu={(int)ButtonMenu.Media}&newFun={(int)ButtonFunc.Media_Mute}&value=");
        Assert.Equal((int)ButtonFunc.Media_Mute, (int)Button(await service.Get($"RenmeBex_Button/Profile_GetDeviceData?device={Mouse}"), id, ButtonType.MouseRightClick)["ButtonFunc"]);
        var reset = await service.Get($"RenmeBex_Profile/Profile_Reset?device={Mouse}");
        // The reset answer carries ProfileData, so the added profile can be read from it directly.
        Assert.Equal((int)ButtonFunc.Mouse_RightClick, (int)Button(reset, id, ButtonType.MouseRightClick)["ButtonFunc"]);

        var removed = await service.Get($"RenmeBex_Profile/Profile_Remove?device={Mouse}&id={id}");
        Assert.True((bool)removed["IsSucc"]);
        data = await service.Get($"RenmeBex_Button/Profile_GetDeviceData?device={Mouse}");
        Assert.Null(data["Tag"]!["ProfileData"]![id]);
    }

    [Fact]
    public async Task Button_FunctionMenu_AndEveryKindOfAssignment()
    {
        var menu = (JObject)(await service.Get($"RenmeBex_Button/Button_GetFuncMenu?device={Mouse}"))["Tag"]!["Items"];
        Assert.Equal(["MouseLeftClick", "MouseRightClick", "MouseScrollClick"], menu.Properties().Select(x => x.Name).OrderBy(x => x));
        Assert.Contains(menu["MouseRightClick"]!, x => (int)x["Value"] == (int)ButtonMenu.Media && x["ChildList"]!.Any());

        // The doubled braces leave a literal {0} in the interpolated string, so string.Format in
        // Path can later put each endpoint name into the same device, profile, layer and button
        // query.
        var prefix = $"RenmeBex_Button/{{0}}?device={Mouse}&profileId=Default&layer={Layer}&buttonId={(int)ButtonType.MouseScrollClick}";
        // Inside this method Path means this local function, so it cannot be used for file paths
        // here.
        string Path(string name) => string.Format(prefix, name);

        var func = Button(await service.Get(Path("Button_SetFunc") + $"&newMenu={(int)ButtonMenu.Media}&newFun={(int)ButtonFunc.Media_Mute}&value="));
        Assert.Equal((int)ButtonFunc.Media_Mute, (int)func["ButtonFunc"]);

        var key = Button(await service.Get(Path("Button_SetKeyboard") + "&keyCode=67&ctrl=true&shift=false&alt=false&win=false"));
        Assert.Equal((int)ButtonFunc.Keyboard, (int)key["ButtonFunc"]);
        Assert.Equal(67, (int)key["ExtKeyInfo"]!["Code"]);
        Assert.True((bool)key["ExtKeyInfo"]!["Ctrl"]);

        var gesture = Button(await service.Get(Path("Button_SetGestureFunc") + $"&gestureMenu={(int)GestureMenuType.MediaControl}"));
        Assert.Equal((int)ButtonFunc.Gesture, (int)gesture["ButtonFunc"]);
        Assert.Equal((int)GestureMenuType.MediaControl, (int)gesture["GestureMenu"]);

        var advanced = Button(await service.Get(Path("Button_AdvancedClick") + $"&newFun={(int)ButtonFunc.Mouse_LeftClick}&ctrl=false&shift=true&alt=false&win=false"));
        Assert.Equal((int)ButtonFunc.AdvancedClick, (int)advanced["ButtonFunc"]);
        Assert.Equal((int)ButtonFunc.Mouse_LeftClick, (int)advanced["ExtAdvancedClick"]!["ButtonFunc"]);
        Assert.True((bool)advanced["ExtAdvancedClick"]!["Shift"]);

        // The macro only needs to exist to be bound; its unique name lets AddMacro find its id.
        var macroId = await AddMacro(new Macro { Name = "Bound" + Guid.NewGuid().ToString("N")[..6] });
        var macro = await service.Get(Path("Button_SetMacro") + "&macroId=" + macroId);
        Assert.True((bool)macro["IsSucc"], (string)macro["err_msg"]);
        var bound = Button(await service.Get($"RenmeBex_Button/Profile_GetDeviceData?device={Mouse}"));
        Assert.Equal(macroId, (string)bound["ExtMacroInfo"]!["MacroId"]);
        // The service is shared by every test in the collection, so what a test adds it also
        // removes.
        await service.Get("RenmeBex_Macro/Macro_Del?macroId=" + macroId);

        // the hub's reset puts the layer's buttons back
        var reset = await service.Call("Button_RestButtons", Mouse, "Default", Layer);
        Assert.True((bool)reset["IsSucc"]);
        // The reset undoes every assignment above and brings back the scroll button's own click.
        Assert.Equal((int)ButtonFunc.Mouse_ScrollClick, (int)Button(await service.Get($"RenmeBex_Button/Profile_GetDeviceData?device={Mouse}"))["ButtonFunc"]);
    }

    [Fact]
    public async Task Gesture_MenuAndCustomGestureAssignments()
    {
        var menu = (await service.Get($"RenmeBex_Button/Gesture_GetMenu?device={Mouse}&profileId=Default&layer={Layer}"))["Tag"];
        Assert.Contains(menu!["DefaultGesture"]!, x => (int)x["GestureMenu"] == (int)GestureMenuType.MouseDecelerate);
        Assert.NotNull(menu["FuncMenu"]!["MouseRightClick"]);
        // the keyboard has no gestures
        Assert.False((bool)(await service.Get($"RenmeBex_Button/Gesture_GetMenu?device={RunningService.Keyboard}&profileId=Default&layer={Layer}"))["IsSucc"]);

        var prefix = $"RenmeBex_Button/{{0}}?device={Mouse}&profileId=Default&layer={Layer}&buttonId={(int)ButtonType.MouseRightClick}";
        string Path(string name) => string.Format(prefix, name);
        // only a custom gesture button takes gesture functions
        Assert.False((bool)(await service.Get(Path("Gesture_SetFunc") + $"&gesture={(int)GestureType.Left}&newMenu={(int)ButtonMenu.Media}&newFun={(int)ButtonFunc.Media_Mute}&value="))["IsSucc"]);
        await service.Get(Path("Button_SetGestureFunc") + $"&gestureMenu={(int)GestureMenuType.Custom}");

        var func = await service.Get(Path("Gesture_SetFunc") + $"&gesture={(int)GestureType.Left}&newMenu={(int)ButtonMenu.Media}&newFun={(int)ButtonFunc.Media_Mute}&value=");
        Assert.Equal((int)ButtonFunc.Media_Mute, (int)Gesture(func, GestureType.Left)["ButtonFunc"]);

        var key = await service.Get(Path("Gesture_SetKeyboard") + $"&gesture={(int)GestureType.Right}&keyCode=86&ctrl=true&shift=false&alt=false&win=false");
        Assert.Equal((int)ButtonFunc.Keyboard, (int)Gesture(key, GestureType.Right)["ButtonFunc"]);
        Assert.Equal(86, (int)Gesture(key, GestureType.Right)["ExtKeyInfo"]!["Code"]);

        var advanced = await service.Get(Path("Gesture_AdvancedClick") + $"&gesture={(int)GestureType.Top}&newFun={(int)ButtonFunc.Mouse_RightClick}&ctrl=false&shift=false&alt=true&win=false");
        Assert.Equal((int)ButtonFunc.AdvancedClick, (int)Gesture(advanced, GestureType.Top)["ButtonFunc"]);
        Assert.True((bool)Gesture(advanced, GestureType.Top)["ExtAdvancedClick"]!["Alt"]);
        // held right button, moved up past the minimum distance: the click is posted with its modifier
        await service.Press("move 3151:4011 0 500", "button 3151:4011 right down");
        await service.Press("move 3151:4011 0 -1");
        var posted = await service.Press("move 3151:4011 0 -400", "button 3151:4011 right up");
        // The modifier's flags line must come before the posted right-button down, with any number
        // of lines between them.
        Assert.Matches("flags=0x100000.*\\n(.*\\n)*mouse right down", posted);

        // This leaves the right button on Preset for the later tests on the shared service.
        await service.Get(Path("Button_SetFunc") + $"&newMenu={(int)ButtonMenu.Media}&newFun={(int)ButtonFunc.Preset}&value=");
    }

    [Fact]
    public async Task Macro_AddCopyRenameUpdateEnableDelete_WithItsHotkey()
    {
        var name = "Sign" + Guid.NewGuid().ToString("N")[..6];
        var macro = new Macro { Name = name };
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.Text, ExtStr = "regards" });
        macro.HotKeyBind.Add(new HotKeyMacro { Code = 77, Ctrl = true, Shift = true });
        const string hotkey = "RenmeBex_Macro/GetHotKeyState?keyCode=77&ctrl=true&shift=true&alt=false&win=false";
        // The hotkey must not be held before the macro exists.
        Assert.False((bool)(await service.Get(hotkey))["Tag"]);

        var id = await AddMacro(macro);
        Assert.True((bool)(await service.Get(hotkey))["Tag"]);

        var list = (await service.Get($"RenmeBex_Macro/Macro_Copy?macroId={id}&copyName=Copy"))["Tag"]!["AllMacro"];
        // The copy keeps the original's Hash but has a new key. It is found by that Hash rather
        // than by name, since the copy is asked for with the name Copy.
        var copy = ((JObject)list).Properties().Single(x => x.Name != id && (string)x.Value["Hash"] == (string)list[id]!["Hash"]).Value;
        // A copy keeps the content but starts as a Draft with no hotkey.
        Assert.Empty(copy["HotKeyBind"]!);
        Assert.Equal((int)MacroState.Draft, (int)copy["State"]);

        var renamed = await service.Get($"RenmeBex_Macro/Macro_Rename?macroId={id}&newName={name}x&desc=mine");
        Assert.Equal(name + "x", (string)renamed["Tag"]!["AllMacro"]![id]!["Name"]);
        Assert.Equal("mine", (string)renamed["Tag"]!["AllMacro"]![id]!["Description"]);

        macro.Content[0].ExtStr = "thanks";
        macro.HotKeyBind[0].Code = 78;
        // The whole macro is sent again, so its hotkey list is replaced. Code 77 is released and
        // 78 is registered.
        var updated = await service.Get($"RenmeBex_Macro/Macro_Update?macroId={id}&macroData={Q(JsonConvert.SerializeObject(macro))}");
        Assert.Equal("thanks", (string)updated["Tag"]!["AllMacro"]![id]!["Content"]![0]!["ExtStr"]);
        Assert.False((bool)(await service.Get(hotkey))["Tag"]);
        Assert.True((bool)(await service.Get(hotkey.Replace("=77", "=78")))["Tag"]);

        var disabled = await service.Get($"RenmeBex_Macro/Macro_Enable?macroId={id}&enable=false");
        Assert.Equal((int)MacroState.NotEnable, (int)disabled["Tag"]!["AllMacro"]![id]!["State"]);
        // A disabled macro's hotkey reports as not held, and enabling the macro brings it back.
        Assert.False((bool)(await service.Get(hotkey.Replace("=77", "=78")))["Tag"]);
        await service.Get($"RenmeBex_Macro/Macro_Enable?macroId={id}&enable=true");
        Assert.True((bool)(await service.Get(hotkey.Replace("=77", "=78")))["Tag"]);

        var deleted = await service.Get($"RenmeBex_Macro/Macro_Del?macroId={id}");
        Assert.Null(deleted["Tag"]!["AllMacro"]![id]);
        Assert.False((bool)(await service.Get(hotkey.Replace("=77", "=78")))["Tag"]);
        // the macro file keeps what the list shows
        var saved = File.ReadAllText(System.IO.Path.Combine(service.DataPath, "Macro", "Macro.macro"));
        // The saved file drops the deleted macro and keeps the copy.
        Assert.DoesNotContain(id, saved);
        Assert.Contains(copy["ID"]!.ToString(), saved);
        await service.Get($"RenmeBex_Macro/Macro_Del?macroId={copy["ID"]}");
    }

    [Fact]
    public async Task Macro_ExportedFile_IsImportedAsNewMacro_AndDamagedFileRefused()
    {
        var name = "Trip" + Guid.NewGuid().ToString("N")[..6];
        var macro = new Macro { Name = name };
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.Delay, ExtDelayTime = 1 });
        var id = await AddMacro(macro);
        var file = System.IO.Path.Combine(service.Root, name + ".txt");

        var exported = await service.Get($"RenmeBex_Macro/Macro_Export?macroId={id}&exportPath={Q(file)}");
        Assert.True((bool)exported["IsSucc"], (string)exported["err_msg"]);
        // The export is asked for a .txt path, but the service writes the file under a .macro
        // extension.
        var written = System.IO.Path.ChangeExtension(file, ".macro");
        Assert.True(File.Exists(written));

        var imported = await service.Get($"RenmeBex_Macro/Macro_Import?filePath={Q(written)}");
        Assert.True((bool)imported["IsSucc"], (string)imported["err_msg"]);
        var copies = ((JObject)imported["Tag"]!["AllMacro"]).Properties().Where(x => (string)x.Value["Name"] == name).Select(x => x.Name).ToList();
        // Importing never reuses the existing macro: the imported one is a second macro with the
        // same name, and the original id remains.
        Assert.Equal(2, copies.Count);
        Assert.Contains(id, copies);

        // The exported file is changed in one value only, and the import of that file must then
        // fail.
        File.WriteAllText(written, File.ReadAllText(written).Replace("\"ExtDelayTime\":1.0", "\"ExtDelayTime\":2.0"));
        Assert.False((bool)(await service.Get($"RenmeBex_Macro/Macro_Import?filePath={Q(written)}"))["IsSucc"]);
        foreach (var each in copies) await service.Get($"RenmeBex_Macro/Macro_Del?macroId={each}");
    }

    [Fact]
    public async Task Macro_TestRun_TypesItsTextAndRunsItsSystemStep_AndMenuIsListed()
    {
        var menu = (await service.Get("RenmeBex_Macro/Macro_GetFuncMenu"))["Tag"]!["Items"];
        Assert.Contains(menu!.SelectMany(x => x["ChildList"]!), x => (int)x["Value"] == (int)ButtonFunc.Media_VolumeUp);

        var marker = "z" + Guid.NewGuid().ToString("N")[..5];
        var macro = new Macro { Name = "Run" };
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.Text, ExtStr = marker });
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.System, SystemFunc = ButtonFunc.Media_VolumeUp });
        // Only output written after this point is searched, so text left by earlier tests cannot
        // match.
        var before = Output().Length;

        var run = await service.Get($"RenmeBex_Macro/Macro_Run?macroData={Q(JsonConvert.SerializeObject(macro))}");

        Assert.True((bool)run["Tag"]!["IsSuccess"]);
        // The run answers before its posted events need to appear, so the output is polled every
        // 100 ms for up to about 5 s.
        for (var i = 0; i < 50 && !Output()[before..].Contains("special key=0 down"); i++) await Task.Delay(100);
        var posted = Output()[before..];
        Assert.Contains(marker, posted);
        Assert.Contains("special key=0 down", posted); // NX_KEYTYPE_SOUND_UP
        // a program step whose application is missing stops there with code 2
        macro.Content.Insert(0, new MacroCard
        {
            MacroCardType = MacroCardType.App,
            ExtAppInfo = new AppMacroInfo { AppPath = System.IO.Path.Combine(service.Root, "None.app"), AppName = "None" }
        });
        var missing = await service.Get($"RenmeBex_Macro/Macro_Run?macroData={Q(JsonConvert.SerializeObject(macro))}");
        Assert.False((bool)missing["Tag"]!["IsSuccess"]);
        Assert.Equal(2, (int)missing["Tag"]!["ErrorCode"]);
        // Index 0 is the inserted App step, so the run stops before the text and system steps.
        Assert.Equal(0, (int)missing["Tag"]!["Index"]);
    }

    [Fact]
    public async Task GlobalSetting_CrossGlideTogglesAndSystemMouseSettings_AreSaved()
    {
        await service.Get("RenmeBex_CrossGlide/CrossGlide_EnableCtrlLimit?isOn=true");
        await service.Call("CrossGlide_EnableCopyAndPaste", false);
        await service.Get("RenmeBex_System/System_SetMouseWheelScrollLine?bOnePage=true&speed=7");
        await service.Get("RenmeBex_System/System_SetMouseMoveSpeed?speed=12");
        var last = await service.Get("RenmeBex_System/System_SetSwapMouseButton?swap=true");
        // The answer kept in last is the one with swap on. Swap is then turned off, and
        // GetGlobalSetting must show that later value.
        await service.Get("RenmeBex_System/System_SetSwapMouseButton?swap=false");

        Assert.True((bool)last["Tag"]!["MouseSystemSetting"]!["SwapMouseButton"]);
        var setting = (await service.Get("RenmeBex_System/GetGlobalSetting"))["Tag"];
        Assert.True((bool)setting!["CrossGlideCtrlLimit"]);
        Assert.False((bool)setting["CrossCopyAndPaste"]);
        var mouse = setting["MouseSystemSetting"]!;
        Assert.True((bool)mouse["OnePage"]);
        Assert.Equal(7, (int)mouse["ScrollSpeed"]);
        Assert.Equal(12, (int)mouse["MoveSpeed"]);
        Assert.False((bool)mouse["SwapMouseButton"]);
        var file = File.ReadAllText(System.IO.Path.Combine(service.DataPath, "Config", "GlobalSetting.data"));
        // The setting is checked in its saved file as well as in the answer.
        Assert.Equal(12, (int)JObject.Parse(file)["MouseSystemSetting"]!["MoveSpeed"]);
        // the move is posted again, scaled; the original is held back
        var moved = await service.Press("move 3151:4011 25 0");
        // With move speed 12 the raw move is held back and a new one is posted.
        Assert.Contains("swallowed move 3151:4011 25 0", moved);
        Assert.Contains("mouse move", moved);

        // These calls put the toggles and speed back for the later tests.
        await service.Get("RenmeBex_CrossGlide/CrossGlide_EnableCtrlLimit?isOn=false");
        await service.Call("CrossGlide_EnableCopyAndPaste", true);
        await service.Get("RenmeBex_System/System_SetMouseMoveSpeed?speed=1");
    }

    [Fact]
    public async Task Application_AddedFromBundle_IsListedWithItsName()
    {
        var app = MakeApp("Painter");
        var added = await service.Get($"RenmeBex_System/AddApplicationInfo?path={Q(app.Path)}");
        Assert.Contains(added["Tag"]!, x => (string)x["ExePath"] == app.Path && (string)x["Name"] == app.Name);

        var list = (await service.Get("RenmeBex_System/GetApplicationInfoList"))["Tag"];
        Assert.Contains(list!, x => (string)x["ExePath"] == app.Path);
    }

    [Fact]
    public async Task Notifications_LockKeyModifierKeyMuteAndDeviceRemoved_ReachTheHubClient()
    {
        // Notifications left by earlier tests are drained, so each wait below only sees new ones.
        while (service.Notifications.TryTake(out _)) { }
        var tag = Guid.NewGuid().ToString("N")[..6];

        File.AppendAllText(service.Input, $"key 3151:4015 57 down {tag}\nkey 3151:4015 57 up {tag}\n");
        var capsLock = service.WaitNotification(x => (string)x["FunctionName"] == "KeyboardLock", TimeSpan.FromSeconds(10));
        Assert.NotNull(capsLock);
        Assert.Equal("CapsLock", (string)capsLock["Tag"]!["Data"]!["Key"]);
        // A second Caps Lock press turns the lock back off.
        File.AppendAllText(service.Input, $"key 3151:4015 57 down {tag}\nkey 3151:4015 57 up {tag}\n");
        Assert.NotNull(service.WaitNotification(x => (string)x["FunctionName"] == "KeyboardLock", TimeSpan.FromSeconds(10)));

        await service.Call("ModifierKeyListenerEnable", true);
        File.AppendAllText(service.Input, $"key 3151:4015 59 down {tag}\nkey 3151:4015 59 up {tag}\n");
        var modifier = service.WaitNotification(x => (string)x["FunctionName"] == "ModifierKeyListener", TimeSpan.FromSeconds(10));
        // The listener is switched off before the assertions, so a failed assertion cannot leave
        // it on.
        await service.Call("ModifierKeyListenerEnable", false);
        Assert.NotNull(modifier);
        Assert.Equal("LControlKey", (string)modifier["Tag"]!["Data"]!["ButtonType"]);

        File.WriteAllText(service.Audio, "1 1\n");
        var mute = service.WaitNotification(x => (string)x["FunctionName"] == "MicrophoneMute", TimeSpan.FromSeconds(10));
        // The microphone is unmuted before the assertions for the same reason.
        File.WriteAllText(service.Audio, "1 0\n");
        Assert.NotNull(mute);
        Assert.True((bool)mute["Tag"]!["Data"]);

        File.WriteAllText(service.Devices, RunningService.StandInDevices.Split('\n')[0] + "\n");
        try
        {
            var removed = service.WaitNotification(x => (string)x["FunctionName"] == "DeviceChange", TimeSpan.FromSeconds(10));
            Assert.NotNull(removed);
            Assert.False((bool)removed["Tag"]!["Data"]);
            var list = (await service.Get("RenmeBex/UsbDeviceChange"))["Tag"];
            Assert.Equal("SPK7858", (string)Assert.Single(list!)["ModelName"]);
        }
        finally
        {
            // The full device list is restored, its change notification is awaited, and the list
            // is read again so later tests see both devices.
            File.WriteAllText(service.Devices, RunningService.StandInDevices);
            Assert.NotNull(service.WaitNotification(x => (string)x["FunctionName"] == "DeviceChange", TimeSpan.FromSeconds(10)));
            await service.Get("RenmeBex/UsbDeviceChange");
        }
    }

    private async Task<string> AddMacro(Macro macro)
    {
        var added = await service.Get($"RenmeBex_Macro/Macro_Add?macroData={Q(JsonConvert.SerializeObject(macro))}");
        Assert.True((bool)added["IsSucc"], (string)added["err_msg"]);
        // The answer carries no new id, so the id is the AllMacro key whose Name matches. Single
        // throws on duplicate names, which is why every test gives its macro a Guid suffix.
        return ((JObject)added["Tag"]!["AllMacro"]).Properties().Single(x => (string)x.Value["Name"] == macro.Name).Name;
    }

    private string Output() => service.ReadOutput();

    /// <summary>A button of the base layer in the device data a setter answers with (its profile's data).</summary>
    private static JToken Button(JObject answer, string profileId = null, ButtonType type = ButtonType.MouseScrollClick)
    {
        var tag = answer["Tag"]!;
        // With no profile id, the answer's Tag is the profile itself when it has Buttons,
        // otherwise the Default entry of its ProfileData. With an id, that entry of ProfileData is
        // read.
        var profile = profileId == null ? tag["Buttons"] != null ? tag : tag["ProfileData"]!["Default"] : tag["ProfileData"]![profileId];
        // Single throws unless the base layer and the button type each appear exactly once, so a
        // duplicated layer or button fails the test.
        return profile!["Buttons"]!.Single(x => (int)x["ButtonLayer"] == Layer)["Buttons"]!.Single(x => (int)x["ButtonType"] == (int)type);
    }

    /// <summary>
    /// A gesture is read from the right button's custom gesture list, in the answer's own profile
    /// or in Default.
    /// </summary>
    private static JToken Gesture(JObject answer, GestureType gesture) =>
        Button(answer, null, ButtonType.MouseRightClick)["CustomGestureInfo"]!["List"]!.Single(x => (int)x["GestureType"] == (int)gesture);

    private (string Path, string Name, string BundleId) MakeApp(string baseName)
    {
        var name = baseName + Guid.NewGuid().ToString("N")[..6];
        var bundleId = "com.example." + name.ToLowerInvariant();
        // A minimal bundle is made, with an executable and an Info.plist giving its name,
        // identifier and executable. The service lists the app by the CFBundleName written here.
        var app = System.IO.Path.Combine(service.Root, "Applications", name + ".app");
        Directory.CreateDirectory(System.IO.Path.Combine(app, "Contents", "MacOS"));
        File.WriteAllText(System.IO.Path.Combine(app, "Contents", "MacOS", name), "#!/bin/sh\n");
        File.WriteAllText(System.IO.Path.Combine(app, "Contents", "Info.plist"),
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\">\n<dict>\n" +
            $"\t<key>CFBundleName</key>\n\t<string>{name}</string>\n" +
            $"\t<key>CFBundleIdentifier</key>\n\t<string>{bundleId}</string>\n" +
            $"\t<key>CFBundleExecutable</key>\n\t<string>{name}</string>\n" +
            "</dict>\n</plist>\n");
        return (app, name, bundleId);
    }
}
