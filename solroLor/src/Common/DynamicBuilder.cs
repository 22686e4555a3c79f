using System;
using System.Collections.Generic;
using System.Data;

namespace solroLor.Common
{
    /// <summary>
    /// Builds one T a row; each column fills the writable property of the same name (case ignored).
    /// DBNull and columns without a property are skipped.
    /// </summary>
    public static class DynamicBuilder<T> where T : new()
    {
        public static List<T> CreateBuilder(DataTable table)
        {
            var list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (DataColumn column in table.Columns)
                {
                    var property = typeof(T).GetProperty(column.ColumnName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                    if (property == null || !property.CanWrite || row[column] == DBNull.Value)
                        continue;
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(item, Convert.ChangeType(row[column], type));
                }
                list.Add(item);
            }
            return list;
        }
    }
}
