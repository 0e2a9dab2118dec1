using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RenmeBex.Com.Lib
{
    public enum JsonIgnoreExType
    {
        None, IgnoreProfile, IgnoreUI
    }
}
