// Stand-in for the DevExtreme.AspNet.Data package, which no registry here serves: only the members
// this project calls. Parses skip, take and requireTotalCount, orders by PrimaryKey when paging,
// pages and counts in memory.
using System.Collections;
using DevExtreme.AspNet.Data.ResponseModel;

namespace DevExtreme.AspNet.Data
{
    public class DataSourceLoadOptionsBase
    {
        public string[] PrimaryKey { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool RequireTotalCount { get; set; }
    }

    public static class DataSourceLoadOptionsParser
    {
        /// <summary>
        /// The public parser also reads sort, filter, group and summary options; this stub drops
        /// them.
        /// </summary>
        public static void Parse(DataSourceLoadOptionsBase loadOptions, Func<string, string> valueSource)
        {
            if (int.TryParse(valueSource("skip"), out var skip)) loadOptions.Skip = skip;
            if (int.TryParse(valueSource("take"), out var take)) loadOptions.Take = take;
            if (bool.TryParse(valueSource("requireTotalCount"), out var requireTotalCount)) loadOptions.RequireTotalCount = requireTotalCount;
        }
    }

    public static class DataSourceLoader
    {
        /// <summary>
        /// Unlike the public loader, applies no filter or sort and never turns an IQueryable into a
        /// database query.
        /// </summary>
        public static LoadResult Load<T>(IEnumerable<T> source, DataSourceLoadOptionsBase loadOptions)
        {
            var rows = source.ToList();
            IEnumerable<T> page = rows;
            if (loadOptions.Skip > 0 || loadOptions.Take > 0)
            {
                foreach (var property in (loadOptions.PrimaryKey ?? []).Select(key => typeof(T).GetProperty(key)))
                {
                    page = page is IOrderedEnumerable<T> ordered ? ordered.ThenBy(row => property.GetValue(row)) : page.OrderBy(row => property.GetValue(row));
                }
                page = page.Skip(loadOptions.Skip).Take(loadOptions.Take > 0 ? loadOptions.Take : int.MaxValue);
            }
            return new LoadResult { data = page.ToList(), totalCount = loadOptions.RequireTotalCount ? rows.Count : -1 };
        }
    }
}

namespace DevExtreme.AspNet.Data.ResponseModel
{
    public class LoadResult
    {
        public IEnumerable data { get; set; }
        public int totalCount { get; set; } = -1;
    }
}
