using System.Runtime.InteropServices;

namespace RenmeBex.Tests;

/// <summary>
/// The process's native environment, which the stand-ins read with getenv; .NET's
/// Environment.SetEnvironmentVariable does not reach it on Linux.
/// </summary>
internal static class NativeEnv
{
    [DllImport("libc", EntryPoint = "setenv")]
    private static extern int SetEnv(string name, string value, int overwrite);

    [DllImport("libc", EntryPoint = "getenv")]
    private static extern IntPtr GetEnv(string name);

    public static void Set(string name, string value) => SetEnv(name, value, 1);

    public static string Get(string name) => Marshal.PtrToStringUTF8(GetEnv(name));
}
