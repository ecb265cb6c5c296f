// Stand-in of the PriveBex platform: the "SolreraDataAccess" section of the host's config.
using System.Configuration;

namespace SoldeVex.PriveBex.Data.Access
{
    public class DataConfigSection : ConfigurationSection
    {
        [ConfigurationProperty("DatabaseType", IsRequired = true)]
        public DatabaseType DatabaseType
        {
            get { return (DatabaseType)this["DatabaseType"]; }
        }

        [ConfigurationProperty("Server", IsRequired = true)]
        public string Server
        {
            get { return (string)this["Server"]; }
        }

        [ConfigurationProperty("Database", IsRequired = true)]
        public string Database
        {
            get { return (string)this["Database"]; }
        }

        [ConfigurationProperty("User", IsRequired = true)]
        public string User
        {
            get { return (string)this["User"]; }
        }

        [ConfigurationProperty("Password", IsRequired = true)]
        public string Password
        {
            get { return (string)this["Password"]; }
        }
    }
}
