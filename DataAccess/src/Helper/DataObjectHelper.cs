/*
 * Reflection helpers for any object. They create an instance through its parameterless
 * constructor, and get, set or inspect a public property by name.
 */
using System;

namespace DataAccess.Helper
{
  public static class DataObjectHelper
  {
    public static DataObject CreateFromType(Type inDataClassType)
    {
      return (DataObject) Activator.CreateInstance(inDataClassType);
    }

    /// <summary>
    /// For an unknown property name, GetProperty returns null and the following call throws
    /// NullReferenceException. The same holds for SetValue and GetPropertyType.
    /// </summary>
    public static object GetValue(this object inObject, string inPropertyName)
    {
      return inObject.GetType().GetProperty(inPropertyName).GetValue(inObject);
    }

    public static void SetValue(this object inObject, object inValue, string inPropertyName)
    {
      inObject.GetType().GetProperty(inPropertyName).SetValue(inObject, inValue);
    }

    public static Type GetPropertyType(this object inObject, string inPropertyName)
    {
      return inObject.GetType().GetProperty(inPropertyName).PropertyType;
    }
  }
}
