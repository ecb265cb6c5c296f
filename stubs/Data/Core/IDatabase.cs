// Stand-in of the PriveBex platform: the database that the data sources query.
using System.Collections.Generic;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Data.Core
{
    public interface IDatabase
    {
        IEnumerable<Dictionary<string, object>> GetDataDictionaryByQuery(string sql, ref string error);

        string ConstructSQLQueryWhereClause(List<WhereClause> items, ref DbParameter[] parameters);
    }
}
