using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    /// The request a data table grid sends: paging, the global search and the sort columns.
    /// </summary>
    public class DTParameters
    {
        public int Draw { get; set; }
        public DTColumn[] Columns { get; set; }
        public DTOrder[] Order { get; set; }
        public int PageIndex { get; set; }
        public int Length { get; set; }
        public DTSearch Search { get; set; }
    }

    public class DTColumn
    {
        public string Data { get; set; }
    }

    public class DTOrder
    {
        public int Column { get; set; }
        public DTOrderDir Dir { get; set; }
    }

    public enum DTOrderDir
    {
        ASC,
        DESC
    }

    public class DTSearch
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// The grid's answer; the lower-case names are the ones the grid reads.
    /// </summary>
    public class DataTableList<T>
    {
        public int draw { get; set; }
        public long recordsTotal { get; set; }
        public long recordsFiltered { get; set; }
        public IEnumerable<T> data { get; set; }
    }
}
