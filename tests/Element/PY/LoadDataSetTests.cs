/*
 * Calls LoadDataSet's data sources with strings of Field[operator]value items and checks one
 * column of the rows that come back. The Employee string carries the token, date and employee for
 * the wage type sources, and tests append items to it to narrow the result. Column sorts the
 * values, so the expected arrays do not depend on row order.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SoldeVex.PriveBex.Extensions.Data.Element.PY
{
    // On the sample rows of stubs/sqlserver.sql, loaded by stubs/start-db.
    public class LoadDataSetTests
    {
        private const string Employee = "Token[=]demo-token,Date[=]20261201,EmployeeID[=]E001";

        private static string[] Column(IEnumerable<Dictionary<string, object>> rows, string column)
        {
            return rows.Select(x => x[column].ToString()).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void WageTypeAuthGivesTheUsersRegularWageTypes()
        {
            Assert.Equal(new[] { "1000", "1100" }, Column(LoadDataSet.Instance.PDSPYWAGETYPEAUTH(Employee), "WageType"));
        }

        [Fact]
        public void WageTypeIrregularAuthGivesTheUsersIrregularWageTypes()
        {
            Assert.Equal(new[] { "3000" }, Column(LoadDataSet.Instance.PDSPYWAGETYPEIRREGULARAUTH(Employee), "WageType"));
            // Adding WageType[=]3000 still gives the same single row, so an extra matching item
            // narrows the result without dropping it.
            Assert.Equal(new[] { "3000" }, Column(LoadDataSet.Instance.PDSPYWAGETYPEIRREGULARAUTH(Employee + ",WageType[=]3000"), "WageType"));
        }

        [Fact]
        public void PayrollGroupEmployeeGivesTheGroupsEmployeesInTheRangeValidToday()
        {
            Assert.Equal(new[] { "E001", "E002" },
                Column(LoadDataSet.Instance.PYPAYROLLGROUPEMPLOYEE("EmployeeStart[=]E001,EmployeeEnd[=]E005,PayrollGroup[=]G1"), "Res"));
        }

        [Fact]
        public void WageTypeAuthGivesNoRowsWithoutTokenOrPayrollAttributesValidOnTheDate()
        {
            // An empty token, a token the token table does not hold, and a date before the payroll
            // attributes are valid each give no rows.
            Assert.Empty(LoadDataSet.Instance.PDSPYWAGETYPEAUTH("Token[=],Date[=]20261201,EmployeeID[=]E001"));
            Assert.Empty(LoadDataSet.Instance.PDSPYWAGETYPEAUTH("Token[=]unknown-token,Date[=]20261201,EmployeeID[=]E001"));
            Assert.Empty(LoadDataSet.Instance.PDSPYWAGETYPEAUTH("Token[=]demo-token,Date[=]19991231,EmployeeID[=]E001"));
        }

        [Fact]
        public void WageTypeAuthFiltersTheProcedureRowsByTheOtherItems()
        {
            Assert.Equal(new[] { "1100" }, Column(LoadDataSet.Instance.PDSPYWAGETYPEAUTH(Employee + ",WageType[=]1100"), "WageType"));
            // WageType[<]1100 keeps only 1000, so the operator between the brackets is applied,
            // not only equality.
            Assert.Equal(new[] { "1000" }, Column(LoadDataSet.Instance.PDSPYWAGETYPEAUTH(Employee + ",WageType[<]1100"), "WageType"));
        }
    }
}
