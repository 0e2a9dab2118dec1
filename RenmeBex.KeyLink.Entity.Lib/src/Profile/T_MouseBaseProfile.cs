/*
 * A mouse profile with the same shape as the keyboard profile: base fields plus per-layer button
 * bindings, with Buttons null until assigned.
 */
using Newtonsoft.Json;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.System.Enums;
namespace RenmeBex.KeyLink.Entity.Lib.Profile
{
    public class T_MouseBaseProfile : T_Profile_Base
    {
        public LayerButtons[] Buttons { get; set; }
    }
}
