/*
 * Result envelopes: Status tells success and Message carries a text such as those in Messages,
 * some holding a {0} placeholder. ResponseDataList adds rows with Count, which the public about-us
 * list sets to the number of rows returned.
 */
using System.Collections.Generic;

namespace Utility
{
    public class ResponseStatus
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class ResponseData<T> : ResponseStatus
    {
        public T Data { get; set; }
    }

    public class ResponseDataList<T> : ResponseStatus
    {
        public IEnumerable<T> Data { get; set; }
        public int Count { get; set; }
        public int SearchCount { get; set; }
    }

    public static class Messages
    {
        public const string Success = "Success";
        public const string Error = "Something went wrong";
        public const string NoRecordFound = "No record found";
        public const string AlreadyExist = "{0} already exists";
        public const string Inserted = "{0} saved successfully";
        public const string Updated = "{0} updated successfully";
        public const string Deleted = "{0} deleted successfully";
    }
}
