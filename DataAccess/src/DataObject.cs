/*
 * The base type for persisted records. Load, Save and Delete pass the object to whichever engine
 * StaticEngineAccess currently holds. DataProperties supplies the properties tagged with
 * DataField, which the engine maps to columns of the same name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DataAccess
{
  public abstract class DataObject
  {
    List<PropertyInfo> _dataProperties;
    /// <summary>
    /// MsSqlServer.Save inserts while this is true and updates once it is false. Load and a
    /// successful Save clear it.
    /// </summary>
    public bool IsNewObject { get; set; } = true;

    public virtual void Load(SelectQuery inQuery)
    {
      StaticEngineAccess.Get().Load(this, inQuery);
      IsNewObject = false; 
    }
      

    public virtual void Save()
    {
      StaticEngineAccess.Get().Save(this);
    }

    public virtual void Delete()
    {
      StaticEngineAccess.Get().Delete(this);
    }

    public string TableName
    {
      get
      {
        return this.GetType().TableName();
      }
    }

    /// <summary>
    /// The list is built on first access and then cached per instance. It includes inherited public
    /// properties that carry DataField directly.
    /// </summary>
    public List<PropertyInfo> DataProperties
    {
      get
      {
        if(_dataProperties == null)
        {
          _dataProperties = new List<PropertyInfo>();
          foreach (PropertyInfo item in this.GetType().GetProperties())
          {
            if (item.CustomAttributes.Any(inItem => inItem.AttributeType == typeof(DataField)))
              _dataProperties.Add(item);
          }
        }
        return _dataProperties;
      }
    }

    
  }
}
