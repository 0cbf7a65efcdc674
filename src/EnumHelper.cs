using System;
using System.Reflection;

public static class EnumHelper
{
    /// <summary>
    /// The attribute of type T on the enum member; null when the member has none.
    /// </summary>
    public static T GetAttributeOfType<T>(Enum enumVal) where T : Attribute
    {
        MemberInfo[] memberInfo = enumVal.GetType().GetMember(enumVal.ToString());
        object[] attributes = memberInfo[0].GetCustomAttributes(typeof(T), false);
        return attributes.Length > 0 ? (T)attributes[0] : null;
    }
}
