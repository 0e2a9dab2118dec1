using Zalmenia.MacDDC.Lib;

// Usage: Zalmenia.MacDDC.Example BRIGHTNESS PNPID...
// Lists the monitors whose PNP id matches, reads each one, sets its brightness and reads it back.
if (args.Length < 2 || !ushort.TryParse(args[0], out ushort brightness))
{
    // Exit code 2 means too few arguments, or a first argument that is not an integer from 0 to
    // 65535.
    Console.Error.WriteLine("usage: Zalmenia.MacDDC.Example BRIGHTNESS PNPID...");
    return 2;
}

// Each argument after the first is a PNP id filter, and a monitor matching any one of them is
// listed.
var displays = DDCOper.ScanDisplays(args[1..]);
Console.WriteLine($"{displays.Count} monitor(s) for {string.Join(", ", args[1..])}");
foreach (var display in displays)
{
    Console.WriteLine($"{display.Name} ({display.EDID.FnPNPID}, display {display.DisplayId})");
    Console.WriteLine($"  firmware: {display.GetDisplayFWVersion()}");
    // 0x10 and 0x12 are the MCCS VCP codes for brightness and contrast.
    display.GetStandardDDC(0x10, out ushort value, out ushort max);
    Console.WriteLine($"  brightness: {value}/{max}");
    display.GetStandardDDC(0x12, out value, out max);
    Console.WriteLine($"  contrast: {value}/{max}");
    display.SetStandardDDC(0x10, brightness);
    display.GetStandardDDC(0x10, out value, out max);
    Console.WriteLine($"  brightness set to {brightness}, reads back {value}/{max}");
    // The return value is always true; Capabilities is empty when the read fails.
    display.GetCapabilities();
    Console.WriteLine($"  capabilities: {display.Capabilities}");
    Console.WriteLine($"  serial: {display.EDID.FnSerialNumber}");
}
return 0;
