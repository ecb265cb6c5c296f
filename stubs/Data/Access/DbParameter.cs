// Stand-in of the PriveBex platform: a named parameter of a statement.
namespace SoldeVex.PriveBex.Data.Access
{
    public class DbParameter
    {
        public DbParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
