using System;
using System.IO;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.KeyLink.Entity.Lib.Define;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;
using Xunit;

namespace RenmeBex.Tests.KeyLinkBase;

/// <summary>
/// GlobalOper keeps the global setting and the macro file under WorkspacePath.ROOT_DATA_PATH; each test
/// points that root at its own temp folder. Tests that change the root share this collection.
/// </summary>
[Collection("WorkspacePath")]
public class GlobalOperTests : IDisposable
{
    private readonly string _oldRoot = WorkspacePath.ROOT_DATA_PATH;
    private readonly string _root = Path.Combine(Path.GetTempPath(), "rbx-globaloper-" + Guid.NewGuid().ToString("N"));

    public GlobalOperTests()
    {
        WorkspacePath.ROOT_DATA_PATH = _root;
    }

    public void Dispose()
    {
        WorkspacePath.ROOT_DATA_PATH = _oldRoot;
        if (Directory.Exists(_root)) Directory.Delete(_root, true);
    }

    [Fact]
    public void GlobalSetting_FirstLoadWritesDefaults_SavedValuesComeBackOnReload()
    {
        Global.GlobalSetting = null;
        GlobalOper.LoadGlobalSetting();

        // No file yet: the defaults are seeded from the system settings and written at once.
        Assert.True(File.Exists(WorkspacePath.GlobalSettingPath));
        Assert.Equal(10, Global.GlobalSetting.MouseSystemSetting.ScrollSpeed);
        Assert.True(Global.GlobalSetting.CrossCopyAndPaste);

        Global.GlobalSetting.MouseSystemSetting.ScrollSpeed = 33;
        Global.GlobalSetting.MouseSystemSetting.SwapMouseButton = true;
        Global.GlobalSetting.CrossCopyAndPaste = false;
        GlobalOper.SaveGlobalSetting();

        Global.GlobalSetting = null;
        GlobalOper.LoadGlobalSetting();

        // A stored file keeps its values instead of taking the system ones again.
        Assert.Equal(33, Global.GlobalSetting.MouseSystemSetting.ScrollSpeed);
        Assert.True(Global.GlobalSetting.MouseSystemSetting.SwapMouseButton);
        Assert.False(Global.GlobalSetting.CrossCopyAndPaste);
        Assert.Equal(20, Global.GlobalSetting.MouseSystemSetting.MaxMoveSpeed);
    }

    [Fact]
    public void Macro_FirstLoadWritesEmptyFile_SavedMacroComesBackOnReload()
    {
        Global.MacroData = null;
        GlobalOper.LoadMacro();

        Assert.True(File.Exists(WorkspacePath.MacroFilePath));
        Assert.Empty(Global.MacroData.AllMacro);

        var macro = new Macro { ID = "m1", Name = "Hello", State = MacroState.Enable };
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.Text, ExtStr = "hello world" });
        Global.MacroData.AllMacro[macro.ID] = macro;
        GlobalOper.SaveMacro();

        Global.MacroData = null;
        GlobalOper.LoadMacro();

        var loaded = Assert.Single(Global.MacroData.AllMacro).Value;
        Assert.Equal("Hello", loaded.Name);
        Assert.Equal(MacroState.Enable, loaded.State);
        var card = Assert.Single(loaded.Content);
        Assert.Equal(MacroCardType.Text, card.MacroCardType);
        Assert.Equal("hello world", card.ExtStr);
    }
}
