// Stand-in of the PriveBex sign-in: the user that the database's token table names for a token.
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Data.Element
{
    public class UserData
    {
        public string UserName { get; set; }

        public static UserData GetByToken(string token)
        {
            DbAccess db = (DbAccess)DatabaseFactory.Create();
            DbParameter[] outParameters = new DbParameter[] { };
            string error = string.Empty;
            Dictionary<string, object> row = db.ExecuteToDictionary(new DbParameter[] { new DbParameter("Token", token) }, ref outParameters,
                "SELECT UserName FROM UserToken WHERE Token = @Token", ref error).FirstOrDefault();
            return row == null ? null : new UserData { UserName = row["UserName"].ToString() };
        }
    }
}
