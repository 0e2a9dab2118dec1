using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RenmeBex.Com.Lib
{
    /// <summary>
    /// A property is left out when its attribute holds every flag of the mode it is written with.
    /// </summary>
    [Flags]
    public enum JsonIgnoreExType
    {
        None = 0, IgnoreProfile = 1, IgnoreUI = 2,
        /// <summary>the mode files are saved with</summary>
        Default = 4,
        /// <summary>marks what is left out of saved files</summary>
        Write = Default,
        Export = 8,
        IgnoreTaskGetKeys = 16,
    }
}
