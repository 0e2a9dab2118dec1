/*
 * Json.NET contract resolver that filters each type's serializable properties by a
 * JsonIgnoreExType chosen at construction; the JsonSerialize overload that takes an ignoreExType
 * builds one per call and passes it in its serializer settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenmeBex.Com.Lib
{ 
    public class ConditionContractResolver : DefaultContractResolver
    {
        private JsonIgnoreExType ignoreExType;

        public ConditionContractResolver(JsonIgnoreExType ignoreExType)
        {
            this.ignoreExType = ignoreExType;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var allProperties = base.CreateProperties(type, memberSerialization);
            if (ignoreExType == JsonIgnoreExType.None || allProperties == null)
                return allProperties;
            // A property is dropped only when one of its JsonIgnoreExAttribute flags contains
            // ignoreExType (HasFlag); properties without the attribute, or with no attribute
            // provider, pass through unchanged.
            return allProperties
                .Where(property => property?.AttributeProvider
                                            ?.GetAttributes(false)
                                            .OfType<JsonIgnoreExAttribute>()
                                            .All(attr => !attr.IgnoreExType.HasFlag(ignoreExType))
                                             ?? true) // 强制类型的属性必须定义特性，没有特性的话，加上默认值处理
                .ToList();
        }
    }

}
