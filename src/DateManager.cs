/*
 * Date helpers: the month check uses local time and returns 1 or 0, and the comparison returns
 * DateTime.Compare's negative, zero or positive result.
 */
using UnityEngine;
using System;

public class DateManager : MonoBehaviour
{
    public int CurrentMonthIsExactly(int tmonth)
    {
        if (DateTime.Now.Month == tmonth)
            return 1;
        return 0;
    }

    public int CompareDateTime(DateTime dt1, DateTime dt2)
    {
        return DateTime.Compare(dt1, dt2);
    }
}
