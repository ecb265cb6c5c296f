// Stand-in of the PriveBex platform: one condition of a data source's where clause.
namespace SoldeVex.PriveBex.Data.Core
{
    public class WhereClause
    {
        public string FieldName { get; set; }

        public string Operator { get; set; }

        public string TargetValue { get; set; }
    }
}
