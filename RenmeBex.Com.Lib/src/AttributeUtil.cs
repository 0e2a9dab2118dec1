/*
 * Looks up one custom attribute of the requested type on a field, a type, a property or an enum
 * value, and returns null when the target is null or does not carry that attribute. Every overload
 * passes false for inherit, so an attribute declared only on a base member is not found. The enum
 * overload finds the value's backing static field by name and then does the same lookup as the
 * field overload.
 */
using System;
using System.Linq;
using System.Reflection;


namespace RenmeBex.Com.Lib
{
    /// <summary>
    /// 标签获取帮助类
    /// </summary>
    public static class AttributeUtil
    {
        /// <summary>
        /// [通过反射] 获取字段的指定的标签值
        /// </summary>
        /// <typeparam name="T">指定特性</typeparam>
        /// <param name="field">字段</param>
        /// <returns>获取指定标签的值</returns>
        public static T GetAttribute<T>(FieldInfo field) where T : Attribute
        {
            if (null == field)
                return null;

            // When the attribute allows several instances, FirstOrDefault takes the first one
            // returned. The cast cannot fail because GetCustomAttributes already filtered the
            // results by typeof(T).
            var obj = field.GetCustomAttributes(typeof(T), false).FirstOrDefault();
            if (obj == null)
                return null;
            else
                return (T)obj;
        }

        /// <summary>
        /// 获取类的指定的标签值
        /// </summary>
        /// <typeparam name="T">指定标签名</typeparam>
        /// <param name="type">类型</param>
        /// <returns>返回指定的标签 </returns>
        public static T GetAttribute<T>(Type type) where T : Attribute
        {
            if (type == null)
                return null;

            // Unlike the other overloads, Attribute.GetCustomAttribute throws
            // AmbiguousMatchException when more than one T is applied to the type.
            var attr = Attribute.GetCustomAttribute(type, typeof(T), false);
            if (attr == null)
                return null;
            else
                return (T)attr;
        }

        /// <summary>
        /// [通过反射] 获取属性的指定的标签值
        /// </summary>
        /// <typeparam name="T">指定标签名</typeparam>
        /// <param name="property">属性</param>
        /// <returns>返回指定的标签 </returns>
        public static T GetAttribute<T>(PropertyInfo property) where T : Attribute
        {
            if (null == property) return null;
            var obj = property.GetCustomAttributes(typeof(T), false).FirstOrDefault();
            if (obj == null)
                return null;
            else
                return (T)obj;
        }

        /// <summary>
        /// [通过反射] 获取枚举注释里的标签
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="e">枚举对象</param>
        /// <returns>返回指定标签值</returns>
        public static T GetAttribute<T>(Enum e) where T : Attribute
        {
            if (e == null) return null;

            // e.ToString() yields a member name only for a single defined value. An undefined
            // number or a comma-joined flags combination names no field, so GetField returns null
            // and the method returns null.
            FieldInfo field = e.GetType().GetField(e.ToString());

            if (null == field) return null;

            var obj = field.GetCustomAttributes(typeof(T), false).FirstOrDefault();
            if (obj == null)
                return null;
            else
                return (T)obj;
        }
    }
}
