/*
 * Mapping hooks: table info for a type, per-property column mapping with name and result flag by
 * ref, and converters from and to database values; IMapper2 adds a from-database converter keyed
 * by destination type instead of property.
 */
namespace PetaPoco
{
	using System.Reflection;

    public interface IMapper
    {
        void GetTableInfo(System.Type t, TableInfo ti);
        bool MapPropertyToColumn(PropertyInfo pi, ref string columnName, ref bool resultColumn);
        System.Func<object, object> GetFromDbConverter(PropertyInfo pi, System.Type SourceType);
        System.Func<object, object> GetToDbConverter(System.Type SourceType);
    }
    public interface IMapper2 : IMapper
    {
        System.Func<object, object> GetFromDbConverter(System.Type DestType, System.Type SourceType);
    }
}
