using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RenmeBex.Log.Lib;

namespace RenmeBex.KeyLink.Base.Lib.Tools;

/// <summary>
/// 麦克风静音监听
/// Watches the mute state of the default input device through CoreAudio and passes each change
/// (true = muted) to the registered notices.
/// </summary>
public class MuteWatcher
{
    private const string CoreAudioPath = "/System/Library/Frameworks/CoreAudio.framework/CoreAudio";

    /// <summary>
    /// The CoreAudio system object. It is asked which device is the default input.
    /// </summary>
    private const uint kAudioObjectSystemObject = 1;
    /// <summary>
    /// Each selector and scope is a four-character code packed into a uint, high byte first.
    /// </summary>
    private const uint kAudioHardwarePropertyDefaultInputDevice = 0x64496E20; // 'dIn '
    private const uint kAudioObjectPropertyScopeGlobal = 0x676C6F62;          // 'glob'
    private const uint kAudioDevicePropertyScopeInput = 0x696E7074;           // 'inpt'
    private const uint kAudioDevicePropertyMute = 0x6D757465;                 // 'mute'
    private const uint kAudioObjectPropertyElementMain = 0;

    /// <summary>
    /// Sequential layout and this field order must match the native struct of three 32-bit values,
    /// because it is passed by ref.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct AudioObjectPropertyAddress
    {
        public uint mSelector;
        public uint mScope;
        public uint mElement;
    }

    /// <summary>
    /// Cdecl matches the native listener signature. The int returned is an OSStatus, and
    /// OnMuteChanged always returns 0.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int AudioObjectPropertyListenerProc(uint inObjectID, uint inNumberAddresses, IntPtr inAddresses, IntPtr inClientData);

    [DllImport(CoreAudioPath)]
    private static extern int AudioObjectGetPropertyData(uint inObjectID, ref AudioObjectPropertyAddress inAddress, uint inQualifierDataSize, IntPtr inQualifierData, ref uint ioDataSize, out uint outData);

    [DllImport(CoreAudioPath)]
    private static extern int AudioObjectAddPropertyListener(uint inObjectID, ref AudioObjectPropertyAddress inAddress, AudioObjectPropertyListenerProc inListener, IntPtr inClientData);

    private static MuteWatcher instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static MuteWatcher Instance => instance ??= new MuteWatcher();

    private readonly List<Action<bool>> _notices = [];

    /// <summary>
    /// Kept referenced while registered, so the thunk CoreAudio calls is not collected.
    /// </summary>
    private AudioObjectPropertyListenerProc _listener;

    private uint _deviceId;

    /// <summary>
    /// 开始监听默认输入设备的静音状态
    /// </summary>
    public void Init()
    {
        var address = new AudioObjectPropertyAddress
        {
            mSelector = kAudioHardwarePropertyDefaultInputDevice,
            mScope = kAudioObjectPropertyScopeGlobal,
            mElement = kAudioObjectPropertyElementMain,
        };
        // This is an in/out size: it tells CoreAudio the output holds one uint.
        uint size = sizeof(uint);
        var status = AudioObjectGetPropertyData(kAudioObjectSystemObject, ref address, 0, IntPtr.Zero, ref size, out _deviceId);
        // A zero device id counts as no device even when the call succeeds. No listener is then
        // added, and notices never fire.
        if (status != 0 || _deviceId == 0)
        {
            ZLog.Warn($"MuteWatcher: no default input device ({status})");
            return;
        }

        var mute = MuteAddress();
        _listener = OnMuteChanged;
        // Only the device found here is watched. Changing the default input later does not move
        // the listener.
        status = AudioObjectAddPropertyListener(_deviceId, ref mute, _listener, IntPtr.Zero);
        if (status != 0)
        {
            ZLog.Warn($"MuteWatcher: listener not added ({status})");
        }
    }

    /// <summary>
    /// 注册静音状态变化通知
    /// </summary>
    public void RegNotice(Action<bool> action)
    {
        // Duplicates are not checked, so an action added twice is called twice per change.
        _notices.Add(action);
    }

    private int OnMuteChanged(uint inObjectID, uint inNumberAddresses, IntPtr inAddresses, IntPtr inClientData)
    {
        var address = MuteAddress();
        uint size = sizeof(uint);
        // The mute state is read again instead of being taken from inAddresses. If that read
        // fails, the change is dropped and no notice runs.
        if (AudioObjectGetPropertyData(inObjectID, ref address, 0, IntPtr.Zero, ref size, out var muted) != 0)
        {
            return 0;
        }

        // Notices run inside the CoreAudio callback, not on the thread that called Init.
        foreach (var notice in _notices)
        {
            // Any nonzero value counts as muted.
            notice?.Invoke(muted != 0);
        }
        return 0;
    }

    private static AudioObjectPropertyAddress MuteAddress() => new()
    {
        mSelector = kAudioDevicePropertyMute,
        mScope = kAudioDevicePropertyScopeInput,
        mElement = kAudioObjectPropertyElementMain,
    };
}
