/*
 * Runs MySQL commands, either as stored procedures or as plain text, against the connection string
 * named AlneDex. CreateCommand attaches the caller's parameters and opens a new connection on
 * every call. Each public method disposes both the command and its connection when done, so no
 * connection is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Fenlalio.CommonLibrary.Collections;
using MySqlConnector;

namespace Fenlalio.CommonLibrary.Entities {
    public class RepositoryParameterCollection : List<MySqlParameter> {
        public void AddInParameter(String name, DbType dbType, Object value) {
            Add(new MySqlParameter(name, value) { DbType = dbType });
        }
    }

    public class Repository {
        public CustomList<T> GetCustomList<T>(RepositoryParameterCollection parameters, String name, Boolean isStoredProcedure) where T : new() {
            var result = new CustomList<T>();
            using (var command = CreateCommand(parameters, name, isStoredProcedure))
            using (command.Connection)
            using (var reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    T item = new T();
                    for (int i = 0; i < reader.FieldCount; i++) {
                        // Column names are matched to public properties of T by case-sensitive
                        // lookup; columns with no such property, and NULL values, are skipped, so
                        // those properties keep their defaults.
                        var property = typeof(T).GetProperty(reader.GetName(i));
                        if (property == null || reader.IsDBNull(i)) continue;
                        // Nullable properties convert to their underlying type, and enums go
                        // through Enum.ToObject because Convert.ChangeType throws for enum
                        // targets; e.g. a column value 3 for an ExecutionStateEnum property gives
                        // Failed.
                        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        property.SetValue(item, type.IsEnum ? Enum.ToObject(type, reader[i]) : Convert.ChangeType(reader[i], type));
                    }
                    result.Add(item);
                }
            }
            return result;
        }

        public void ExecuteNonQuery(RepositoryParameterCollection parameters, String name, Boolean isStoredProcedure) {
            using (var command = CreateCommand(parameters, name, isStoredProcedure))
            using (command.Connection) {
                command.ExecuteNonQuery();
            }
        }

        private static MySqlCommand CreateCommand(RepositoryParameterCollection parameters, String name, Boolean isStoredProcedure) {
            var command = new MySqlCommand(name, new MySqlConnection(ConfigurationManager.ConnectionStrings["AlneDex"].ConnectionString)) {
                CommandType = isStoredProcedure ? CommandType.StoredProcedure : CommandType.Text
            };
            command.Parameters.AddRange(parameters.ToArray());
            // The connection is already open when the command is returned, so every caller must
            // dispose command.Connection, as both public methods do.
            command.Connection.Open();
            return command;
        }
    }
}
