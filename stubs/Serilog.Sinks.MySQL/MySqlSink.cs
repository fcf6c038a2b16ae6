// Stand-in for the Serilog.Sinks.MySQL package (not served): a sink that writes log events to a MySQL/MariaDB
// table through MySql.Data, creating the table when it is missing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using MySql.Data.MySqlClient;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;

namespace Serilog.Sinks.MySQL
{
    public sealed class MySqlSink : ILogEventSink, IDisposable
    {
        private readonly string _connectionString;
        private readonly string _quotedTable;
        private readonly bool _storeTimestampInUtc;
        private readonly int _batchSize;
        private readonly List<LogEvent> _buffer = new List<LogEvent>();
        private readonly object _sync = new object();
        private bool _tableReady;
        private bool _disposed;

        public MySqlSink(string connectionString, string tableName, bool storeTimestampInUtc, uint batchSize)
        {
            _connectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
            string table = string.IsNullOrWhiteSpace(tableName) ? "Logs" : tableName;
            _quotedTable = "`" + table.Replace("`", "``") + "`";
            _storeTimestampInUtc = storeTimestampInUtc;
            _batchSize = (int)Math.Max(1u, Math.Min(batchSize, 10000u));
        }

        public void Emit(LogEvent logEvent)
        {
            if (logEvent == null)
            {
                return;
            }

            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                _buffer.Add(logEvent);
                if (_buffer.Count >= _batchSize)
                {
                    Flush();
                }
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                Flush();
                _disposed = true;
            }
        }

        // Writes and clears the buffer; called with _sync held. Failures go to SelfLog and the events are
        // dropped, so logging never throws.
        private void Flush()
        {
            if (_buffer.Count == 0)
            {
                return;
            }

            LogEvent[] events = _buffer.ToArray();
            _buffer.Clear();

            try
            {
                using (MySqlConnection connection = new MySqlConnection(_connectionString))
                {
                    connection.Open();
                    EnsureTable(connection);
                    Insert(connection, events);
                }
            }
            catch (Exception ex)
            {
                SelfLog.WriteLine("MySqlSink: failed to write {0} event(s) to {1}: {2}", events.Length, _quotedTable, ex);
            }
        }

        private void EnsureTable(MySqlConnection connection)
        {
            if (_tableReady)
            {
                return;
            }

            string sql = "CREATE TABLE IF NOT EXISTS " + _quotedTable + " (" +
                "`Id` INT NOT NULL AUTO_INCREMENT PRIMARY KEY, " +
                "`Timestamp` VARCHAR(100), " +
                "`Level` VARCHAR(15), " +
                "`Template` TEXT, " +
                "`Message` TEXT, " +
                "`Exception` TEXT, " +
                "`Properties` TEXT)";
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }

            _tableReady = true;
        }

        private void Insert(MySqlConnection connection, LogEvent[] events)
        {
            string sql = "INSERT INTO " + _quotedTable +
                " (`Timestamp`, `Level`, `Template`, `Message`, `Exception`, `Properties`)" +
                " VALUES (@Timestamp, @Level, @Template, @Message, @Exception, @Properties)";

            using (MySqlTransaction transaction = connection.BeginTransaction())
            using (MySqlCommand command = new MySqlCommand(sql, connection, transaction))
            {
                foreach (LogEvent logEvent in events)
                {
                    DateTimeOffset time = _storeTimestampInUtc ? logEvent.Timestamp.ToUniversalTime() : logEvent.Timestamp.ToLocalTime();

                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@Timestamp", time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
                    command.Parameters.AddWithValue("@Level", logEvent.Level.ToString());
                    command.Parameters.AddWithValue("@Template", logEvent.MessageTemplate.Text);
                    command.Parameters.AddWithValue("@Message", logEvent.RenderMessage(CultureInfo.InvariantCulture));
                    command.Parameters.AddWithValue("@Exception", (object)logEvent.Exception?.ToString() ?? DBNull.Value);
                    command.Parameters.AddWithValue("@Properties", PropertiesToJson(logEvent));
                    command.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }

        // A flat JSON object: property name -> the value's ToString().
        private static string PropertiesToJson(LogEvent logEvent)
        {
            Dictionary<string, string> properties = logEvent.Properties.ToDictionary(p => p.Key, p => p.Value?.ToString());
            return JsonSerializer.Serialize(properties);
        }
    }
}
