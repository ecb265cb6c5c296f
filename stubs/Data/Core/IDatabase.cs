// Stand-in of the PriveBex platform: the database that the data sources query.
using System.Collections.Generic;

namespace SoldeVex.PriveBex.Data.Core
{
    public interface IDatabase
    {
        IEnumerable<Dictionary<string, object>> GetDataDictionaryByQuery(string sql, ref string error);
    }
}
