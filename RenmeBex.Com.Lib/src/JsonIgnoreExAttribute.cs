/*
 * Marks a property or field with JsonIgnoreExType flags, Write by default, which
 * ConditionContractResolver checks to drop that member from serialized output.
 */
using System; 

namespace RenmeBex.Com.Lib
{
    // JsonIgnoreEx 允许标记需要忽略的属性和字段，在序列化时使用
    // 忽略时机由 JsonIgnoreExType 定义，可实现 大数据传送 或 领域数据保存 的功能
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class JsonIgnoreExAttribute : Attribute
    {
        public JsonIgnoreExType IgnoreExType { get; }

        public JsonIgnoreExAttribute(JsonIgnoreExType ignoreExType = JsonIgnoreExType.Write)
        {
            IgnoreExType = ignoreExType;
        }
    }
}
