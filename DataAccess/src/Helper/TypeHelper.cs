/*
 * Reflection helpers that read the mapping attributes and property values of data objects, and
 * convert loosely typed values when assigning them to properties.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;


namespace DataAccess
{
  public static class TypeHelper
  {
    /// <summary>
    /// The lambda body must be a MemberExpression, and its member name is returned: x =&gt; x.Id
    /// gives "Id". A body wrapped in a conversion throws InvalidCastException.
    /// </summary>
    public static string GetDataField<T, TProperty>(this Expression<Func<T, TProperty>> inItem)
    {
      var memberExpression = (MemberExpression)inItem.Body;
      var member = memberExpression.Member;
      return member.Name;
    }

    public static DataClass GetDataClass(this DataObject inData)
    {
      var tmpArray = inData.GetType().GetCustomAttributes(typeof(DataClass), true);
      if (tmpArray.Length > 0)
        return tmpArray[0] as DataClass;
      return null;
    }
    
    public static DataField GetDataField(this PropertyInfo inInfo)
    {
      return (DataField)inInfo.GetCustomAttribute(typeof(DataField));
    }

    public static object GetValue(this DataObject inData, PropertyInfo inProperty)
    {
      return inProperty.GetValue(inData, null);
    }

    /// <summary>
    /// Unlike GetDataClass, this throws IndexOutOfRangeException when the type has no DataClass
    /// attribute, including inherited ones.
    /// </summary>
    public static string TableName(this Type inType)
    {
      return (inType.GetCustomAttributes(typeof(DataClass), true)[0] as DataClass).Name;
    }

    /// <summary>
    /// An unknown property name is ignored. Int and int? values are parsed from ToString, so "42"
    /// becomes 42, and null stays null. Guids and enums are parsed from their text, where an enum
    /// accepts a name or a numeric string. A null value for a Guid makes Guid.Parse throw. Other
    /// types are assigned unchanged.
    /// </summary>
    public static void SetValue(this DataObject inData, string inPropertyName, object inValue)
    {
      PropertyInfo tmpPinfo = inData.GetType().GetProperty(inPropertyName);
      if (tmpPinfo == null)
        return;
      object tmpValue = inValue;
      if(tmpPinfo.PropertyType == typeof(int) || tmpPinfo.PropertyType == typeof(int?))
      {
        tmpValue = inValue == null ? null : (object)int.Parse(inValue.ToString());
      }
      else if (tmpPinfo.PropertyType == typeof(Guid))
      {
        tmpValue = Guid.Parse(inValue?.ToString());
      }
      else if (tmpPinfo.PropertyType.BaseType == typeof(System.Enum))
      {
        tmpValue = Enum.Parse(tmpPinfo.PropertyType, inValue?.ToString());
      }
      tmpPinfo.SetValue(inData, tmpValue, null);
    }
  }
}
