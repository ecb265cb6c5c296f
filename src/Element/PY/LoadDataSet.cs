/*
 * Serves row sets for named lookups, each as a list of dictionaries keyed by column name. The two
 * authorization lookups share one flow: they pull Token, Date and EmployeeID out of a
 * comma-separated parameter string, resolve the token to a user, and read the employee's payroll
 * attributes valid on that date from PHRPA0003. They then pass the user name and those attributes
 * to a stored procedure and filter its rows in memory with the remaining parameters through
 * MatchesWhereClause. The payroll-group lookup instead turns every parameter into clauses and
 * queries PHRPA0002 directly for employees in an ID range. Values go into SQL text as quoted
 * literals after EscapeSqlLiteral doubles their quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Core.Util;
using System.Configuration;

namespace SoldeVex.PriveBex.Extensions.Data.Element.PY
{
    public class LoadDataSet
    {

        /// <summary>
        /// Shared instance, created on the first read of Instance and returned on every later read;
        /// the class keeps no other state, so each lookup works only from its own argument.
        /// </summary>
        static LoadDataSet instance = null;
        public static LoadDataSet Instance {
            get
            {
                if (instance == null)
                    instance = new LoadDataSet();
                return instance;
            }
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each single quote lets the value sit inside a '...' literal, so O'Brien
            // becomes O''Brien; a null stays null, and string.Format then inserts it as an empty
            // string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Decides whether one returned row satisfies one parsed clause; a row whose dictionary
        /// lacks the clause's field never matches, so it is dropped by the filter.
        /// </summary>
        private static bool MatchesWhereClause(Dictionary<string, object> row, WhereClause item)
        {
            object value;
            if (!row.TryGetValue(item.FieldName, out value))
                return false;
            // Both sides are compared as text, ordinal and case-insensitive, not as numbers or
            // dates; for example 10 compared with 9 gives a negative result because '1' sorts
            // before '9', so 10 < 9 holds here.
            int compare = string.Compare(Convert.ToString(value), item.TargetValue, StringComparison.OrdinalIgnoreCase);
            switch (item.Operator)
            {
                case "=":
                    return compare == 0;
                case "<>":
                case "!=":
                    return compare != 0;
                case "<":
                    return compare < 0;
                case "<=":
                    return compare <= 0;
                case ">":
                    return compare > 0;
                case ">=":
                    return compare >= 0;
                // An operator outside the six listed, such as LIKE, makes every row fail this
                // clause.
                default:
                    return false;
            }
        }

        //正常負轉人
        public IEnumerable<Dictionary<string, object>> PDSPYWAGETYPEAUTH(string _params)
        {
            // db runs the PHRPA0003 lookup, while dbCommon, built below from the config section,
            // runs the stored procedure.
            IDatabase db = DatabaseFactory.Create();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

            string Token = string.Empty;
            string Error = string.Empty;
            StringBuilder sbSql = new StringBuilder();
            // The cast with as gives null when the SolreraDataAccess section is absent or of
            // another type, and the next line then throws.
            SoldeVex.PriveBex.Data.Access.DataConfigSection dbSection = ConfigurationManager.GetSection("SolreraDataAccess") as SoldeVex.PriveBex.Data.Access.DataConfigSection;
            string DBType = dbSection.DatabaseType.ToString();
            string withNolock = @" WITH (nolock) ";
            string date = "";
            string employeeID = "";
            if (DBType != "SQLServer")
            {
                withNolock = "";
            }

            string strParams = string.Empty;

            strParams = _params;
            // Each item has the form name[operator]value; Token, Date and EmployeeID items are
            // taken out here and only what is left becomes filter clauses.
            foreach (var item in _params.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.Contains("Token"))
                {
                    string itemForDelete = item;

                    // Replace removes every occurrence of this item's text from strParams, so it
                    // cannot reach the where-clause parser; the separating commas stay behind.
                    strParams = strParams.Replace(itemForDelete.ToString(), "");

                    // Trace for Token[=]abc: start is 6, end is 7, operatorSymbol is =, splitting
                    // on [=] gives Token and abc, so Token becomes abc; an item without [ and ]
                    // makes Substring throw.
                    int start = itemForDelete.IndexOf("[") + 1;
                    int end = itemForDelete.IndexOf("]");
                    string operatorSymbol = itemForDelete.Substring(start, end - start);
                    string[] tokenArray = itemForDelete.Split(new string[] { "[" + operatorSymbol + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokenArray.Length == 2)
                    {
                        Token = tokenArray[1].ToString();
                    }
                }
                // The test is a substring match, so any item whose name merely contains Date is
                // consumed as the date and is not used as a filter.
                if (item.Contains("Date"))
                {
                    string itemForDelete = item;

                    strParams = strParams.Replace(itemForDelete.ToString(), "");

                    int start = itemForDelete.IndexOf("[") + 1;
                    int end = itemForDelete.IndexOf("]");
                    string operatorSymbol = itemForDelete.Substring(start, end - start);
                    string[] tokenArray = itemForDelete.Split(new string[] { "[" + operatorSymbol + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokenArray.Length == 2)
                    {
                        date = tokenArray[1].ToString();
                    }
                }
                // With no EmployeeID item, employeeID stays empty and the PHRPA0003 query compares
                // against an empty literal.
                if (item.Contains("EmployeeID"))
                {
                    string itemForDelete = item;

                    strParams = strParams.Replace(itemForDelete.ToString(), "");

                    int start = itemForDelete.IndexOf("[") + 1;
                    int end = itemForDelete.IndexOf("]");
                    string operatorSymbol = itemForDelete.Substring(start, end - start);
                    string[] tokenArray = itemForDelete.Split(new string[] { "[" + operatorSymbol + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokenArray.Length == 2)
                    {
                        employeeID = tokenArray[1].ToString();
                    }
                }
            }



            // Without a token the method returns an empty list before any database access.
            if (string.IsNullOrWhiteSpace(Token))
                return rows;

            // An unknown token also ends the call with an empty list.
            UserData user = UserData.GetByToken(Token);
            if (user == null)
                return rows;


            List<WhereClause> queryItems = new List<WhereClause>();

            // strParams now holds only the items not consumed above; the resulting clauses are
            // applied after the procedure returns.
            queryItems = DictionaryData.Instance.GetWhereClauseByString(strParams);
            DbAccess dbCommon = new DbAccess(dbSection.DatabaseType, dbSection.Server,
                dbSection.Database, dbSection.User, dbSection.Password);

            DbParameter[] dbParaNull = new DbParameter[] { };
            DbParameter[] outparameters = new DbParameter[] { };
            //取得PHRPA0003的PayrollType, PayrollArea, PayrollClass, PayrollGrade
            string sqlPA03 = string.Format(@" SELECT PayrollType, PayrollArea, PayrollClass, PayrollGrade FROM PHRPA0003 WITH (NOLOCK)  WHERE EmployeeID = '{0}'   AND StartDate <= '{1}'   AND EndDate >= '{1}' ", EscapeSqlLiteral(employeeID), EscapeSqlLiteral(date));
            // Only the first matching PHRPA0003 row is used, that is, a record whose StartDate and
            // EndDate enclose the given date, both bounds inclusive.
            var PA03Data = db.GetDataDictionaryByQuery(sqlPA03, ref Error).FirstOrDefault();
            // When no record covers the date, the procedure is never executed and the empty list
            // is returned.
            if (PA03Data != null)
            {
                string PayrollType = PA03Data["PayrollType"].ToString();
                string PayrollArea = PA03Data["PayrollArea"].ToString();
                string PayrollClass = PA03Data["PayrollClass"].ToString();
                string PayrollGrade = PA03Data["PayrollGrade"].ToString();

                // The procedure receives five quoted arguments in fixed order: user name,
                // PayrollType, PayrollArea, PayrollClass, PayrollGrade.
                string procedureStr = string.Format(@"EXECUTE PDSPYWAGETYPEAUTH '{0}','{1}','{2}','{3}','{4}'", EscapeSqlLiteral(user.UserName.ToString()), EscapeSqlLiteral(PayrollType), EscapeSqlLiteral(PayrollArea), EscapeSqlLiteral(PayrollClass), EscapeSqlLiteral(PayrollGrade));
                sbSql.Append(procedureStr);
                rows = dbCommon.ExecuteToDictionary(dbParaNull, ref outparameters, sbSql.ToString(), ref Error);
                //EXECUTE 後不可接 WHERE, 其他條件在取回的資料上過濾
                if (queryItems.Count > 0)
                {
                    // Clauses are combined with AND: a row survives only if every clause matches
                    // it.
                    rows = rows.Where(row => queryItems.All(item => MatchesWhereClause(row, item))).ToList();
                }
            }
    
            return rows;
        }
        //不定期人資料自動化
        public IEnumerable<Dictionary<string, object>> PDSPYWAGETYPEIRREGULARAUTH(string _params)
        {
            // Follows the same steps as PDSPYWAGETYPEAUTH; only the executed procedure name
            // differs.
            IDatabase db = DatabaseFactory.Create();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

            string Token = string.Empty;
            string Error = string.Empty;
            StringBuilder sbSql = new StringBuilder();
            SoldeVex.PriveBex.Data.Access.DataConfigSection dbSection = ConfigurationManager.GetSection("SolreraDataAccess") as SoldeVex.PriveBex.Data.Access.DataConfigSection;
            string DBType = dbSection.DatabaseType.ToString();
            string withNolock = @" WITH (nolock) ";
            string date = "";
            string employeeID = "";
            if (DBType != "SQLServer")
            {
                withNolock = "";
            }

            string strParams = string.Empty;

            strParams = _params;
            // Same name[operator]value parsing and removal as in PDSPYWAGETYPEAUTH.
            foreach (var item in _params.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.Contains("Token"))
                {
                    string itemForDelete = item;

                    strParams = strParams.Replace(itemForDelete.ToString(), "");

                    int start = itemForDelete.IndexOf("[") + 1;
                    int end = itemForDelete.IndexOf("]");
                    string operatorSymbol = itemForDelete.Substring(start, end - start);
                    string[] tokenArray = itemForDelete.Split(new string[] { "[" + operatorSymbol + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokenArray.Length == 2)
                    {
                        Token = tokenArray[1].ToString();
                    }
                }
                if (item.Contains("Date"))
                {
                    string itemForDelete = item;

                    strParams = strParams.Replace(itemForDelete.ToString(), "");

                    int start = itemForDelete.IndexOf("[") + 1;
                    int end = itemForDelete.IndexOf("]");
                    string operatorSymbol = itemForDelete.Substring(start, end - start);
                    string[] tokenArray = itemForDelete.Split(new string[] { "[" + operatorSymbol + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokenArray.Length == 2)
                    {
                        date = tokenArray[1].ToString();
                    }
                }
                if (item.Contains("EmployeeID"))
                {
                    string itemForDelete = item;

                    strParams = strParams.Replace(itemForDelete.ToString(), "");

                    int start = itemForDelete.IndexOf("[") + 1;
                    int end = itemForDelete.IndexOf("]");
                    string operatorSymbol = itemForDelete.Substring(start, end - start);
                    string[] tokenArray = itemForDelete.Split(new string[] { "[" + operatorSymbol + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokenArray.Length == 2)
                    {
                        employeeID = tokenArray[1].ToString();
                    }
                }
            }



            if (string.IsNullOrWhiteSpace(Token))
                return rows;

            UserData user = UserData.GetByToken(Token);
            if (user == null)
                return rows;


            List<WhereClause> queryItems = new List<WhereClause>();

            queryItems = DictionaryData.Instance.GetWhereClauseByString(strParams);
            DbAccess dbCommon = new DbAccess(dbSection.DatabaseType, dbSection.Server,
                dbSection.Database, dbSection.User, dbSection.Password);

            DbParameter[] dbParaNull = new DbParameter[] { };
            DbParameter[] outparameters = new DbParameter[] { };
            //取得PHRPA0003的PayrollType, PayrollArea, PayrollClass, PayrollGrade
            string sqlPA03 = string.Format(@" SELECT PayrollType, PayrollArea, PayrollClass, PayrollGrade FROM PHRPA0003 WITH (NOLOCK)  WHERE EmployeeID = '{0}'   AND StartDate <= '{1}'   AND EndDate >= '{1}' ", EscapeSqlLiteral(employeeID), EscapeSqlLiteral(date));
            var PA03Data = db.GetDataDictionaryByQuery(sqlPA03, ref Error).FirstOrDefault();
            if (PA03Data != null)
            {
                string PayrollType = PA03Data["PayrollType"].ToString();
                string PayrollArea = PA03Data["PayrollArea"].ToString();
                string PayrollClass = PA03Data["PayrollClass"].ToString();
                string PayrollGrade = PA03Data["PayrollGrade"].ToString();

                // Same five arguments in the same order as PDSPYWAGETYPEAUTH, passed to
                // PDSPYWAGETYPEIRREGULARAUTH.
                string procedureStr = string.Format(@"EXECUTE PDSPYWAGETYPEIRREGULARAUTH '{0}','{1}','{2}','{3}','{4}'", EscapeSqlLiteral(user.UserName.ToString()), EscapeSqlLiteral(PayrollType), EscapeSqlLiteral(PayrollArea), EscapeSqlLiteral(PayrollClass), EscapeSqlLiteral(PayrollGrade));
                sbSql.Append(procedureStr);
                rows = dbCommon.ExecuteToDictionary(dbParaNull, ref outparameters, sbSql.ToString(), ref Error);
                //EXECUTE 後不可接 WHERE, 其他條件在取回的資料上過濾
                if (queryItems.Count > 0)
                {
                    rows = rows.Where(row => queryItems.All(item => MatchesWhereClause(row, item))).ToList();
                }
            }
    
            return rows;
        }
        /// <summary>
        /// Takes no token; every parameter becomes a clause, and three named clauses supply the
        /// query values instead of filtering rows.
        /// </summary>
        public List<Dictionary<string, object>> PYPAYROLLGROUPEMPLOYEE(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string error = string.Empty;

            List<WhereClause> queryItems = new List<WhereClause>();
            queryItems = DictionaryData.Instance.GetWhereClauseByString(_params);

            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

            // EmployeeStart, EmployeeEnd and PayrollGroup must all be present: if one is missing,
            // FirstOrDefault yields null and reading TargetValue throws. Only the first clause of
            // each name is used, and its operator is not consulted.
            string EmployeeStart = queryItems.Where(x => x.FieldName == "EmployeeStart").ToList().FirstOrDefault().TargetValue.ToString();
            string EmployeeEnd = queryItems.Where(x => x.FieldName == "EmployeeEnd").ToList().FirstOrDefault().TargetValue.ToString();
            string PayrollGroup = queryItems.Where(x => x.FieldName == "PayrollGroup").ToList().FirstOrDefault().TargetValue.ToString();

            string now = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

            // The bounds are compared as text and inclusive, so EmployeeStart A100 and EmployeeEnd
            // A199 include A15. SQL Server cuts assigned values to the declared widths, 18
            // characters for the bounds and 8 for the group. Only PHRPA0002 records active on the
            // server's current date are returned, each with one column aliased Res.
            string stringQuery = string.Format(@"DECLARE @EmployeeStart VARCHAR(18)='" + EscapeSqlLiteral(EmployeeStart) + "' DECLARE @EmployeeEnd VARCHAR(18)='" + EscapeSqlLiteral(EmployeeEnd) + "' DECLARE @PayrollGroup VARCHAR(8)='" + EscapeSqlLiteral(PayrollGroup) +"' DECLARE @now VARCHAR(8)= dbo.fn_formatdatetime(GETDATE(), 'yyyymmdd') SELECT  PA02.EmployeeID AS Res FROM    dbo.PHRPA0002 PA02 WITH ( NOLOCK ) WHERE   PA02.EmployeeID >= @EmployeeStart         AND PA02.EmployeeID <= @EmployeeEnd         AND PA02.PayrollGroup = @PayrollGroup         AND PA02.StartDate <= @now         AND PA02.EndDate >= @now");

            IEnumerable<Dictionary<string, object>> result = db.GetDataDictionaryByQuery(stringQuery, ref error);
            // With no matching employee the freshly created empty list is returned rather than the
            // query result.
            if(result.Count() > 0)
            {
                rows = result.ToList();
            }
            return rows;
        }
    }
}
