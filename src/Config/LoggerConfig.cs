/*
 * Sets up Serilog to write events at Error level or higher to a MySQL table, using the connection
 * string and table name from the bound Logger options. It then routes framework logging through
 * Serilog. When no connection string is set, neither step runs.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.MySQL;
using Utility;

namespace CybeVel.Config
{
    public static class LoggerConfig
    {
        public static void AddLogService(this IServiceCollection services)
        {
            var logSettings = services.BuildServiceProvider().GetService<IOptions<Logger>>().Value;
            if (!string.IsNullOrEmpty(logSettings?.ConnectionString))
            {
                // batchSize 1 writes each event as it arrives instead of buffering a batch, and
                // timestamps are stored in UTC.
                Log.Logger = new LoggerConfiguration()
                    .WriteTo.MySQL(logSettings.ConnectionString, tableName: logSettings.TableName,
                        restrictedToMinimumLevel: LogEventLevel.Error, storeTimestampInUtc: true, batchSize: 1)
                    .CreateLogger();

                // AddSerilog sends Microsoft.Extensions.Logging calls to the static Log.Logger set
                // just above, so that assignment must happen first.
                services.AddLogging(x => x.AddSerilog());
            }
        }
    }
}
