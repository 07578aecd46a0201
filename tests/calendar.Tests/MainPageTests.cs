using System;
using System.IO;
using calendar.Localization;
using WindowsPhone;
using Xunit;

namespace calendar.Tests
{
    public class MainPageTests
    {
        [Fact]
        public void StartShowsTodayAndUpdatesTheTile()
        {
            StringWriter output = PhoneRun.Start();
            DateTime today = DateTime.Now;

            string screen = Phone.Screen();
            Assert.Equal(today.Date, PhoneRun.ShownDay());
            Assert.Matches(@"\n\S\S年 \S+月[大小] \S+ \[", screen);
            Assert.Matches(@"\n八字 \S\S \S\S \S\S \S子\n", screen);
            Assert.Matches(@"\n当值太岁 \S+\n\S日冲\S 生年\d+岁（\S\S）  三合\S\S\n", screen);
            Assert.Equal(12, PhoneRun.Periods(screen).Length);
            Assert.Matches(@"Tile: 吉凶时辰 \| " + today.ToString("MMM d, yyyy") + @" \| \S\S年 / \S+月 / \S+ / ", output.ToString());
        }

        [Fact]
        public void GoToDateChecksTheRangeCancelsAndShowsThePickedDay()
        {
            StringWriter output = PhoneRun.Start();
            string today = DateTime.Now.ToString("yyyy-MM-dd");

            Phone.Tap("go to date");
            Assert.Contains("吉凶时辰\ngo to date\ndate: " + today + "\n" + AppResources.notice1TX + "1901-01-1" + AppResources.notice2TX + "2075-12-31"
                + AppResources.notice3TX + "\n \n" + AppResources.noticeCN1TX + "1901-01-1" + AppResources.noticeCN2TX + "2075-12-31" + AppResources.noticeCN3TX, Phone.Screen());
            Phone.Pick(new DateTime(1850, 5, 5));
            Assert.Contains("MessageBox: " + AppResources.outOfRangeWarningTX, output.ToString());
            Assert.Contains("\ndate: " + today + "\n", Phone.Screen());

            Phone.Pick(new DateTime(1988, 8, 8));
            Phone.Tap("cancel");
            Assert.IsType<MainPage>(Phone.Page);
            Assert.Equal(DateTime.Now.Date, PhoneRun.ShownDay());

            Assert.Contains("\n八字 戊辰 己未 乙未 丙子\n", PhoneRun.GoTo(new DateTime(1988, 8, 8)));
        }
    }
}
