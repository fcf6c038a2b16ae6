/*
 * Pages an IQueryable. GetPaged counts all rows, derives the page count, then skips and takes one
 * page, returning the rows and the paging numbers together in a PagedResult. PagedResultBase
 * derives the first and last row numbers shown on the current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CybeVel.Helper
{
    public static class PageResultExtension
    {
        public static PagedResult<T> GetPaged<T>(this IQueryable<T> query, int page, int pageSize) where T : class
        {
            try
            {
                var result = new PagedResult<T>();
                result.CurrentPage = page;
                result.PageSize = pageSize;
                // Count runs as its own query before the page query, so the source is queried
                // twice.
                result.RowCount = query.Count();

                // Example: 23 rows with pageSize 10 gives 2.3, which Ceiling turns into 3 pages.
                var pageCount = (double)result.RowCount / pageSize;
                result.PageCount = (int)Math.Ceiling(pageCount);

                // Pages are 1-based: page 3 with size 10 skips 20 rows and takes rows 21 to 30.
                var skip = (page - 1) * pageSize;
                result.Results = query.Skip(skip).Take(pageSize).ToList();

                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }


    public class PagedResult<T> : PagedResultBase where T : class
    {
        public IList<T> Results { get; set; }

        public PagedResult()
        {
            // A new instance holds an empty list rather than null.
            Results = new List<T>();
        }
    }

    public abstract class PagedResultBase
    {
        public int CurrentPage { get; set; }
        public int PageCount { get; set; }
        public int PageSize { get; set; }
        public int RowCount { get; set; }

        public int FirstRowOnPage
        {
            // Example: page 3 with size 10 gives 21.
            get { return (CurrentPage - 1) * PageSize + 1; }
        }

        public int LastRowOnPage
        {
            // Capped at RowCount so a partial last page reports its real end. Page 3 with size 10
            // and 23 rows gives 23, not 30.
            get { return Math.Min(CurrentPage * PageSize, RowCount); }
        }
    }
}
