/*
 * Holds all profiles of one device, keyed by profile ID in ProfileData, and tracks which profile
 * is active through CurProfileId. Reading CurProfile never returns null: when the current ID is
 * missing, the getter creates a profile, lets it fill in defaults for DeviceType, and stores it.
 * DeviceType should therefore be set before the first read.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using RenmeBex.KeyLink.Entity.Lib.Equipment;
using RenmeBex.KeyLink.Entity.Lib.System;
using RenmeBex.KeyLink.Entity.Lib.System.Enums;
namespace RenmeBex.KeyLink.Entity.Lib.Profile
{
    public class T_DeviceProfile<T> where T : T_Profile_Base, new()
    {
        [JsonIgnore]
        public T CurProfile
        {
            get
            {
                // CurProfileId must not be null, because Dictionary.TryGetValue throws on a null
                // key.
                if (!(ProfileData.TryGetValue(CurProfileId, out var profile)))
                {
                    // The new profile is always given the ID and name "Default" but is stored
                    // under CurProfileId. For example, with CurProfileId "P2" missing,
                    // ProfileData["P2"] gets a profile whose ID is "Default".
                    profile = new T
                    {
                        ID = "Default",
                        Name = "Default"
                    };
                    profile.InitDefData(DeviceType);
                    ProfileData[CurProfileId] = profile;
                }
                return profile;
            }
        }

        public Equipment.Device.Enums.EquipmentType EquipmentType { get; set; }
        public Equipment.Device.Enums.DeviceType DeviceType { get; set; }
        public string ModelName { get; set; }
        public PlatformType Platform { get; set; }
        public Dictionary<string, T> ProfileData { get; set; } = new Dictionary<string, T>();
        /// <summary>
        /// Not serialized, so after loading it falls back to "Default" until it is set again.
        /// </summary>
        [JsonIgnore]
        public string CurProfileId { get; set; } = "Default";

    }

}
