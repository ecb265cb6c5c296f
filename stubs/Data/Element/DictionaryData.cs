// Stand-in of the PriveBex platform: reads a data source's parameter string.
using System;
using System.Collections.Generic;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Data.Element
{
    public class DictionaryData
    {
        static DictionaryData instance = null;
        public static DictionaryData Instance {
            get
            {
                if (instance == null)
                    instance = new DictionaryData();
                return instance;
            }
        }

        // Items Field[operator]value joined by commas; empty items give none.
        public List<WhereClause> GetWhereClauseByString(string _params)
        {
            List<WhereClause> items = new List<WhereClause>();
            foreach (string item in _params.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
            {
                int start = item.IndexOf("[");
                int end = item.IndexOf("]");
                items.Add(new WhereClause { FieldName = item.Substring(0, start), Operator = item.Substring(start + 1, end - start - 1), TargetValue = item.Substring(end + 1) });
            }
            return items;
        }
    }
}
