/*
 * Global event identifiers and the callback signature that receives them.
 */
namespace RenmeBex.Com.Lib
{
    public enum Event_Global
    {
        OTA_MonitorFW_StateChange = 0,
    };

    public delegate void OnEventFunc(int nEvent, object param);
}
