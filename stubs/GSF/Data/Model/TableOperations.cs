// Stand-in for GSF.Data.Model: a table per model class, named as the class, its columns the
// class's public properties; every value is passed as a parameter.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace GSF.Data.Model
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute(bool isIdentity = false)
        {
            IsIdentity = isIdentity;
        }

        /// <summary>
        /// The database assigns the key on insert.
        /// </summary>
        public bool IsIdentity { get; }
    }

    public class RecordRestriction
    {
        public RecordRestriction(string filterExpression, params object[] parameters)
        {
            FilterExpression = filterExpression;
            Parameters = parameters;
        }

        public string FilterExpression { get; }

        public object[] Parameters { get; }
    }

    public class TableOperations<T> where T : class, new()
    {
        private static readonly PropertyInfo[] s_properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(property => property.CanRead && property.CanWrite).ToArray();
        /// <summary>
        /// Real GSF models may have composite keys; here exactly one property must carry
        /// PrimaryKey, or the type initializer throws.
        /// </summary>
        private static readonly PropertyInfo s_primaryKey = s_properties.Single(property => property.GetCustomAttribute<PrimaryKeyAttribute>() != null);
        private static readonly bool s_isIdentity = s_primaryKey.GetCustomAttribute<PrimaryKeyAttribute>().IsIdentity;
        /// <summary>
        /// Always the class name; this stub has no TableName attribute.
        /// </summary>
        private static readonly string s_tableName = $"[{typeof(T).Name}]";

        private readonly AdoDataConnection m_connection;

        public TableOperations(AdoDataConnection connection)
        {
            m_connection = connection;
        }

        /// <summary>
        /// Inserts the record and returns its key (the one the database assigned, for an identity key).
        /// </summary>
        public int AddNewRecord(T record)
        {
            // Real GSF returns the number of rows affected and does not write back the key; this
            // stub returns the key and sets an identity key on the record.
            PropertyInfo[] columns = s_properties.Where(property => !(s_isIdentity && property == s_primaryKey)).ToArray();
            string names = string.Join(", ", columns.Select(column => $"[{column.Name}]"));
            string values = string.Join(", ", columns.Select((column, index) => $"{{{index}}}"));
            m_connection.ExecuteNonQuery($"INSERT INTO {s_tableName} ({names}) VALUES ({values})", columns.Select(column => column.GetValue(record)).ToArray());

            if (!s_isIdentity)
                return Convert.ToInt32(s_primaryKey.GetValue(record));

            int key = Convert.ToInt32(m_connection.ExecuteScalar("SELECT last_insert_rowid()"));
            s_primaryKey.SetValue(record, key);
            return key;
        }

        public T QueryRecordWhere(string filterExpression, params object[] parameters) =>
            Query($"SELECT * FROM {s_tableName} WHERE {filterExpression} LIMIT 1", parameters).FirstOrDefault();

        public IEnumerable<T> QueryRecords(string orderByExpression = null, RecordRestriction restriction = null)
        {
            string where = restriction == null ? "" : $" WHERE {restriction.FilterExpression}";
            string orderBy = string.IsNullOrEmpty(orderByExpression) ? "" : $" ORDER BY {orderByExpression}";
            return Query($"SELECT * FROM {s_tableName}{where}{orderBy}", restriction?.Parameters ?? new object[0]);
        }

        public int UpdateRecord(T record)
        {
            PropertyInfo[] columns = s_properties.Where(property => property != s_primaryKey).ToArray();
            string assignments = string.Join(", ", columns.Select((column, index) => $"[{column.Name}] = {{{index}}}"));
            object[] values = columns.Select(column => column.GetValue(record)).Concat(new[] { s_primaryKey.GetValue(record) }).ToArray();
            return m_connection.ExecuteNonQuery($"UPDATE {s_tableName} SET {assignments} WHERE [{s_primaryKey.Name}] = {{{columns.Length}}}", values);
        }

        public int DeleteRecord(T record) =>
            m_connection.ExecuteNonQuery($"DELETE FROM {s_tableName} WHERE [{s_primaryKey.Name}] = {{0}}", s_primaryKey.GetValue(record));

        private List<T> Query(string sqlFormat, object[] parameters)
        {
            using (DataTable table = m_connection.RetrieveData(sqlFormat, parameters))
                return table.Rows.Cast<DataRow>().Select(Load).ToList();
        }

        private static T Load(DataRow row)
        {
            T record = new T();

            foreach (PropertyInfo property in s_properties.Where(property => row.Table.Columns.Contains(property.Name) && row[property.Name] != DBNull.Value))
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(record, Convert.ChangeType(row[property.Name], type));
            }

            return record;
        }
    }
}
