/*
 * Storage contract: load one object or a typed list by query, save or delete an object, and supply
 * a where-clause resolver.
 */
using System;
using System.Collections.Generic;

namespace DataAccess
{
    public interface IDataAccessType
    {
        void Load(DataObject inObject, SelectQuery inQuery);

        List<DataObject> LoadList(Type inObjectType, SelectQuery inQuery);

        void Save(DataObject inObject);

        void Delete(DataObject inObject);

        IWhereClauseResolver GetNewResolver();
    }
}
