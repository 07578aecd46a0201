using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WindowsPhone;
using Xunit;

// The app keeps its state in statics, as it would in its own process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace calendar.Tests
{
    /// <summary>
    /// Runs the app on the phone stand-in, as `dotnet run --project src` does.
    /// </summary>
    static class PhoneRun
    {
        /// <summary>
        /// Starts the app as a new process would (its first display still to come) and gives what the phone prints.
        /// </summary>
        public static StringWriter Start()
        {
            GlobalVariables.reDisplay = true;
            StringWriter output = new StringWriter();
            Phone.Output = output;
            Phone.Start(new App());
            return output;
        }

        /// <summary>
        /// go to date, pick the day, done: the main page's screen.
        /// </summary>
        public static string GoTo(DateTime day)
        {
            Phone.Tap("go to date");
            Phone.Pick(day);
            Phone.Tap("done");
            return Phone.Screen();
        }

        /// <summary>
        /// The Gregorian day on the main page's row.
        /// </summary>
        public static DateTime ShownDay()
        {
            Match m = Regex.Match(Phone.Screen(), @"(\d{4}\.\d\d) \w+\n(\d+) \[");
            return DateTime.ParseExact(m.Groups[1].Value + "." + m.Groups[2].Value, "yyyy.MM.d", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The twelve periods' ratings, 子 to 亥.
        /// </summary>
        public static string Periods(string screen)
        {
            return string.Concat(Regex.Matches(screen, @"[子丑寅卯辰巳午未申酉戌亥] ([吉凶]) \[").Select(m => m.Groups[1].Value));
        }
    }
}
