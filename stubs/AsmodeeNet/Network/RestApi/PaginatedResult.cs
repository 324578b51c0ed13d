// Stand-in for the publisher SDK (AsmodeeNet REST API): one page of a list answer.
using System.Collections.Generic;
using System.Linq;

namespace AsmodeeNet.Network.RestApi
{
    public class PaginatedResult<T>
    {
        public readonly T[] Elements;

        public PaginatedResult(IEnumerable<T> all, int offset, int limit)
        {
            Elements = all.Skip(offset).Take(limit).ToArray();
        }
    }
}
