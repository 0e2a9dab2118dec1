/*
 * Pairs a DeviceType with an untyped payload; a receiver has to know the payload's real type
 * before it can cast Data.
 */
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Notification
{
    public class NotificationDataBase
    {
        public DeviceType DeviceType { get; set; }

        public object Data { get; set; }
    }
}
