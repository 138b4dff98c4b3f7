/*
 * Generic cloning contract, built on an empty non-generic marker interface.
 */
using System;

namespace GothicQuestVerwaltung.Interface
{
    public interface ICloneable<T> : IGenericClonable
    {
        T Clone();
    }

    public interface IGenericClonable
    {
    }
}
