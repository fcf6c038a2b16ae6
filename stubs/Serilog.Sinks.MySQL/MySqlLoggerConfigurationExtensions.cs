// Stand-in for the Serilog.Sinks.MySQL package (not served): the WriteTo.MySQL(...) configuration method.
using Serilog.Configuration;
using Serilog.Events;

namespace Serilog.Sinks.MySQL
{
    public static class MySqlLoggerConfigurationExtensions
    {
        public static LoggerConfiguration MySQL(this LoggerSinkConfiguration loggerConfiguration, string connectionString,
            string tableName = "Logs", LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose,
            bool storeTimestampInUtc = false, uint batchSize = 100)
        {
            MySqlSink sink = new MySqlSink(connectionString, tableName, storeTimestampInUtc, batchSize);
            return loggerConfiguration.Sink(sink, restrictedToMinimumLevel);
        }
    }
}
