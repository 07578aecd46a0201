/*
 * Checks that IOProcess.store files round trip, and that the time helpers convert between DateTime
 * and seconds.
 */
using System;
using Xunit;

namespace calendar.Tests
{
    public class IOProcessTests
    {
        [Fact]
        public void AFileWrittenReadsBackUntilItsFolderIsEmptied()
        {
            IOProcess.WriteToFile("cal/a.txt", "cal", "x");
            // The read-back ends with a newline, so WriteToFile writes the text as a line.
            Assert.Equal("x" + Environment.NewLine, IOProcess.ReadDataToString("cal/a.txt"));
            IOProcess.DeleteDataFolder("cal");
            Assert.False(IOProcess.store.FileExists("cal/a.txt"));
            Assert.Equal("", IOProcess.ReadDataToString("cal/a.txt"));
        }

        [Fact]
        public void TimeHelpersConvertToAndFromSeconds()
        {
            Assert.InRange((IOProcess.GetDateTime(IOProcess.GetTimeStamp()) - DateTime.Now).Duration().TotalSeconds, 0, 1);
            // An hour ahead reads as 3590 to 3600 seconds, which allows for time passing between
            // the calls.
            Assert.InRange(IOProcess.theTimeSpan(DateTime.Now.AddHours(1)), 3590, 3600);
            Assert.Equal("2.0.0.9", IOProcess.GetVersionNo(2009121002));
        }
    }
}
