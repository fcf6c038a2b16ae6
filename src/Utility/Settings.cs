/*
 * Options classes for connection strings, the client site's base URL and the log table name.
 */
namespace Utility
{
    public class AppSettings
    {
        public string ConnectionString { get; set; }
        public string ClientAppBaseUrl { get; set; }
    }

    public class Logger
    {
        public string ConnectionString { get; set; }
        public string TableName { get; set; }
    }
}
