/*
 * Maps USB vendor and product IDs to hub types and brands, and looks up component settings in JSON
 * embedded in the assembly. ReadComponentsConfig must succeed first; until then
 * GetComponentsDeviceConfig returns Unknown with an empty config.
 */
using Zalmenia.MacOTA.Lib.Model;

namespace Zalmenia.MacOTA.Lib.Helper;

public static class OTAHelper
{
    #region ComponentConfig
    private static JsonComponentData? jsonDatas;

    /// <summary>
    /// A missing resource leaves stream null, which makes the StreamReader constructor throw. That
    /// error, like any JSON error, is only logged, and jsonDatas keeps its old value.
    /// </summary>
    public static void ReadComponentsConfig()
    {
        try
        {
            using Stream? stream = typeof(OTAHelper).Assembly.GetManifestResourceStream("Zalmenia.MacOTA.Lib.ComponentConfig.json");
            using StreamReader reader = new StreamReader(stream!);
            string json = reader.ReadToEnd();
            Logger.Debug(json);
            jsonDatas = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonComponentData>(json);
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
        }
    }
    #endregion

    #region USB Hub

    public static Constant.HubType GetHubTypeByVID(ushort vid)
    {
        if (vid == 0x2109)
        {
            return Constant.HubType.VIA;
        }
        if (vid == 0x0BDA)
        {
            return Constant.HubType.RTK;
        }
        if (vid == 0x05E3)
        {
            return Constant.HubType.Genesys;
        }
        return Constant.HubType.Unknown;
    }

    /// <summary>
    /// The ranges are half-open, so 0x10FF maps to the first type, while 0x1000 and 0x1100 to
    /// 0x110F give Unknown.
    /// </summary>
    public static Constant.HubType GetHubTypeByPID(ushort pid)
    {
        if (pid >= 0x1001 && pid < 0x1100)
        {
            return Constant.HubType.VIA;
        }
        else if (pid >= 0x1110 && pid < 0x1200)
        {
            return Constant.HubType.RTK;
        }
        else if (pid >= 0x1200 && pid < 0x1300)
        {
            return Constant.HubType.Genesys;
        }

        return Constant.HubType.Unknown;
    }

    #endregion

    #region Monitor
    public static Constant.Brand GetBrandByVID(ushort vid)
    {
        if (vid == 0x552)
        {
            return Constant.Brand.PHILIPS;
        }
        else if(vid == 0x5F6)
        {
            return Constant.Brand.AOC;
        }
        return Constant.Brand.Unknown;
    }

    #endregion

    /// <summary>
    /// The lookup returns the first category that matches.
    /// </summary>
    public static (Constant.DeviceType, JsonComponentConfig) GetComponentsDeviceConfig(ushort vid, ushort pid, string monitorBrand)
    {
        if(jsonDatas != null)
        {
            return jsonDatas.GetJsonComponentData(vid, pid, monitorBrand);
        }
        else
        {
            return (Constant.DeviceType.Unknown, new JsonComponentConfig());
        }
    }
}
