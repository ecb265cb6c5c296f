// Stand-in of the PriveBex platform's host: calls a data source of LoadDataSet by name with its
// parameter string, as the platform does, and prints the rows.
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Extensions.Data.Element.PY;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // args[0] must name a public method of LoadDataSet that takes one string, and args[1]
            // is that string. An unknown name leaves GetMethod null, so the call throws.
            IEnumerable<Dictionary<string, object>> rows = (IEnumerable<Dictionary<string, object>>)typeof(LoadDataSet).GetMethod(args[0])
                .Invoke(LoadDataSet.Instance, new object[] { args[1] });
            int count = 0;
            foreach (Dictionary<string, object> row in rows)
            {
                Console.WriteLine(string.Join(" ", row.Select(x => x.Key + "=" + x.Value)));
                count++;
            }
            Console.WriteLine(count + " rows");
        }
    }
}
