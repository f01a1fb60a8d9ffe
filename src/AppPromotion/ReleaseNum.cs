/*
 * Holds an OS name and a 64-bit number that is either a release number or a date packed as
 * yyyymmdd. It can also test whether such a date is a week old.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace AppPromotion
{
    [XmlRoot("Release")]
    public class ReleaseNum
    {
        public string OS;
        public Int64 Current;

        public ReleaseNum()
        {
            OS = "Android";
            Current = 0;
        }

        public ReleaseNum(string osName, Int64 num)
        {
            OS = osName;
            Current = num;
        }

        public bool isValid()
        {
            // An empty OS is accepted; otherwise only iOS or Android pass.
            if (OS.Length > 0)
            {
                if (OS != "iOS" && OS != "Android")
                    return false;
            }
            if (Current < 0)
                return false;
            return true;
        }

        public void setTodayAsCurrent()
        {
            DateTime dt = DateTime.Now;
            // Month 3, day 5 of year Y gives Y times 10000 plus 305.
            Current = dt.Year * 10000 + dt.Month * 100 + dt.Day;
        }

        public bool isWeekOverFromCurrent(DateTime dt)
        {
            if (Current == 0)
                return true;    //never checked

            // Unpacks the same layout. A value such as 13 in the month slot fails the exact parse
            // below and counts as due.
            int year = (int)(Current / 10000);
            int month = (int)((Current % 10000) / 100);
            int day = (int)(Current % 100);
            DateTime check;
            string strDt = String.Format("{0}/{1}/{2}",month,day,year);
            if (DateTime.TryParseExact(strDt, "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out check))
            {
                // The parsed date has no time part, so it becomes due once now passes midnight
                // seven days after the check day.
                DateTime editCheck = check.AddDays(7.0);
                int cmp = DateTime.Compare(editCheck,dt);
                if (cmp < 0)    //checkWeekAdd < currentTime
                    return true;
                else
                    return false;    
            }
            else
            {
                return true; //problem with last check date - check the release, problem solved on server side
            }
        }
    }
}
