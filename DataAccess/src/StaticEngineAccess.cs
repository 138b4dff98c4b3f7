/*
 * A process-wide holder for the storage engine. DataObject and DataCollection call Get and pass
 * each operation through its virtual methods to Engine, which starts as MsSqlServer. Set replaces
 * the whole instance, such as with a subclass that overrides these methods. Get creates the
 * default instance only when none is held.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace DataAccess
{
  public class StaticEngineAccess
  {

    protected StaticEngineAccess()
    {
    }

    private static StaticEngineAccess instance = null;

    public static StaticEngineAccess Get()
    {
      if (instance == null)
        instance = new StaticEngineAccess();
      return instance;
    }

    public static void Set(StaticEngineAccess inEngineAccess)
    {
      instance = inEngineAccess;
    }

    /// <summary>
    /// Each instance creates its own MsSqlServer. Replacing this field redirects all four
    /// operations without subclassing.
    /// </summary>
    public IDataAccessType Engine = new MSSQL.MsSqlServer();
      
    public virtual void Load(DataObject inObject, SelectQuery inQuery)
    {
      Engine.Load(inObject, inQuery);
    }

    public virtual List<DataObject> LoadList(Type inObjectType, SelectQuery inQuery)
    {
      return Engine.LoadList(inObjectType, inQuery);
    }

    public virtual void Save(DataObject inObject)
    {
      Engine.Save(inObject);
    }

    public virtual void Delete(DataObject inObject)
    {
      Engine.Delete(inObject);
    }
  } 
}
