// Stand-in of the PriveBex platform: hands out the database of the host's "SolreraDataAccess" section.
using System.Configuration;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Data.Core
{
    public static class DatabaseFactory
    {
        public static IDatabase Create()
        {
            DataConfigSection section = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            return new DbAccess(section.DatabaseType, section.Server, section.Database, section.User, section.Password);
        }
    }
}
