/*
 * Builds a fixed list of date/float pairs. The list is created anew on each call, so a caller can
 * change it without affecting later calls.
 */
using System;
using System.Collections.Generic;

namespace GothicQuestVerwaltung
{
    class TimeInvested
    {
        public static List<Tuple<DateTime, float>> Time()
        {
            // Dates are neither unique nor fully sorted: the last entry repeats an earlier day. A
            // caller that groups by day must add those values, for example 3.00 + 0.5 = 3.5.
            return new List<Tuple<DateTime, float>> {
                new Tuple<DateTime, float>( new DateTime(2018,10,15), 2.5f),
                new Tuple<DateTime, float>( new DateTime(2018,10,17), 0.5f),
                new Tuple<DateTime, float>( new DateTime(2018,10,26), 2.00f),
                new Tuple<DateTime, float>( new DateTime(2018,10,27), 8.00f),
                new Tuple<DateTime, float>( new DateTime(2018,10,28), 4.00f),
                new Tuple<DateTime, float>( new DateTime(2018,10,29), 2.00f),
                new Tuple<DateTime, float>( new DateTime(2018,10,30), 2.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,02), 2.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,03), 6.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,04), 4.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,06), 1.50f),
                new Tuple<DateTime, float>( new DateTime(2018,11,07), 1.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,08), 1.50f),
                new Tuple<DateTime, float>( new DateTime(2018,11,09), 3.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,10), 6.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,11), 3.00f),
                new Tuple<DateTime, float>( new DateTime(2018,11,13), 2.00f),

                new Tuple<DateTime, float>( new DateTime(2018,11,11), 0.5f)
                
            };
        }
    }
}
