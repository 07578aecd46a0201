/*
 * Drives the whole app through PhoneRun, then reads the main page's text screen and the printed
 * output, which holds tile updates and message boxes. It checks each day's row, the 八字 line, the
 * zodiac sign, the term and the twelve period ratings. Days are reached through the go to date
 * page, by swipes or with the today button. Both ends of the range from 1901-01-01 to 2075-12-31
 * are tested. Each test calls PhoneRun.Start first because the app keeps its state in statics.
 */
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
            // The returned writer collects everything the phone prints, including the tile text
            // and message boxes.
            StringWriter output = PhoneRun.Start();
            DateTime today = DateTime.Now;

            string screen = Phone.Screen();
            Assert.Equal(today.Date, PhoneRun.ShownDay());
            // Today's values change with the date, so these patterns check only the layout: year,
            // lunar month with 大 or 小, day name, then a bracketed colour.
            Assert.Matches(@"\n\S\S年 \S+月[大小] \S+ \[", screen);
            Assert.Matches(@"\n八字 \S\S \S\S \S\S \S子\n", screen);
            Assert.Matches(@"\n当值太岁 \S+\n\S日冲\S 生年\d+岁（\S\S）  三合\S\S\n", screen);
            Assert.Equal(12, PhoneRun.Periods(screen).Length);
            // The tile line carries today's Gregorian date, then the lunar year, month and day.
            Assert.Matches(@"Tile: 吉凶时辰 \| " + today.ToString("MMM d, yyyy") + @" \| \S\S年 / \S+月 / \S+ / ", output.ToString());
        }

        [Fact]
        public void APickedDayShowsItsRowAndTodayBringsTodayBack()
        {
            PhoneRun.Start();

            string screen = PhoneRun.GoTo(new DateTime(2026, 12, 14));
            Assert.Contains("\n丙午年 冬月大 初六 [#FF1AAA1A] 星期一 [#FF1AAA1A]\n八字 丙午 庚子 壬戌 庚子\n人马座\n当值太岁 文哲\n狗日冲龙 生年51岁（丙辰）  三合虎马\n", screen);
            Assert.Equal("凶凶吉凶吉吉凶凶吉吉凶吉", PhoneRun.Periods(screen));

            PhoneRun.GoTo(new DateTime(1988, 8, 8));
            // Moving to another day first makes sure today comes back through the button and not
            // from the start-up display.
            Phone.Tap("today");
            Assert.Equal(DateTime.Now.Date, PhoneRun.ShownDay());
        }

        [Fact]
        public void TheDayAfterALeapMonthFallsInTheNextMonth()
        {
            PhoneRun.Start();

            // This is the last day of a leap second month, and the next day must open month 三
            // rather than repeat the leap month.
            Assert.Contains("\n癸卯年 闰二月小 廿九 [", PhoneRun.GoTo(new DateTime(2023, 4, 19)));
            string screen = PhoneRun.GoTo(new DateTime(2023, 4, 20));
            // On a term day, the term text follows the zodiac sign on the same line.
            Assert.Contains("\n癸卯年 三月小 初一 [#FF1AAA1A] 星期四 [#FF1AAA1A]\n八字 癸卯 丙辰 戊申 壬子\n白羊座    ★ 今日谷雨 ★\n当值太岁 皮时\n猴日冲虎 生年65岁（己亥）  三合鼠龙\n", screen);
            Assert.Equal("吉吉凶凶吉吉凶吉凶凶吉凶", PhoneRun.Periods(screen));
        }

        [Fact]
        public void ATermDaysRowKeepsItsTermForTheTile()
        {
            PhoneRun.Start();

            PhoneRun.GoTo(new DateTime(2027, 1, 5));
            // The row keeps its term in dayList[0].jieQi. A later day without a term must leave it
            // empty, so no term carries over.
            Assert.Equal("    ★ 今日小寒 ★", GlobalVariables.dayList[0].jieQi);
            PhoneRun.GoTo(new DateTime(2026, 12, 14));
            Assert.Equal("", GlobalVariables.dayList[0].jieQi);
        }

        [Fact]
        public void AThirtyFirstAfterLunarDayThirtyCrossesTwoMonths()
        {
            PhoneRun.Start();

            Assert.Contains("\n壬寅年 十月大 初一 [", PhoneRun.GoTo(new DateTime(1902, 10, 31)));
            // the second crossing starts a lunar year, and with it a new year pillar
            Assert.Contains("\n戊寅年 正月大 年初一 [", PhoneRun.GoTo(new DateTime(1938, 1, 31)));
        }

        [Fact]
        public void DragsEastAndWestMoveTheDay()
        {
            PhoneRun.Start();
            PhoneRun.GoTo(new DateTime(1988, 8, 8));

            // A leftward drag moves one day forward and a rightward drag one day back. A mostly
            // horizontal diagonal drag still counts, but a purely vertical drag changes nothing.
            Phone.Swipe(-200, 0);
            Assert.Equal(new DateTime(1988, 8, 9), PhoneRun.ShownDay());
            Phone.Swipe(200, 0);
            Assert.Equal(new DateTime(1988, 8, 8), PhoneRun.ShownDay());
            Phone.Swipe(150, -40);
            Assert.Equal(new DateTime(1988, 8, 7), PhoneRun.ShownDay());
            Phone.Swipe(-150, 40);
            Assert.Equal(new DateTime(1988, 8, 8), PhoneRun.ShownDay());
            Phone.Swipe(0, 120);
            Assert.Equal(new DateTime(1988, 8, 8), PhoneRun.ShownDay());
        }

        [Fact]
        public void DragsPastEitherEndShowTheMessageAndKeepTheDay()
        {
            StringWriter output = PhoneRun.Start();

            PhoneRun.GoTo(new DateTime(2075, 12, 30));
            Phone.Swipe(-200, 0);
            Assert.Equal(new DateTime(2075, 12, 31), PhoneRun.ShownDay());
            Assert.Contains("\n乙未年 冬月小 廿四 [#FF1AAA1A] 星期二 [#FF1AAA1A]\n八字 乙未 戊子 丙申 戊子\n山羊座\n当值太岁 杨仙\n", Phone.Screen());
            // Reaching the last day raises no message. Only the drag past it does, and the day
            // stays put.
            Assert.DoesNotContain(AppResources.outOfRangeWarningTX, output.ToString());
            Phone.Swipe(-200, 0);
            Assert.Contains("MessageBox: " + AppResources.outOfRangeWarningTX, output.ToString());
            Assert.Equal(new DateTime(2075, 12, 31), PhoneRun.ShownDay());
            Phone.Swipe(200, 0);
            Assert.Equal(new DateTime(2075, 12, 30), PhoneRun.ShownDay());

            // Clearing the captured output lets the next check see only a message raised at the
            // start of the range.
            output.GetStringBuilder().Clear();
            Assert.Contains("\n庚子年 冬月小 十一 [#FF1AAA1A] 星期二 [#FF1AAA1A]\n八字 庚子 戊子 己卯 甲子\n山羊座\n当值太岁 虞起\n兔日冲鸡 生年34岁（丁卯）  三合猪羊\n",
                PhoneRun.GoTo(new DateTime(1901, 1, 1)));
            Phone.Swipe(200, 0);
            Assert.Contains("MessageBox: " + AppResources.outOfRangeWarningTX, output.ToString());
            Assert.Equal(new DateTime(1901, 1, 1), PhoneRun.ShownDay());
            Phone.Swipe(-200, 0);
            Assert.Equal(new DateTime(1901, 1, 2), PhoneRun.ShownDay());
        }

        [Fact]
        public void GoToDateChecksTheRangeCancelsAndShowsThePickedDay()
        {
            StringWriter output = PhoneRun.Start();
            string today = DateTime.Now.ToString("yyyy-MM-dd");

            Phone.Tap("go to date");
            // The page opens on today's date and shows the range notice in both languages.
            Assert.Contains("吉凶时辰\ngo to date\ndate: " + today + "\n" + AppResources.notice1TX + "1901-01-1" + AppResources.notice2TX + "2075-12-31"
                + AppResources.notice3TX + "\n \n" + AppResources.noticeCN1TX + "1901-01-1" + AppResources.noticeCN2TX + "2075-12-31" + AppResources.noticeCN3TX, Phone.Screen());
            Phone.Pick(new DateTime(1850, 5, 5));
            Assert.Contains("MessageBox: " + AppResources.outOfRangeWarningTX, output.ToString());
            // A rejected pick leaves the picker on today's date.
            Assert.Contains("\ndate: " + today + "\n", Phone.Screen());

            Phone.Pick(new DateTime(1988, 8, 8));
            // Cancel returns to the main page without moving to the picked day.
            Phone.Tap("cancel");
            Assert.IsType<MainPage>(Phone.Page);
            Assert.Equal(DateTime.Now.Date, PhoneRun.ShownDay());

            // The same day works when it is confirmed with done.
            Assert.Contains("\n八字 戊辰 己未 乙未 丙子\n", PhoneRun.GoTo(new DateTime(1988, 8, 8)));
        }
    }
}
