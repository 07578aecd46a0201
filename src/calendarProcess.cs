/*
 * Parses three XML tables held as strings in GlobalVariables into lists, then builds the record
 * for the selected date. putCalendarDataToList calls the pillar, solar-term, zodiac, week-day and
 * clash helpers, gathers their strings into one calendarClass, and joins it on riZhu with its row
 * of the hour table. GlobalVariables.dayList then holds the day plus twelve hour labels and their
 * colours. putTimeGoodBadToList and putRefMthDataToList must run first. GlobalVariables.checkDT
 * must hold the same day as checkDate, because some helpers read one and some read the other.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System;

namespace calendar
{
    /// <summary>
    /// Static helpers that turn the selected Western date (GlobalVariables.checkDate, "yyyy-MM-d")
    /// and its Chinese date (GlobalVariables.cDate) into display strings. Many of them also write
    /// the plain pillar text into GlobalVariables, so the order in which they are called matters.
    /// </summary>
    public class calendarProcess
    {
        /// <summary>
        /// Parses the XML text in GlobalVariables.timeGBData and replaces
        /// GlobalVariables.timeGoodBadList with one calendarClass per GBD element, found at any
        /// depth. Each row keeps its riZhu key, its ts value as taisui, and twelve hour labels GB01
        /// to GB12, each paired with a C1 and a C2 colour name from checkConditionColor. This list
        /// must be loaded before putCalendarDataToList, because returnTaiSui and
        /// mergeTimeGoodBadwithSelectedDate both look rows up by riZhu.
        /// </summary>
        public static void putTimeGoodBadToList()
        {
            StreamReader sr = IOProcess.ConvertStringToStream(GlobalVariables.timeGBData);
            XDocument xmlTimeGB = XDocument.Load(sr);
            // The query is deferred and runs at ToList. If any named child is missing, Element
            // returns null and reading Value throws NullReferenceException, so every GBD element
            // needs all fourteen children: riZhu, ts and GB01 to GB12.
            List<calendarClass> gbs = (from query in xmlTimeGB.Descendants("GBD")

                                       select new calendarClass()
                              {
                                  // Each label is read three times: once as text, once through the
                                  // C1 mapping (吉 Green, 中 Yellow, 凶 Red) and once through the C2
                                  // mapping (吉 and 中 Black, 凶 White). A label outside those three
                                  // stores empty colour strings.
                                  riZhu = query.Element("riZhu").Value,
                                  taisui = query.Element("ts").Value,
                                  gb01 = query.Element("GB01").Value,
                                  gb02 = query.Element("GB02").Value,
                                  gb03 = query.Element("GB03").Value,
                                  gb04 = query.Element("GB04").Value,
                                  gb05 = query.Element("GB05").Value,
                                  gb06 = query.Element("GB06").Value,
                                  gb07 = query.Element("GB07").Value,
                                  gb08 = query.Element("GB08").Value,
                                  gb09 = query.Element("GB09").Value,
                                  gb10 = query.Element("GB10").Value,
                                  gb11 = query.Element("GB11").Value,
                                  gb12 = query.Element("GB12").Value,
                                  gb01c = checkConditionColor(query.Element("GB01").Value, "C1"),
                                  gb02c = checkConditionColor(query.Element("GB02").Value, "C1"),
                                  gb03c = checkConditionColor(query.Element("GB03").Value, "C1"),
                                  gb04c = checkConditionColor(query.Element("GB04").Value, "C1"),
                                  gb05c = checkConditionColor(query.Element("GB05").Value, "C1"),
                                  gb06c = checkConditionColor(query.Element("GB06").Value, "C1"),
                                  gb07c = checkConditionColor(query.Element("GB07").Value, "C1"),
                                  gb08c = checkConditionColor(query.Element("GB08").Value, "C1"),
                                  gb09c = checkConditionColor(query.Element("GB09").Value, "C1"),
                                  gb10c = checkConditionColor(query.Element("GB10").Value, "C1"),
                                  gb11c = checkConditionColor(query.Element("GB11").Value, "C1"),
                                  gb12c = checkConditionColor(query.Element("GB12").Value, "C1"),
                                  gb01tc = checkConditionColor(query.Element("GB01").Value, "C2"),
                                  gb02tc = checkConditionColor(query.Element("GB02").Value, "C2"),
                                  gb03tc = checkConditionColor(query.Element("GB03").Value, "C2"),
                                  gb04tc = checkConditionColor(query.Element("GB04").Value, "C2"),
                                  gb05tc = checkConditionColor(query.Element("GB05").Value, "C2"),
                                  gb06tc = checkConditionColor(query.Element("GB06").Value, "C2"),
                                  gb07tc = checkConditionColor(query.Element("GB07").Value, "C2"),
                                  gb08tc = checkConditionColor(query.Element("GB08").Value, "C2"),
                                  gb09tc = checkConditionColor(query.Element("GB09").Value, "C2"),
                                  gb10tc = checkConditionColor(query.Element("GB10").Value, "C2"),
                                  gb11tc = checkConditionColor(query.Element("GB11").Value, "C2"),
                                  gb12tc = checkConditionColor(query.Element("GB12").Value, "C2")
                              }).ToList();

            // Assigning the new list replaces the old one, so calling this again reloads the table
            // rather than appending to it.
            GlobalVariables.timeGoodBadList = gbs;
        }
        /// <summary>
        /// Parses GlobalVariables.g2cRefData and replaces GlobalVariables.g2cList with one
        /// mthRefrence per dates element, holding that element's gDate and cDate text as strings.
        /// </summary>
        public static void putG2CMthDataToList()
        {
            StreamReader sr = IOProcess.ConvertStringToStream(GlobalVariables.g2cRefData);
            XDocument xmlRef = XDocument.Load(sr);

            // Deferred like the other loaders: a dates element without a gDate or cDate child
            // makes ToList below throw NullReferenceException.
            var xmlmthRef =
                from query in xmlRef.Descendants("dates")
                select new mthRefrence
                {
                    gDate = query.Element("gDate").Value,
                    cDate = query.Element("cDate").Value
                };
            GlobalVariables.g2cList = xmlmthRef.ToList();
        }
        /// <summary>
        /// Parses GlobalVariables.cMthData and replaces GlobalVariables.mthRef with one mthRefrence
        /// per Mth element. cDate is the month key and cDay is the bS value as a number.
        /// matchCMonth reads this list to tell a 30-day month from any other, so the list must be
        /// loaded before putCalendarDataToList.
        /// </summary>
        public static void putRefMthDataToList()
        {
            StreamReader sr = IOProcess.ConvertStringToStream(GlobalVariables.cMthData);
            XDocument xmlRef = XDocument.Load(sr);

            var xmlmthRef =
                from query in xmlRef.Descendants("Mth")
                select new mthRefrence
                {
                    // Convert.ToInt16 throws FormatException for bS text that is not a whole
                    // number and OverflowException outside the Int16 range. Either error surfaces
                    // when ToList runs the query.
                    cDate = query.Element("cDate").Value,
                    cDay = Convert.ToInt16(query.Element("bS").Value)
                };
            GlobalVariables.mthRef = xmlmthRef.ToList();
        }

        /// <summary>
        /// Builds the month label for a Chinese date string. The label is an optional 闰 when the
        /// date holds "R", then the month name from GlobalFixValue.cmonths, then 大 when the month's
        /// mthRef entry has cDay 30 and 小 for any other count. For "2012-04-15" the key is
        /// "2012-04" and the name is cmonths[3]; a 30-day entry gives that name followed by 大.
        /// </summary>
        public static string matchCMonth(string theDate)
        {
            string checkDate = theDate;
            // Without an "R" the lookup key is the first seven characters, in the form "yyyy-MM".
            string mthDate = theDate.Substring(0, 7);
            string l_m1 = "小";
            string l_m2 = "";
            int theMth = 0;
            // With an "R" the key is the first eight characters, so it includes the R. The month
            // number is still read from the string with R removed. A leap month and the regular
            // month with the same number therefore share a name but use different mthRef entries.
            if (theDate.Contains("R"))
            {
                checkDate = theDate.Replace("R", "");
                mthDate = theDate.Substring(0, 8);
                l_m2 = "闰";
            }
            // The month must be at least 1. A month of 0 gives index -1 into cmonths, which
            // throws.
            theMth = Convert.ToInt16(checkDate.Substring(5, 2));
            l_m2 = l_m2 + GlobalFixValue.cmonths[theMth - 1];
            // If no mthRef entry has this key, the list is empty and mthRef[0] throws
            // ArgumentOutOfRangeException. When several entries match, only the first is used.
            List<mthRefrence> mthRef = (from L1 in GlobalVariables.mthRef where L1.cDate == mthDate select L1).ToList();
            if (mthRef[0].cDay == 30)
            {
                l_m1 = "大";
            }
            l_m2 = l_m2 + l_m1;
            return l_m2;
        }
        /// <summary>
        /// Fills the single day record for GlobalVariables.checkDate, which is Western and unpadded
        /// "yyyy-MM-d", and GlobalVariables.cDate, which is Chinese. It then merges that record
        /// with its row of the hour table and leaves the result in GlobalVariables.dayList. The
        /// hour pillar, the zodiac sign and the clash line read GlobalVariables.checkDT rather than
        /// checkDate, so both must describe the same day.
        /// </summary>
        public static void putCalendarDataToList()
        {
            string jieQi = returnJieQi(GlobalVariables.checkDate);   // the banner for stars12 and the tile
            // Object-initializer assignments run in the order written, and today8Words depends on
            // that order. The nianZhu, yueZhu, riZhu and shiZhu calls write
            // GlobalVariables.nianZhu, yueZhu, riZhu and shiZhu before today8Words reads them;
            // moving today8Words higher would pick up old or empty pillars. gDay loses any leading
            // zero through Convert.ToInt16, so "09" becomes "9". cYear and taisui call
            // returnNianZhu again, which rewrites nianZhu with the same value.
            calendarClass tempItem = new calendarClass()
            {
                gDate = GlobalVariables.checkDate,
                gYearMonthLabel = GlobalVariables.checkDate.Substring(0, 7).Replace("-", "."),
                gMonth = GlobalFixValue.gMonths[Convert.ToInt16(GlobalVariables.checkDate.Substring(0, 7).Substring(5, 2)) - 1],
                gDay = Convert.ToInt16(GlobalVariables.checkDate.Substring(8)).ToString(),
                gDayOfWeek = returnDayOfWeek(GlobalVariables.checkDate, "EN"),
                cDate = GlobalVariables.cDate,
                cMonth = matchCMonth(GlobalVariables.cDate),
                nianZhu = returnNianZhu(GlobalVariables.cDate),
                yueZhu = returnYueZhu(GlobalVariables.cDate),
                riZhu = returnRiZhu(GlobalVariables.checkDate, "RZ"),
                shiZhu = returnRiZhu(GlobalVariables.checkDate, "SZ"),
                today8Words = calendar.Localization.AppResources.today8words + " " + GlobalVariables.nianZhu + " " + GlobalVariables.yueZhu + " " + GlobalVariables.riZhu + " " + GlobalVariables.shiZhu,
                cYear = returnNianZhu(GlobalVariables.cDate).Replace(" ", "") + "年",
                cDay = returnDay(GlobalVariables.cDate),
                cDayOfWeek = returnDayOfWeek(GlobalVariables.checkDate, "CN"),
                stars12 = return12Stars() + jieQi,
                jieQi = jieQi,
                taisui = "当值太岁 " + returnTaiSui(returnNianZhu(GlobalVariables.cDate)),
                againt = returnRiZhu(GlobalVariables.checkDate, "C"),
                labelColor1 = returnDayOfWeek(GlobalVariables.checkDate, "C1"),
                labelColor2 = returnDayOfWeek(GlobalVariables.checkDate, "C2")
            };
            // At this point GlobalVariables.nianZhu holds the birth-year pillar, not the current
            // year's. The againt field reaches returnAgaint, which calls returnNianZhu for a
            // computed year; today8Words was built before that write. Clear then Add give the
            // merge a left side of exactly one item.
            GlobalVariables.dayList.Clear();
            GlobalVariables.dayList.Add(tempItem);
            // The merge keeps the day only if timeGoodBadList has a row whose riZhu equals the
            // spaced day pillar from returnRiZhu: stem, one space, branch. With no such row
            // dayList ends up empty, and with several matching rows it holds one item per row.
            mergeTimeGoodBadwithSelectedDate();
            // These two fixed bounds are written after the merge, on every call.
            GlobalVariables.minValue = new DateTime(1901, 1, 1);
            GlobalVariables.maxValue = new DateTime(2075, 12, 31);
        }
        /// <summary>
        /// Works out the hour pillar. It combines the time of day in GlobalVariables.checkDT with
        /// theIndex, the day-stem index that returnRiZhu passes in. It picks the branch index di
        /// from the two-hour span, then the stem index tian from the day stem. It stores the
        /// unspaced pair in GlobalVariables.shiZhu and returns the pair with a space between.
        /// </summary>
        public static string returnShiZhu(int theIndex)
        {
            int di = 0;
            int tian = 0;
            // Each block below covers one two-hour span, measured in seconds since midnight, with
            // whole-minute edges; for example 3660..10800 is 01:01 to 03:00.
            double TotalSecs = GlobalVariables.checkDT.TimeOfDay.TotalSeconds;
            // The midnight span wraps past the end of the day, so it is tested as two ranges:
            // 82860 to 86340 (23:01 to 23:59) and 0 to 3600 (00:00 to 01:00). A time between
            // whole-minute edges, such as 3630 seconds or any second after 86340, matches no block
            // below and leaves di at 0.
            if ((TotalSecs >= 82860 & TotalSecs <= 86340) || (TotalSecs >= 0 & TotalSecs <= 3600))
            {
                di = 3;
            }
            // Each later block covers the two hours that end on an even hour, so di runs 4, 5, 6
            // ... 11 and then 0, 1, 2 as the day goes on. For example, 18:30 is 66600 seconds,
            // which falls in 61260 to 68400 and gives di 0.
            if (TotalSecs >= 3660 & TotalSecs <= 10800)
            {
                di = 4;
            }
            if (TotalSecs >= 10860 & TotalSecs <= 18000)
            {
                di = 5;
            }
            if (TotalSecs >= 18060 & TotalSecs <= 25200)
            {
                di = 6;
            }
            if (TotalSecs >= 25260 & TotalSecs <= 32400)
            {
                di = 7;
            }
            if (TotalSecs >= 32460 & TotalSecs <= 39600)
            {
                di = 8;
            }
            if (TotalSecs >= 39660 & TotalSecs <= 46800)
            {
                di = 9;
            }
            if (TotalSecs >= 46860 & TotalSecs <= 54000)
            {
                di = 10;
            }
            if (TotalSecs >= 54060 & TotalSecs <= 61200)
            {
                di = 11;
            }
            if (TotalSecs >= 61260 & TotalSecs <= 68400)
            {
                di = 0;
            }
            if (TotalSecs >= 68460 & TotalSecs <= 75600)
            {
                di = 1;
            }
            if (TotalSecs >= 75660 & TotalSecs <= 82800)
            {
                di = 2;
            }
            // Day stems whose indexes differ by five share one rule. The rule fixes the stem of
            // the midnight span (di 3) and adds one for each later span, in the order di 3, 4 ...
            // 11, 0, 1, 2, wrapping from 9 to 0. The midnight stem is 3 for day stems 3 or 8, 5
            // for 4 or 9, 7 for 0 or 5, 9 for 1 or 6, and 1 for 2 or 7.
            if (theIndex == 3 || theIndex == 8)
            {
                if (di >= 3 && di <= 9)
                {
                    // Example for day stem 3: di 10 gives tian 0, and di 1 gives tian 3.
                    tian = di;
                }
                if (di >= 10 && di <= 11)
                {
                    tian = di - 10;
                }
                if (di >= 0 && di <= 2)
                {
                    tian = di + 2;
                }
            }
            if (theIndex == 4 || theIndex == 9)
            {
                // Example for day stem 4: di 8 gives tian 0, and di 2 gives tian 6.
                if (di >= 3 && di <= 7)
                {
                    tian = di + 2;
                }
                if (di >= 8 && di <= 11)
                {
                    tian = di - 8;
                }
                if (di >= 0 && di <= 2)
                {
                    tian = di + 4;
                }
            }
            if (theIndex == 5 || theIndex == 0)
            {
                if (di >= 3 && di <= 5)
                {
                    tian = di + 4;
                }
                if (di >= 6 && di <= 11)
                {
                    tian = di - 6;
                }
                if (di >= 0 && di <= 2)
                {
                    tian = di + 6;
                }
            }
            if (theIndex == 1 || theIndex == 6)
            {
                // This rule wraps past 9 on both sides of the run, so di 3 (stem 9) and di 2 (stem
                // 0) are set on their own. Example: di 4 gives tian 0, and di 1 gives tian 9.
                if (di >= 4 && di <= 11)
                {
                    tian = di - 4;
                }
                if (di >= 0 && di <= 1)
                {
                    tian = di + 8;
                }
                if (di == 2)
                {
                    tian = 0;
                }
                if (di == 3)
                {
                    tian = 9;
                }
            }
            if (theIndex == 2 || theIndex == 7)
            {
                // Here di 0 to 2 keep their own number as the stem, so di 2 gives tian 2. Every
                // theIndex from 0 to 9 falls into exactly one of the five pairs; a value outside
                // that range leaves tian at 0.
                if (di >= 3 && di <= 11)
                {
                    tian = di - 2;
                }
                if (di >= 0 && di <= 2)
                {
                    tian = di;
                }
            }
            // tian is always 0 to 9 and di is always 0 to 11, so both lookups stay inside the ten
            // stems and twelve branches.
            string tianGanSide = GlobalFixValue.tiangan[tian];
            string diZhiSide = GlobalFixValue.dizhi[di];
            GlobalVariables.shiZhu = tianGanSide + diZhiSide;
            return tianGanSide + " " + diZhiSide;
        }

        /// <summary>
        /// Returns the taisui text of the first timeGoodBadList row whose riZhu equals theNianZhu.
        /// putCalendarDataToList passes the spaced year pillar, so the table's keys must use the
        /// same stem-space-branch form. With no matching row tempItem is empty, and tempItem[0]
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static string returnTaiSui(string theNianZhu)
        {
            List<calendarClass> tempItem = (from L1 in GlobalVariables.timeGoodBadList where L1.riZhu == theNianZhu select new calendarClass { taisui = L1.taisui }).ToList();
            return tempItem[0].taisui;
        }
        /// <summary>
        /// Inner-joins GlobalVariables.dayList with timeGoodBadList on riZhu and replaces dayList
        /// with the result. Each output item keeps every field of the day item and takes the twelve
        /// hour labels and both colour sets from the matching table row. A day with no matching row
        /// drops out, and a key that appears in several rows gives one item per row.
        /// </summary>
        public static void mergeTimeGoodBadwithSelectedDate()
        {
            var rows = from L1 in GlobalVariables.dayList
                       join L2 in GlobalVariables.timeGoodBadList on L1.riZhu equals L2.riZhu
                       select new calendarClass()
                       {
                           // Every field except the hour labels and colours comes from L1. taisui
                           // is also taken from L1, so it keeps the label built in
                           // putCalendarDataToList rather than the table's raw value.
                           gDate = L1.gDate,
                           gYearMonthLabel = L1.gYearMonthLabel,
                           gMonth = L1.gMonth,
                           gDay = L1.gDay,
                           gDayOfWeek = L1.gDayOfWeek,
                           cDate = L1.cDate,
                           cMonth = L1.cMonth,
                           nianZhu = L1.nianZhu,
                           yueZhu = L1.yueZhu,
                           riZhu = L1.riZhu,
                           shiZhu = L1.shiZhu,
                           today8Words = L1.today8Words,
                           cYear = L1.cYear,
                           cDay = L1.cDay,
                           cDayOfWeek = L1.cDayOfWeek,
                           stars12 = L1.stars12,
                           jieQi = L1.jieQi,
                           againt = L1.againt,
                           labelColor1 = L1.labelColor1,
                           labelColor2 = L1.labelColor2,
                           taisui = L1.taisui,
                           gb01 = L2.gb01,
                           gb02 = L2.gb02,
                           gb03 = L2.gb03,
                           gb04 = L2.gb04,
                           gb05 = L2.gb05,
                           gb06 = L2.gb06,
                           gb07 = L2.gb07,
                           gb08 = L2.gb08,
                           gb09 = L2.gb09,
                           gb10 = L2.gb10,
                           gb11 = L2.gb11,
                           gb12 = L2.gb12,
                           gb01c = L2.gb01c,
                           gb02c = L2.gb02c,
                           gb03c = L2.gb03c,
                           gb04c = L2.gb04c,
                           gb05c = L2.gb05c,
                           gb06c = L2.gb06c,
                           gb07c = L2.gb07c,
                           gb08c = L2.gb08c,
                           gb09c = L2.gb09c,
                           gb10c = L2.gb10c,
                           gb11c = L2.gb11c,
                           gb12c = L2.gb12c,
                           gb01tc = L2.gb01tc,
                           gb02tc = L2.gb02tc,
                           gb03tc = L2.gb03tc,
                           gb04tc = L2.gb04tc,
                           gb05tc = L2.gb05tc,
                           gb06tc = L2.gb06tc,
                           gb07tc = L2.gb07tc,
                           gb08tc = L2.gb08tc,
                           gb09tc = L2.gb09tc,
                           gb10tc = L2.gb10tc,
                           gb11tc = L2.gb11tc,
                           gb12tc = L2.gb12tc
                       };
            // ToList runs the deferred join here, reading the old dayList before the variable is
            // reassigned to the new list.
            GlobalVariables.dayList = rows.ToList();
        }

        /// <summary>
        /// Builds the year pillar from the first four characters of theDate; nothing after them is
        /// read, which lets returnAgaint pass a built string. The stem comes from the year's last
        /// digit: digits 1 to 9 give index digit − 1, and 0 gives index 9. The branch is (year − 1)
        /// % 12. For 2012, the stem index is 1 and the branch index is 2011 % 12 = 7. The method
        /// writes the unspaced pillar to GlobalVariables.nianZhu and returns the spaced one.
        /// </summary>
        public static string returnNianZhu(string theDate)
        {
            string ret = "";
            string l_year = theDate.Substring(0, 4);
            int l_tIdx = Convert.ToInt16(theDate.Substring(3, 1));
            // Example: 2010 ends in 0, so l_tIdx becomes 10 and the stem is tiangan[9].
            if (l_tIdx == 0)
            {
                l_tIdx = 10;
            }
            string tianGanSide = GlobalFixValue.tiangan[l_tIdx - 1];
            int l_diIdx = (Convert.ToInt16(l_year) - 1) % 12;
            string diZhiSide = GlobalFixValue.dizhi[l_diIdx];
            GlobalVariables.nianZhu = tianGanSide + diZhiSide;
            ret = tianGanSide + " " + diZhiSide;
            return ret;
        }
        /// <summary>
        /// Builds the month pillar by counting months from GlobalFixValue.referenceMonth, read as
        /// "yyyy-MM". Stem and branch then advance together, one step per month. The method writes
        /// the unspaced pillar to GlobalVariables.yueZhu and returns the spaced one.
        /// </summary>
        public static string returnYueZhu(string theDate)
        {
            // Removing R gives a leap month the same pillar as the regular month that has the same
            // number.
            theDate = theDate.Replace("R", "");
            string ret = "";
            int l_ref_year = Convert.ToInt16(GlobalFixValue.referenceMonth.Substring(0, 4));
            int l_ref_month = Convert.ToInt16(GlobalFixValue.referenceMonth.Substring(5, 2));
            int l_c_year = Convert.ToInt16(theDate.Substring(0, 4));
            int l_c_month = Convert.ToInt16(theDate.Substring(5, 2));

            // m counts months from the reference month, with every year counted as twelve. A date
            // fourteen months after the reference gives m = 14, stem index 17 % 10 = 7 and branch
            // index 17 % 12 = 5.
            int m = ((l_c_year - l_ref_year) * 12 + l_c_month) - l_ref_month;

            // C# % keeps the sign of its left operand, so m + 3 must not be negative. A month more
            // than three before the reference would give a negative index and throw.
            int t = (m + 3) % 10;
            string tianGanSide = GlobalFixValue.tiangan[t];
            int d = (m + 3) % 12;
            string diZhiSide = GlobalFixValue.dizhi[d];
            GlobalVariables.yueZhu = tianGanSide + diZhiSide;
            ret = tianGanSide + " " + diZhiSide;
            return ret;
        }
        /// <summary>
        /// Builds the day pillar from the whole number of days between GlobalFixValue.referenceDay
        /// and theDate. theType selects the output. "RZ" returns the spaced pillar and writes the
        /// unspaced one to GlobalVariables.riZhu. "C" returns returnAgaint's clash line for the
        /// branch index. "SZ" returns the hour pillar from returnShiZhu for the stem index. Any
        /// other type returns "".
        /// </summary>
        public static string returnRiZhu(string theDate, string theType)
        {
            string ret = "";
            int l_c_year = Convert.ToInt16(theDate.Substring(0, 4));
            int l_c_month = Convert.ToInt16(theDate.Substring(5, 2));
            // Substring(8) takes everything after "yyyy-MM-", so both one-digit and two-digit days
            // parse, as in "2012-02-4".
            int l_c_day = Convert.ToInt16(theDate.Substring(8));
            DateTime l_newDate = new DateTime(l_c_year, l_c_month, l_c_day, 0, 0, 0);
            TimeSpan diffDay = l_newDate - GlobalFixValue.referenceDay;
            // Convert.ToInt64 rounds TotalDays to the nearest whole number. A day 100 days after
            // the reference gives t = 103 % 10 = 3 and d = 103 % 12 = 7. A day more than three
            // days before the reference makes idx + 3 negative; the remainder is then negative and
            // the lookup throws.
            Int64 idx = Convert.ToInt64(diffDay.TotalDays);
            int t = Convert.ToInt16((idx + 3) % 10);
            string tianGanSide = GlobalFixValue.tiangan[t];
            int d = Convert.ToInt16((idx + 3) % 12);
            string diZhiSide = GlobalFixValue.dizhi[d];
            if (theType == "RZ")
            {
                ret = tianGanSide + " " + diZhiSide;
                GlobalVariables.riZhu = tianGanSide + diZhiSide;
            }
            if (theType == "C")
            {
                ret = returnAgaint(d);
            }
            if (theType == "SZ")
            {
                ret = returnShiZhu(t);
            }
            return ret;
        }
        /// <summary>
        /// Returns the Chinese day name from GlobalFixValue.cdays for a Chinese date string. Days 1
        /// to 15 of month 1 get 年 in front. For "2012-01-05" the result is 年 followed by cdays[4].
        /// </summary>
        public static string returnDay(string theDate)
        {
            string ret = "";
            int l_c_month, l_c_day;
            if (theDate.Contains("R"))
            {
                string newDt = theDate.Replace("R", "");
                l_c_month = Convert.ToInt16(newDt.Substring(5, 2));
                // The R adds one character before the day, so the day is read from the original
                // string at index 9. The month is read from the stripped copy.
                l_c_day = Convert.ToInt16(theDate.Substring(9));
                ret = GlobalFixValue.cdays[l_c_day - 1];
            }
            else
            {
                l_c_month = Convert.ToInt16(theDate.Substring(5, 2));
                l_c_day = Convert.ToInt16(theDate.Substring(8));
                ret = GlobalFixValue.cdays[l_c_day - 1];
            }
            // The test uses the month number after R is removed, so a leap month numbered 1 also
            // gets the 年 prefix.
            if (l_c_month == 1 && l_c_day <= 15)
            {
                ret = "年" + ret;
            }
            return ret;
        }
        /// <summary>
        /// Picks the label for one of twelve hours from theList, a string of one-character labels.
        /// theTime "T01" to "T12" selects character index 0 to 11. theCheck then chooses what to
        /// return: "T" returns the label, "C" its C1 colour and "C2" its C2 colour.
        /// </summary>
        public static string returnTimeCondition(string theList, string theTime, string theCheck)
        {
            string ret = "";
            string m1 = "";
            string m2 = "";
            string m3 = "";
            // A list containing "N" anywhere is treated as having no labels. Both colours become
            // White and ret becomes a single space, which is what any theCheck other than T, C or
            // C2 returns. "T" still returns the empty m1.
            if (theList.Contains("N"))
            {
                m2 = "White";
                m3 = "White";
                ret = " ";
            }
            else
            {
                // Example: for a theList starting "吉凶", T02 picks "凶", so "C" returns Red and "C2"
                // returns White. An unknown theTime leaves all three values empty. A theList
                // shorter than the chosen index plus one throws ArgumentOutOfRangeException.
                if (theTime == "T01")
                {
                    m1 = theList.Substring(0, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T02")
                {
                    m1 = theList.Substring(1, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T03")
                {
                    m1 = theList.Substring(2, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T04")
                {
                    m1 = theList.Substring(3, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T05")
                {
                    m1 = theList.Substring(4, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T06")
                {
                    m1 = theList.Substring(5, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T07")
                {
                    m1 = theList.Substring(6, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T08")
                {
                    m1 = theList.Substring(7, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T09")
                {
                    m1 = theList.Substring(8, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T10")
                {
                    m1 = theList.Substring(9, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T11")
                {
                    m1 = theList.Substring(10, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
                if (theTime == "T12")
                {
                    m1 = theList.Substring(11, 1);
                    m2 = checkConditionColor(m1, "C1");
                    m3 = checkConditionColor(m1, "C2");
                }
            }
            if (theCheck == "T")
            {
                ret = m1;
            }
            if (theCheck == "C")
            {
                ret = m2;
            }
            if (theCheck == "C2")
            {
                ret = m3;
            }
            return ret;
        }
        /// <summary>
        /// Names the Western zodiac sign from the day of the year of GlobalVariables.checkDT. The
        /// ranges are fixed day numbers, so in a leap year every boundary after February falls one
        /// calendar day earlier. Together the ranges cover days 1 to 366, so some name is always
        /// returned. Example: day 100 gives 白羊座.
        /// </summary>
        public static string return12Stars()
        {
            string ret = "";
            int doy = GlobalVariables.checkDT.DayOfYear;
            if (doy >= 21 && doy <= 50) { ret = "水瓶座"; }
            if (doy >= 51 && doy <= 80) { ret = "双鱼座"; }
            if (doy >= 81 && doy <= 110) { ret = "白羊座"; }
            if (doy >= 111 && doy <= 141) { ret = "金牛座"; }
            if (doy >= 142 && doy <= 173) { ret = "双子座"; }
            if (doy >= 174 && doy <= 204) { ret = "巨蟹座"; }
            if (doy >= 205 && doy <= 235) { ret = "狮子座"; }
            if (doy >= 236 && doy <= 266) { ret = "处女座"; }
            if (doy >= 267 && doy <= 297) { ret = "天平座"; }
            if (doy >= 298 && doy <= 326) { ret = "天蝎座"; }
            if (doy >= 327 && doy <= 355) { ret = "人马座"; }
            // && binds tighter than ||, so this condition is two ranges, 356 to 366 and 1 to 20,
            // covering the turn of the year.
            if (doy >= 356 && doy <= 366 || doy >= 1 && doy <= 20) { ret = "山羊座"; }
            return ret;
        }


        /// <summary>
        /// Gives the solar-term banner for theDate, or "" when no term falls on it. It first
        /// appends the 24 terms of the set that holds theDate to GlobalVariables.jieQiList: a
        /// year's set runs from its February to the next January. The list is never cleared
        /// here, so it grows with each call, and a repeated entry does not change the result
        /// because only the first match is used.
        /// </summary>
        public static string returnJieQi(string theDate)
        {
            string ret = "";
            int l_year = Convert.ToInt16(theDate.Substring(0, 4));
            int l_month = Convert.ToInt16(theDate.Substring(5, 2));
            if (l_month == 1)
            {
                l_year -= 1;    // 小寒 and 大寒 stand in the previous year's set
            }
            // start estimates the February day of 立春 from the year: A1 = floor(year × 0.2422 +
            // 4.475), and A2 = floor(year / 4 − 15) with integer division. For 2012, A1 =
            // floor(491.7814) = 491 and A2 = 503 − 15 = 488, so start is 3; the leap year then
            // raises it to 4.
            double A1 = Math.Floor(l_year * 0.2422 + 4.475);
            double A2 = Math.Floor((double)(l_year / 4 - 15));
            int start = Convert.ToInt16(A1 - A2);
            // The leap test is on l_year, the year whose February opens the set, even for the two
            // January terms dated l_year + 1.
            if (DateTime.IsLeapYear(l_year))
            {
                start += 1;
            }
            // Each branch writes all twenty-four terms as fixed day offsets from start. start 3
            // has a single table, while start 4 and start 5 each choose a table by whether l_year
            // is a leap year. Any other value of start adds nothing, and the lookup below can then
            // match only entries left by earlier calls.
            if (start == 3)
            {
                // Every term date is built without zero padding, such as "2012-02-4", the same
                // "yyyy-MM-d" form as checkDate.
                var l1 = new calendarClass() { jieQi = "立春", gDate = l_year + "-02-" + start };
                var l2 = new calendarClass() { jieQi = "雨水", gDate = l_year + "-02-" + (start + 15) };
                var l3 = new calendarClass() { jieQi = "惊蛰", gDate = l_year + "-03-" + (start + 2) };
                var l4 = new calendarClass() { jieQi = "春分", gDate = l_year + "-03-" + (start + 17) };
                var l5 = new calendarClass() { jieQi = "清明", gDate = l_year + "-04-" + (start + 1) };
                var l6 = new calendarClass() { jieQi = "谷雨", gDate = l_year + "-04-" + (start + 17) };
                var l7 = new calendarClass() { jieQi = "立夏", gDate = l_year + "-05-" + (start + 2) };
                var l8 = new calendarClass() { jieQi = "小满", gDate = l_year + "-05-" + (start + 18) };
                var l9 = new calendarClass() { jieQi = "芒种", gDate = l_year + "-06-" + (start + 2) };
                var l10 = new calendarClass() { jieQi = "夏至", gDate = l_year + "-06-" + (start + 18) };
                var l11 = new calendarClass() { jieQi = "小暑", gDate = l_year + "-07-" + (start + 4) };
                var l12 = new calendarClass() { jieQi = "大暑", gDate = l_year + "-07-" + (start + 19) };
                var l13 = new calendarClass() { jieQi = "立秋", gDate = l_year + "-08-" + (start + 4) };
                var l14 = new calendarClass() { jieQi = "处暑", gDate = l_year + "-08-" + (start + 20) };
                var l15 = new calendarClass() { jieQi = "白露", gDate = l_year + "-09-" + (start + 4) };
                var l16 = new calendarClass() { jieQi = "秋分", gDate = l_year + "-09-" + (start + 20) };
                var l17 = new calendarClass() { jieQi = "寒露", gDate = l_year + "-10-" + (start + 5) };
                var l18 = new calendarClass() { jieQi = "霜降", gDate = l_year + "-10-" + (start + 20) };
                var l19 = new calendarClass() { jieQi = "立冬", gDate = l_year + "-11-" + (start + 4) };
                var l20 = new calendarClass() { jieQi = "小雪", gDate = l_year + "-11-" + (start + 19) };
                var l21 = new calendarClass() { jieQi = "大雪", gDate = l_year + "-12-" + (start + 4) };
                var l22 = new calendarClass() { jieQi = "冬至", gDate = l_year + "-12-" + (start + 19) };
                var l23 = new calendarClass() { jieQi = "小寒", gDate = (l_year + 1) + "-01-" + (start + 2) };
                var l24 = new calendarClass() { jieQi = "大寒", gDate = (l_year + 1) + "-01-" + (start + 17) };
                GlobalVariables.jieQiList.Add(l1);
                GlobalVariables.jieQiList.Add(l2);
                GlobalVariables.jieQiList.Add(l3);
                GlobalVariables.jieQiList.Add(l4);
                GlobalVariables.jieQiList.Add(l5);
                GlobalVariables.jieQiList.Add(l6);
                GlobalVariables.jieQiList.Add(l7);
                GlobalVariables.jieQiList.Add(l8);
                GlobalVariables.jieQiList.Add(l9);
                GlobalVariables.jieQiList.Add(l10);
                GlobalVariables.jieQiList.Add(l11);
                GlobalVariables.jieQiList.Add(l12);
                GlobalVariables.jieQiList.Add(l13);
                GlobalVariables.jieQiList.Add(l14);
                GlobalVariables.jieQiList.Add(l15);
                GlobalVariables.jieQiList.Add(l16);
                GlobalVariables.jieQiList.Add(l17);
                GlobalVariables.jieQiList.Add(l18);
                GlobalVariables.jieQiList.Add(l19);
                GlobalVariables.jieQiList.Add(l20);
                GlobalVariables.jieQiList.Add(l21);
                GlobalVariables.jieQiList.Add(l22);
                GlobalVariables.jieQiList.Add(l23);
                GlobalVariables.jieQiList.Add(l24);
            }
            // Continuing the 2012 example: start 4 in a leap year takes the first table, giving 立春
            // "2012-02-4" and 雨水 "2012-02-19". For 2013, A1 = 492 and A2 = 488, so start is 4 in a
            // non-leap year and the second table is used.
            if (start == 4)
            {
                if (DateTime.IsLeapYear(l_year))
                {
                    var l1 = new calendarClass() { jieQi = "立春", gDate = l_year + "-02-" + start };
                    var l2 = new calendarClass() { jieQi = "雨水", gDate = l_year + "-02-" + (start + 15) };
                    var l3 = new calendarClass() { jieQi = "惊蛰", gDate = l_year + "-03-" + (start + 1) };
                    var l4 = new calendarClass() { jieQi = "春分", gDate = l_year + "-03-" + (start + 16) };
                    var l5 = new calendarClass() { jieQi = "清明", gDate = l_year + "-04-" + (start) };
                    var l6 = new calendarClass() { jieQi = "谷雨", gDate = l_year + "-04-" + (start + 16) };
                    var l7 = new calendarClass() { jieQi = "立夏", gDate = l_year + "-05-" + (start + 1) };
                    var l8 = new calendarClass() { jieQi = "小满", gDate = l_year + "-05-" + (start + 16) };
                    var l9 = new calendarClass() { jieQi = "芒种", gDate = l_year + "-06-" + (start + 1) };
                    var l10 = new calendarClass() { jieQi = "夏至", gDate = l_year + "-06-" + (start + 17) };
                    var l11 = new calendarClass() { jieQi = "小暑", gDate = l_year + "-07-" + (start + 3) };
                    var l12 = new calendarClass() { jieQi = "大暑", gDate = l_year + "-07-" + (start + 18) };
                    var l13 = new calendarClass() { jieQi = "立秋", gDate = l_year + "-08-" + (start + 3) };
                    var l14 = new calendarClass() { jieQi = "处暑", gDate = l_year + "-08-" + (start + 19) };
                    var l15 = new calendarClass() { jieQi = "白露", gDate = l_year + "-09-" + (start + 3) };
                    var l16 = new calendarClass() { jieQi = "秋分", gDate = l_year + "-09-" + (start + 18) };
                    var l17 = new calendarClass() { jieQi = "寒露", gDate = l_year + "-10-" + (start + 4) };
                    var l18 = new calendarClass() { jieQi = "霜降", gDate = l_year + "-10-" + (start + 19) };
                    var l19 = new calendarClass() { jieQi = "立冬", gDate = l_year + "-11-" + (start + 3) };
                    var l20 = new calendarClass() { jieQi = "小雪", gDate = l_year + "-11-" + (start + 18) };
                    var l21 = new calendarClass() { jieQi = "大雪", gDate = l_year + "-12-" + (start + 3) };
                    var l22 = new calendarClass() { jieQi = "冬至", gDate = l_year + "-12-" + (start + 17) };
                    var l23 = new calendarClass() { jieQi = "小寒", gDate = (l_year + 1) + "-01-" + (start + 1) };
                    var l24 = new calendarClass() { jieQi = "大寒", gDate = (l_year + 1) + "-01-" + (start + 16) };
                    GlobalVariables.jieQiList.Add(l1);
                    GlobalVariables.jieQiList.Add(l2);
                    GlobalVariables.jieQiList.Add(l3);
                    GlobalVariables.jieQiList.Add(l4);
                    GlobalVariables.jieQiList.Add(l5);
                    GlobalVariables.jieQiList.Add(l6);
                    GlobalVariables.jieQiList.Add(l7);
                    GlobalVariables.jieQiList.Add(l8);
                    GlobalVariables.jieQiList.Add(l9);
                    GlobalVariables.jieQiList.Add(l10);
                    GlobalVariables.jieQiList.Add(l11);
                    GlobalVariables.jieQiList.Add(l12);
                    GlobalVariables.jieQiList.Add(l13);
                    GlobalVariables.jieQiList.Add(l14);
                    GlobalVariables.jieQiList.Add(l15);
                    GlobalVariables.jieQiList.Add(l16);
                    GlobalVariables.jieQiList.Add(l17);
                    GlobalVariables.jieQiList.Add(l18);
                    GlobalVariables.jieQiList.Add(l19);
                    GlobalVariables.jieQiList.Add(l20);
                    GlobalVariables.jieQiList.Add(l21);
                    GlobalVariables.jieQiList.Add(l22);
                    GlobalVariables.jieQiList.Add(l23);
                    GlobalVariables.jieQiList.Add(l24);
                }
                else
                {
                    var l1 = new calendarClass() { jieQi = "立春", gDate = l_year + "-02-" + start };
                    var l2 = new calendarClass() { jieQi = "雨水", gDate = l_year + "-02-" + (start + 15) };
                    var l3 = new calendarClass() { jieQi = "惊蛰", gDate = l_year + "-03-" + (start + 2) };
                    var l4 = new calendarClass() { jieQi = "春分", gDate = l_year + "-03-" + (start + 17) };
                    var l5 = new calendarClass() { jieQi = "清明", gDate = l_year + "-04-" + (start + 2) };
                    var l6 = new calendarClass() { jieQi = "谷雨", gDate = l_year + "-04-" + (start + 16) };
                    var l7 = new calendarClass() { jieQi = "立夏", gDate = l_year + "-05-" + (start + 1) };
                    var l8 = new calendarClass() { jieQi = "小满", gDate = l_year + "-05-" + (start + 16) };
                    var l9 = new calendarClass() { jieQi = "芒种", gDate = l_year + "-06-" + (start + 1) };
                    var l10 = new calendarClass() { jieQi = "夏至", gDate = l_year + "-06-" + (start + 17) };
                    var l11 = new calendarClass() { jieQi = "小暑", gDate = l_year + "-07-" + (start + 3) };
                    var l12 = new calendarClass() { jieQi = "大暑", gDate = l_year + "-07-" + (start + 18) };
                    var l13 = new calendarClass() { jieQi = "立秋", gDate = l_year + "-08-" + (start + 3) };
                    var l14 = new calendarClass() { jieQi = "处暑", gDate = l_year + "-08-" + (start + 19) };
                    var l15 = new calendarClass() { jieQi = "白露", gDate = l_year + "-09-" + (start + 3) };
                    var l16 = new calendarClass() { jieQi = "秋分", gDate = l_year + "-09-" + (start + 19) };
                    var l17 = new calendarClass() { jieQi = "寒露", gDate = l_year + "-10-" + (start + 4) };
                    var l18 = new calendarClass() { jieQi = "霜降", gDate = l_year + "-10-" + (start + 19) };
                    var l19 = new calendarClass() { jieQi = "立冬", gDate = l_year + "-11-" + (start + 3) };
                    var l20 = new calendarClass() { jieQi = "小雪", gDate = l_year + "-11-" + (start + 18) };
                    var l21 = new calendarClass() { jieQi = "大雪", gDate = l_year + "-12-" + (start + 3) };
                    var l22 = new calendarClass() { jieQi = "冬至", gDate = l_year + "-12-" + (start + 18) };
                    var l23 = new calendarClass() { jieQi = "小寒", gDate = (l_year + 1) + "-01-" + (start + 1) };
                    var l24 = new calendarClass() { jieQi = "大寒", gDate = (l_year + 1) + "-01-" + (start + 16) };
                    GlobalVariables.jieQiList.Add(l1);
                    GlobalVariables.jieQiList.Add(l2);
                    GlobalVariables.jieQiList.Add(l3);
                    GlobalVariables.jieQiList.Add(l4);
                    GlobalVariables.jieQiList.Add(l5);
                    GlobalVariables.jieQiList.Add(l6);
                    GlobalVariables.jieQiList.Add(l7);
                    GlobalVariables.jieQiList.Add(l8);
                    GlobalVariables.jieQiList.Add(l9);
                    GlobalVariables.jieQiList.Add(l10);
                    GlobalVariables.jieQiList.Add(l11);
                    GlobalVariables.jieQiList.Add(l12);
                    GlobalVariables.jieQiList.Add(l13);
                    GlobalVariables.jieQiList.Add(l14);
                    GlobalVariables.jieQiList.Add(l15);
                    GlobalVariables.jieQiList.Add(l16);
                    GlobalVariables.jieQiList.Add(l17);
                    GlobalVariables.jieQiList.Add(l18);
                    GlobalVariables.jieQiList.Add(l19);
                    GlobalVariables.jieQiList.Add(l20);
                    GlobalVariables.jieQiList.Add(l21);
                    GlobalVariables.jieQiList.Add(l22);
                    GlobalVariables.jieQiList.Add(l23);
                    GlobalVariables.jieQiList.Add(l24);
                }
            }

            // Example: 1902 gives A1 = floor(465.1394) = 465 and A2 = 475 − 15 = 460, so start is
            // 5 in a non-leap year and the second table below is used.
            if (start == 5)
            {
                if (DateTime.IsLeapYear(l_year))
                {
                    var l1 = new calendarClass() { jieQi = "立春", gDate = l_year + "-02-" + start };
                    var l2 = new calendarClass() { jieQi = "雨水", gDate = l_year + "-02-" + (start + 15) };
                    var l3 = new calendarClass() { jieQi = "惊蛰", gDate = l_year + "-03-" + (start + 1) };
                    var l4 = new calendarClass() { jieQi = "春分", gDate = l_year + "-03-" + (start + 16) };
                    var l5 = new calendarClass() { jieQi = "清明", gDate = l_year + "-04-" + (start) };
                    var l6 = new calendarClass() { jieQi = "谷雨", gDate = l_year + "-04-" + (start + 15) };
                    var l7 = new calendarClass() { jieQi = "立夏", gDate = l_year + "-05-" + (start + 1) };
                    var l8 = new calendarClass() { jieQi = "小满", gDate = l_year + "-05-" + (start + 16) };
                    var l9 = new calendarClass() { jieQi = "芒种", gDate = l_year + "-06-" + (start + 1) };
                    var l10 = new calendarClass() { jieQi = "夏至", gDate = l_year + "-06-" + (start + 17) };
                    var l11 = new calendarClass() { jieQi = "小暑", gDate = l_year + "-07-" + (start + 2) };
                    var l12 = new calendarClass() { jieQi = "大暑", gDate = l_year + "-07-" + (start + 18) };
                    var l13 = new calendarClass() { jieQi = "立秋", gDate = l_year + "-08-" + (start + 3) };
                    var l14 = new calendarClass() { jieQi = "处暑", gDate = l_year + "-08-" + (start + 18) };
                    var l15 = new calendarClass() { jieQi = "白露", gDate = l_year + "-09-" + (start + 4) };
                    var l16 = new calendarClass() { jieQi = "秋分", gDate = l_year + "-09-" + (start + 18) };
                    var l17 = new calendarClass() { jieQi = "寒露", gDate = l_year + "-10-" + (start + 3) };
                    var l18 = new calendarClass() { jieQi = "霜降", gDate = l_year + "-10-" + (start + 19) };
                    var l19 = new calendarClass() { jieQi = "立冬", gDate = l_year + "-11-" + (start + 3) };
                    var l20 = new calendarClass() { jieQi = "小雪", gDate = l_year + "-11-" + (start + 17) };
                    var l21 = new calendarClass() { jieQi = "大雪", gDate = l_year + "-12-" + (start + 2) };
                    var l22 = new calendarClass() { jieQi = "冬至", gDate = l_year + "-12-" + (start + 17) };
                    var l23 = new calendarClass() { jieQi = "小寒", gDate = (l_year + 1) + "-01-" + (start + 1) };
                    var l24 = new calendarClass() { jieQi = "大寒", gDate = (l_year + 1) + "-01-" + (start + 15) };
                    GlobalVariables.jieQiList.Add(l1);
                    GlobalVariables.jieQiList.Add(l2);
                    GlobalVariables.jieQiList.Add(l3);
                    GlobalVariables.jieQiList.Add(l4);
                    GlobalVariables.jieQiList.Add(l5);
                    GlobalVariables.jieQiList.Add(l6);
                    GlobalVariables.jieQiList.Add(l7);
                    GlobalVariables.jieQiList.Add(l8);
                    GlobalVariables.jieQiList.Add(l9);
                    GlobalVariables.jieQiList.Add(l10);
                    GlobalVariables.jieQiList.Add(l11);
                    GlobalVariables.jieQiList.Add(l12);
                    GlobalVariables.jieQiList.Add(l13);
                    GlobalVariables.jieQiList.Add(l14);
                    GlobalVariables.jieQiList.Add(l15);
                    GlobalVariables.jieQiList.Add(l16);
                    GlobalVariables.jieQiList.Add(l17);
                    GlobalVariables.jieQiList.Add(l18);
                    GlobalVariables.jieQiList.Add(l19);
                    GlobalVariables.jieQiList.Add(l20);
                    GlobalVariables.jieQiList.Add(l21);
                    GlobalVariables.jieQiList.Add(l22);
                    GlobalVariables.jieQiList.Add(l23);
                    GlobalVariables.jieQiList.Add(l24);
                }
                else
                {
                    var l1 = new calendarClass() { jieQi = "立春", gDate = l_year + "-02-" + start };
                    var l2 = new calendarClass() { jieQi = "雨水", gDate = l_year + "-02-" + (start + 15) };
                    var l3 = new calendarClass() { jieQi = "惊蛰", gDate = l_year + "-03-" + (start + 1) };
                    var l4 = new calendarClass() { jieQi = "春分", gDate = l_year + "-03-" + (start + 16) };
                    var l5 = new calendarClass() { jieQi = "清明", gDate = l_year + "-04-" + (start + 1) };
                    var l6 = new calendarClass() { jieQi = "谷雨", gDate = l_year + "-04-" + (start + 16) };
                    var l7 = new calendarClass() { jieQi = "立夏", gDate = l_year + "-05-" + (start + 1) };
                    var l8 = new calendarClass() { jieQi = "小满", gDate = l_year + "-05-" + (start + 17) };
                    var l9 = new calendarClass() { jieQi = "芒种", gDate = l_year + "-06-" + (start + 1) };
                    var l10 = new calendarClass() { jieQi = "夏至", gDate = l_year + "-06-" + (start + 17) };
                    var l11 = new calendarClass() { jieQi = "小暑", gDate = l_year + "-07-" + (start + 3) };
                    var l12 = new calendarClass() { jieQi = "大暑", gDate = l_year + "-07-" + (start + 19) };
                    var l13 = new calendarClass() { jieQi = "立秋", gDate = l_year + "-08-" + (start + 3) };
                    var l14 = new calendarClass() { jieQi = "处暑", gDate = l_year + "-08-" + (start + 19) };
                    var l15 = new calendarClass() { jieQi = "白露", gDate = l_year + "-09-" + (start + 3) };
                    var l16 = new calendarClass() { jieQi = "秋分", gDate = l_year + "-09-" + (start + 18) };
                    var l17 = new calendarClass() { jieQi = "寒露", gDate = l_year + "-10-" + (start + 4) };
                    var l18 = new calendarClass() { jieQi = "霜降", gDate = l_year + "-10-" + (start + 19) };
                    var l19 = new calendarClass() { jieQi = "立冬", gDate = l_year + "-11-" + (start + 3) };
                    var l20 = new calendarClass() { jieQi = "小雪", gDate = l_year + "-11-" + (start + 18) };
                    var l21 = new calendarClass() { jieQi = "大雪", gDate = l_year + "-12-" + (start + 3) };
                    var l22 = new calendarClass() { jieQi = "冬至", gDate = l_year + "-12-" + (start + 18) };
                    var l23 = new calendarClass() { jieQi = "小寒", gDate = (l_year + 1) + "-01-" + (start + 1) };
                    var l24 = new calendarClass() { jieQi = "大寒", gDate = (l_year + 1) + "-01-" + (start + 16) };
                    GlobalVariables.jieQiList.Add(l1);
                    GlobalVariables.jieQiList.Add(l2);
                    GlobalVariables.jieQiList.Add(l3);
                    GlobalVariables.jieQiList.Add(l4);
                    GlobalVariables.jieQiList.Add(l5);
                    GlobalVariables.jieQiList.Add(l6);
                    GlobalVariables.jieQiList.Add(l7);
                    GlobalVariables.jieQiList.Add(l8);
                    GlobalVariables.jieQiList.Add(l9);
                    GlobalVariables.jieQiList.Add(l10);
                    GlobalVariables.jieQiList.Add(l11);
                    GlobalVariables.jieQiList.Add(l12);
                    GlobalVariables.jieQiList.Add(l13);
                    GlobalVariables.jieQiList.Add(l14);
                    GlobalVariables.jieQiList.Add(l15);
                    GlobalVariables.jieQiList.Add(l16);
                    GlobalVariables.jieQiList.Add(l17);
                    GlobalVariables.jieQiList.Add(l18);
                    GlobalVariables.jieQiList.Add(l19);
                    GlobalVariables.jieQiList.Add(l20);
                    GlobalVariables.jieQiList.Add(l21);
                    GlobalVariables.jieQiList.Add(l22);
                    GlobalVariables.jieQiList.Add(l23);
                    GlobalVariables.jieQiList.Add(l24);
                }
            }
            // When no entry matches, result is empty and result[0] throws
            // ArgumentOutOfRangeException. The empty catch absorbs it, so ret stays "".
            try
            {
                // The match is an exact string comparison, so theDate must use the same unpadded
                // day form as the entries. Entries are checked in the order they were added,
                // oldest first.
                List<calendarClass> result = (from L1 in GlobalVariables.jieQiList where L1.gDate == theDate select L1).ToList();
                // The leading spaces separate this banner from the zodiac name when
                // putCalendarDataToList appends it to stars12.
                ret = "    ★ 今日" + result[0].jieQi + " ★";
            }
            catch
            {
            }
            return ret;
        }
        /// <summary>
        /// Builds the clash line for the day branch index theIndex, which must be 0 to 11. The line
        /// names the day's animal, the animal six places away, an age count derived from checkDT
        /// with its year pillar, and the other two animals of the day's group of three. Indexes
        /// outside 0 to 11 make the animals lookups throw.
        /// </summary>
        public static string returnAgaint(int theIndex)
        {
            int clash = 0;
            // The clashing index is six places away on the cycle of twelve: index 2 gives 8, and
            // index 9 gives 3.
            if (theIndex >= 0 && theIndex <= 5)
            {
                clash = theIndex + 6;
            }
            else
            {
                clash = theIndex - 6;
            }
            int triple_01 = 0;
            int triple_02 = 0;
            int triple_03 = 0;
            // Groups of three are the indexes that are equal mod 4: {0,4,8}, {1,5,9}, {2,6,10} and
            // {3,7,11}. Every index from 0 to 11 matches exactly one group.
            if (theIndex == 0 || theIndex == 4 || theIndex == 8)
            {
                triple_01 = 0; triple_02 = 4; triple_03 = 8;
            }
            if (theIndex == 1 || theIndex == 5 || theIndex == 9)
            {
                triple_01 = 1; triple_02 = 5; triple_03 = 9;
            }
            if (theIndex == 2 || theIndex == 6 || theIndex == 10)
            {
                triple_01 = 2; triple_02 = 6; triple_03 = 10;
            }
            if (theIndex == 3 || theIndex == 7 || theIndex == 11)
            {
                triple_01 = 3; triple_02 = 7; triple_03 = 11;
            }
            // idx is the number of days from referenceAgainDate to checkDT, rounded to the nearest
            // whole number. birthAge = 69 − ((idx − 1) % 60): idx 1 gives 69, idx 2 gives 68, idx
            // 60 gives 10 and idx 61 gives 69 again. For idx of 1 or more it cycles from 69 down
            // to 10 over sixty days; idx 0 gives 70, because (−1) % 60 is −1 in C#.
            TimeSpan diffD = GlobalVariables.checkDT - GlobalFixValue.referenceAgainDate;
            Int64 idx = Convert.ToInt64(diffD.TotalDays);
            int birthAge = 69 - Convert.ToInt16((idx - 1) % 60);

            // The birth year is the Chinese year minus birthAge plus one, so 2012 with age 30
            // gives 1983. The rest of cDate is appended, but returnNianZhu reads only the first
            // four characters. This call also overwrites GlobalVariables.nianZhu with the
            // birth-year pillar.
            string theyear = (Convert.ToInt16(GlobalVariables.cDate.Substring(0, 4)) - birthAge + 1).ToString();
            string mthday = GlobalVariables.cDate.Substring(4);
            string birYear = theyear + mthday;
            string birthNianZhu = returnNianZhu(birYear).Replace(" ", "");

            string animalside = GlobalFixValue.animals[theIndex];
            string animalclash = GlobalFixValue.animals[clash];
            string animaltriple01 = GlobalFixValue.animals[triple_01];
            string animaltriple02 = GlobalFixValue.animals[triple_02];
            string animaltriple03 = GlobalFixValue.animals[triple_03];
            // Replace removes the day's own animal from its group, leaving the other two names
            // joined together.
            string triple = (animaltriple01 + animaltriple02 + animaltriple03).Replace(animalside, "");
            return animalside + "日冲" + animalclash + " 生年" + birthAge + "岁（" + birthNianZhu + "）  三合" + triple;
        }
        /// <summary>
        /// Maps a 吉, 中 or 凶 label to a colour name. Check "C1" gives Green, Yellow or Red. Check
        /// "C2" gives Black for 吉 and 中 and White for 凶. Any other label or check returns "", and
        /// putTimeGoodBadToList stores that empty string as it is.
        /// </summary>
        public static string checkConditionColor(string theCondition, string theCheck)
        {
            string ret = "";
            if (theCheck == "C1")
            {
                if (theCondition == "吉")
                {
                    ret = "Green";
                }
                if (theCondition == "中")
                {
                    ret = "Yellow";
                }
                if (theCondition == "凶")
                {
                    ret = "Red";
                }
            }
            if (theCheck == "C2")
            {
                if (theCondition == "吉" || theCondition == "中")
                {
                    ret = "Black";
                }
                if (theCondition == "凶")
                {
                    ret = "White";
                }
            }
            return ret;
        }
        /// <summary>
        /// Parses an unpadded "yyyy-MM-d" date and reports its weekday according to theCheck. "CN"
        /// returns the GlobalFixValue.cDayOfWeek entry, with Monday at 0 and Sunday at 6. "EN"
        /// returns the English name. "C1" returns Red for Saturday and Sunday and Green otherwise;
        /// "C2" returns Red and the ARGB value "#FF1AAA1A". Any other check returns "".
        /// </summary>
        public static string returnDayOfWeek(string theDate, string theCheck)
        {
            string ret = "";

            int l_year = Convert.ToInt16(theDate.Substring(0, 4));
            int l_month = Convert.ToInt16(theDate.Substring(5, 2));
            int l_day = Convert.ToInt16(theDate.Substring(8));
            // An impossible date, such as month 13 or February 30, makes the DateTime constructor
            // throw ArgumentOutOfRangeException.
            DateTime tempDate = new DateTime(l_year, l_month, l_day);

            // DayOfWeek.ToString gives the enum member name, which does not depend on the current
            // culture, so the English comparisons below hold in every locale.
            string l_dow = tempDate.DayOfWeek.ToString();
            if (theCheck == "CN")
            {
                if (l_dow == "Monday")
                {
                    ret = GlobalFixValue.cDayOfWeek[0];
                }
                if (l_dow == "Tuesday")
                {
                    ret = GlobalFixValue.cDayOfWeek[1];
                }
                if (l_dow == "Wednesday")
                {
                    ret = GlobalFixValue.cDayOfWeek[2];
                }
                if (l_dow == "Thursday")
                {
                    ret = GlobalFixValue.cDayOfWeek[3];
                }
                if (l_dow == "Friday")
                {
                    ret = GlobalFixValue.cDayOfWeek[4];
                }
                if (l_dow == "Saturday")
                {
                    ret = GlobalFixValue.cDayOfWeek[5];
                }
                if (l_dow == "Sunday")
                {
                    ret = GlobalFixValue.cDayOfWeek[6];
                }
            }
            if (theCheck == "EN")
            {
                ret = l_dow;
            }
            if (theCheck == "C1")
            {
                if (l_dow == "Saturday" || l_dow == "Sunday")
                {
                    ret = "Red";
                }
                else
                {
                    ret = "Green";
                }
            }
            if (theCheck == "C2")
            {
                if (l_dow == "Saturday" || l_dow == "Sunday")
                {
                    ret = "Red";
                }
                else
                {
                    ret = "#FF1AAA1A";
                }
            }
            return ret;
        }
    }
}
