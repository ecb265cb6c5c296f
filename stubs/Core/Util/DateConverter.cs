// Stand-in of the PriveBex platform: date formats of the database.
using System;
using System.Globalization;

namespace SoldeVex.PriveBex.Core.Util
{
    public class DateConverter
    {
        static DateConverter instance = null;
        public static DateConverter Instance {
            get
            {
                if (instance == null)
                    instance = new DateConverter();
                return instance;
            }
        }

        public string DatetimeToDateStrDB8(DateTime date)
        {
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
