// Stand-in of the PriveBex platform: the kinds of database that the data access speaks to.
namespace SoldeVex.PriveBex.Data.Access
{
    public enum DatabaseType
    {
        SQLServer
    }
}
