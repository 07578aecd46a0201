/*
 * Checks the calendar rules one call at a time: solar terms from returnJieQi, lunar day names from
 * returnDay, and the colours and weekday names that returnDayOfWeek and checkConditionColor give.
 * returnJieQi works against GlobalVariables.jieQiList, so tests clear that list first.
 */
using Xunit;

namespace calendar.Tests
{
    public class CalendarRuleTests
    {
        [Fact]
        public void JanuaryTermsNeedNoEarlierDayShown()
        {
            // Clearing before each lookup shows that both January terms are found with no earlier
            // day's result in the list.
            GlobalVariables.jieQiList.Clear();
            Assert.Equal("    ★ 今日小寒 ★", calendarProcess.returnJieQi("2027-01-5"));
            GlobalVariables.jieQiList.Clear();
            Assert.Equal("    ★ 今日大寒 ★", calendarProcess.returnJieQi("2027-01-20"));
        }

        [Fact]
        public void EachStartDayHasItsTermSet()
        {
            // The list is cleared once only, and the lookups below span several years with no
            // clear between them.
            GlobalVariables.jieQiList.Clear();
            Assert.Equal("    ★ 今日惊蛰 ★", calendarProcess.returnJieQi("2025-03-5"));   // start 3
            Assert.Equal("    ★ 今日惊蛰 ★", calendarProcess.returnJieQi("2024-03-5"));   // start 4, a leap year
            Assert.Equal("    ★ 今日冬至 ★", calendarProcess.returnJieQi("2026-12-22"));  // start 4
            Assert.Equal("    ★ 今日立春 ★", calendarProcess.returnJieQi("1904-02-5"));   // start 5, a leap year
            Assert.Equal("    ★ 今日立春 ★", calendarProcess.returnJieQi("1951-02-5"));   // start 5
            // The eve of the winter solstice term gives an empty string.
            Assert.Equal("", calendarProcess.returnJieQi("2026-12-21"));
        }

        [Fact]
        public void TheFirstFifteenDaysOfMonthOneGetTheYearPrefix()
        {
            // Only days 1 to 15 of lunar month 01 carry the 年 prefix. Day 16 has none, and neither
            // does day 1 of month 02.
            Assert.Equal("年十五", calendarProcess.returnDay("2024-01-15"));
            Assert.Equal("十六", calendarProcess.returnDay("2024-01-16"));
            Assert.Equal("初一", calendarProcess.returnDay("2024-02-1"));
            // An R before the month marks a leap month in the date string.
            Assert.Equal("廿九", calendarProcess.returnDay("2023-R02-29"));
        }

        [Fact]
        public void WeekendsAndRatingsGetTheirColours()
        {
            // For the same Monday, C1 gives a named colour and C2 an ARGB string. Weekend days
            // come back Red, and CN gives the weekday name.
            Assert.Equal("Green", calendarProcess.returnDayOfWeek("2026-12-14", "C1"));
            Assert.Equal("#FF1AAA1A", calendarProcess.returnDayOfWeek("2026-12-14", "C2"));
            Assert.Equal("Red", calendarProcess.returnDayOfWeek("2026-12-19", "C1"));
            Assert.Equal("Red", calendarProcess.returnDayOfWeek("2026-12-20", "C2"));
            Assert.Equal("星期日", calendarProcess.returnDayOfWeek("2026-12-20", "CN"));

            // With C1, each rating has its own colour. With C2, 吉 and 中 give Black and 凶 gives
            // White. An unknown rating gives an empty string.
            Assert.Equal("Green", calendarProcess.checkConditionColor("吉", "C1"));
            Assert.Equal("Black", calendarProcess.checkConditionColor("吉", "C2"));
            Assert.Equal("Yellow", calendarProcess.checkConditionColor("中", "C1"));
            Assert.Equal("Black", calendarProcess.checkConditionColor("中", "C2"));
            Assert.Equal("Red", calendarProcess.checkConditionColor("凶", "C1"));
            Assert.Equal("White", calendarProcess.checkConditionColor("凶", "C2"));
            Assert.Equal("", calendarProcess.checkConditionColor("N", "C1"));
        }
    }
}
