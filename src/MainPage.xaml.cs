/*
 * Shows the lunar-calendar details for one chosen day and keeps the shared date in GlobalVariables
 * in step with the user's actions. The constructor builds the application bar. It then calls
 * StartUp, which loads the shipped reference files, parses them into lists and sets checkDT and
 * checkDate to today. Every path that changes the day (today_Click, gs_pan, and the Loaded handler
 * when reDisplay is set) runs todayInfo and then selectDisplayDateData. That order matters because
 * the lunar date must be converted and dayList rebuilt before the list box and the tile read them.
 * checkDate holds the day as yyyy-MM-d text, and checkDT holds the same day at 23:01.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Navigation;

using System.Net.NetworkInformation;
using System.IO.IsolatedStorage;
using System.Windows.Controls.Primitives;

namespace calendar
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
            PrepareApplicationBar();
            // StartUp only prepares the data and today's date; nothing is displayed until
            // todayInfo and selectDisplayDateData run from the Loaded handler, a button or a pan.
            StartUp();

        }

        #region class variables
        private string backContentText = "";
        private string backTitleText = "";
        /// <summary>
        /// Cleared after the first display, so TileDisplay runs once per page instance, using the
        /// first day shown.
        /// </summary>
        private bool firstRun = true;       //this variable is for updating live-tile info
        #endregion

            #region event rooms
        /****************************************************/
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // reDisplay is set by selectDate's done button and by gs_pan; while it is false, the
            // page keeps what it already shows.
            if (GlobalVariables.reDisplay)
            {
                //from selectDate
                int fromYY = Convert.ToInt16(GlobalVariables.checkDate.Substring(0, 4));
                // checkDate is yyyy-MM-d, so the month is always two digits starting at index 5,
                // and the day runs from index 8 to the end as one or two digits; for example,
                // 2012-03-7 gives 2012, 3 and 7.
                int fromMM = Convert.ToInt16(GlobalVariables.checkDate.Substring(5, 2));
                int fromDD = Convert.ToInt16(GlobalVariables.checkDate.Substring(8));
                // Uses the same 23:01 time that StartUp and today_Click set, so checkDT compares
                // the same way in gs_pan whichever path set it; selectDate hands back a midnight
                // value that this line replaces.
                GlobalVariables.checkDT = new DateTime(fromYY, fromMM, fromDD, 23, 1, 0);

                todayInfo();
                // todayInfo must run first, because it rebuilds dayList, which this method binds
                // and reads.
                selectDisplayDateData();
            }
        }
            /****************************************************/
            #endregion

            #region some methods

            #region first run and initialization
        /****************************************************/
        //Prepare application
        private void StartUp()
        {
            //load files
            GlobalVariables.g2cRefData = IOProcess.ReadShipFileToString(GlobalFixValue.InitG2CReferenceURI);
            // cMthData is kept as raw text as well as parsed, because convertToCDate searches it
            // directly to detect leap months.
            GlobalVariables.cMthData = IOProcess.ReadShipFileToString(GlobalFixValue.InitMthRef);   // 公历月度对应列表
            GlobalVariables.timeGBData = IOProcess.ReadShipFileToString(GlobalFixValue.InitTimeGBURI);

            //load data
            calendarProcess.putRefMthDataToList();   // 公历每天对应表
            calendarProcess.putG2CMthDataToList();   //公历月度对应列表
            // These parsers read the strings loaded just above, so they must run after them.
            calendarProcess.putTimeGoodBadToList();    //吉凶时辰数据

            //today info
            GlobalVariables.checkDT = DateTime.Now;
            // The format pads the month but not the day, which is why the day is always taken with
            // Substring(8) to the end of the string.
            GlobalVariables.checkDate = GlobalVariables.checkDT.ToString("yyyy-MM-d");

            //for compare purpose, needs to set h:m for dateTime object
            int fromYY = Convert.ToInt16(GlobalVariables.checkDate.Substring(0, 4));
            int fromMM = Convert.ToInt16(GlobalVariables.checkDate.Substring(5, 2));
            int fromDD = Convert.ToInt16(GlobalVariables.checkDate.Substring(8));
            // gs_pan compares checkDT, including its time, against minValue, but compares only
            // checkDT.Date against maxValue, so the fixed late time keeps the lower-bound
            // comparison the same on every path.
            GlobalVariables.checkDT = new DateTime(fromYY, fromMM, fromDD, 23, 1, 0);
        }
            /****************************************************/
            #endregion

            #region process date convertion
        /****************************************************/
        private void todayInfo()
        {
            // convert to cDate
            GlobalVariables.cDate = convertToCDate(GlobalVariables.checkDate);

            // put it in a list
            calendarProcess.putCalendarDataToList();
        }

        /// <summary>
        /// Reads GlobalVariables.checkDate directly. It finds the lunar date of the first day of
        /// that Gregorian month, adds the day offset to its lunar day, then subtracts whole lunar
        /// months (lengths from mthRef) until the day fits. The result is yyyy-MM-d, or yyyy-RMM-d
        /// in a leap month.
        /// </summary>
        private string convertToCDate(string theDate)
        {
            int cDD;    // for 农历天
            #region dig cMonth
            //check month limit
            string checkYY = GlobalVariables.checkDate.Substring(0, 4);
            string checkMM = GlobalVariables.checkDate.Substring(5, 2);
            string checkDD = GlobalVariables.checkDate.Substring(8);

            string g_YYMMDD = checkYY + "-" + checkMM + "-1";  //obvious
            // Only the first day of each Gregorian month is looked up, so g2cList needs an entry
            // keyed yyyy-MM-1 for the checked month; if there is none, v1[0] throws.
            var v1 = (from L1 in GlobalVariables.g2cList where L1.gDate == g_YYMMDD select L1).ToList<mthRefrence>();

            string ref_gDate = v1[0].gDate;
            string ref_cDate = v1[0].cDate;


            string refg_YY = ref_gDate.Substring(0, 4);
            string refg_MM = ref_gDate.Substring(5, 2);

            String refg_DD = ref_gDate.Substring(8);

            string refc_YY = ref_cDate.Substring(0, 4);
            string refc_MM = "";
            string refc_DD = "";

            // A leap month is written with R before its number (yyyy-RMM-DD), which shifts the
            // fields one place right: the month is at indexes 5 to 7 and the day starts at index
            // 9.
            if (ref_cDate.Contains("R"))
            {
                refc_MM = ref_cDate.Substring(5, 3);
                refc_DD = ref_cDate.Substring(9);
            }
            else
            {
                refc_MM = ref_cDate.Substring(5, 2);
                refc_DD = ref_cDate.Substring(8);
            }

            string c_YYMM = refc_YY + "-" + refc_MM;

            // mthRef is keyed by lunar year-month text, including the R form, and gives the number
            // of days in that lunar month.
            var v2 = (from L2 in GlobalVariables.mthRef where L2.cDate == c_YYMM select L2).ToList<mthRefrence>();
            #endregion


            //check for the next cDay
            int cDaysInMonth = v2[0].cDay;    // 农历月里有几天


            // refg_DD is the 1 from the key built above, so days is the offset into the Gregorian
            // month; for example, checking the 20th when the 1st is lunar day 25 gives days 19 and
            // cDD 44.
            int days = Convert.ToInt16(checkDD) - Convert.ToInt16(refg_DD); //需要查询的公历天数相当于其月初1号的间隔数
            cDD = Convert.ToInt16(refc_DD) + days;                  //计算出这个月里的某天农历是第多少天


            int newMonth = 0;   //one of the 12 months
            string newSetMonth;

            string newCheck;

            List<mthRefrence> v3;

            #region scenarios
            // Each pass crosses one lunar month boundary. The first of a Gregorian month can be
            // lunar day 30, so its 31st may cross two.
            while (cDD > cDaysInMonth)
            { 

                newMonth = 0;

                // Continuing the example, cDD 44 in a 30-day lunar month leaves 14 in the next
                // month; the loop repeats while the remainder still exceeds the length of the
                // month just entered.
                cDD = cDD - cDaysInMonth;  //days in month

                // Leaving lunar month 12 advances the lunar year before the next key is built, so
                // the following month is looked up in the new year.
                if (refc_MM == "12")
                {
                    refc_YY = (Convert.ToInt16(refc_YY) + 1).ToString();
                }

                newCheck = refc_YY + "-R" + refc_MM;
                // A leap month carries the same number as the month before it, so the raw month
                // text is searched for the current month's R key; when it is found, that leap
                // month comes next and newCheck is used as it stands.
                if (GlobalVariables.cMthData.Contains(newCheck))
                {
                    //leap month
                }
                else
                {
                    if (refc_MM == "12")
                    {
                        newMonth = 1;
                    }
                    else
                    {
                        newMonth = Convert.ToInt16(refc_MM.Replace("R", "")) + 1;   // a leap "R02" counts as 2
                    }

                    // Pads to two digits so the key matches the yyyy-MM form in mthRef; for
                    // example, 3 becomes 03.
                    if (newMonth <= 9)
                    {
                        newSetMonth = "0" + newMonth.ToString();
                    }
                    else
                    {
                        newSetMonth = newMonth.ToString();
                    }

                    newCheck = refc_YY + "-" + newSetMonth;
                }
                v3 = (from L3 in GlobalVariables.mthRef where L3.cDate == newCheck select L3).ToList<mthRefrence>();

                c_YYMM = v3[0].cDate;  //change c_YYMM
                // Takes everything after yyyy-, so refc_MM is MM or RMM, and the next pass works
                // from the month just entered.
                refc_MM = c_YYMM.Substring(5);
                cDaysInMonth = v3[0].cDay;
            }

            #endregion

            // The lunar day is not padded, matching the unpadded day in checkDate.
            return (c_YYMM  + "-" + cDD.ToString());
        }

        #endregion

            #region setting display
        /****************************************************/
        private void selectDisplayDateData()
        {
            // Assigning a different source first makes the next assignment a real change even when
            // dayList is the same list object, so the list box rebuilds its items.
            goodBadListBox.ItemsSource = "";

            goodBadListBox.ItemsSource = GlobalVariables.dayList;

            if (firstRun)
            {
                // MMM gives the current culture's abbreviated month name, for example Mar 7, 2012.
                backTitleText = GlobalVariables.checkDT.ToString("MMM d, yyyy");
                // Reads only the first entry of dayList, so todayInfo must have left it non-empty;
                // spaces are removed from nianZhu before 年 is appended.
                backContentText = GlobalVariables.dayList[0].nianZhu.Replace(" ", "") + "年\n" 
                    + GlobalVariables.dayList[0].cMonth + "\n" + GlobalVariables.dayList[0].cDay + "\n";

                // Removes the 大 and 小 markers so the tile back lists only the month name and day;
                // the term is added after, so 小寒 and 大雪 keep their names.
                backContentText = backContentText.Replace("大", "");
                backContentText = backContentText.Replace("小", "") + GlobalVariables.dayList[0].jieQi;
                firstRun = false;

                    // TileDisplay reads backTitleText and backContentText, so both must be set
                    // before this call.
                    TileDisplay();
            }

            // Cleared so that a later Loaded event, such as returning from the about page, does
            // not recompute the same day.
            GlobalVariables.reDisplay = false;
        }
            /****************************************************/
            #endregion

            #region top function
        /****************************************************/
        //prepare menu buttons
        private void PrepareApplicationBar()
        {
            ApplicationBar = new ApplicationBar();

            // Configure the application bar
            ApplicationBar.IsVisible = true;
            ApplicationBar.Opacity = 0.6;
            // Minimized mode shows the bar as a thin strip until the user expands it.
            ApplicationBar.Mode = ApplicationBarMode.Minimized;

            // Resets the display to the current date through today_Click.
            var todayIcon = new ApplicationBarIconButton(new Uri("/Toolkit.Content/appbar.sync.rest.png", UriKind.Relative));
            todayIcon.Text = calendar.Localization.AppResources.todayTX;
            todayIcon.Click += new EventHandler(today_Click);
            ApplicationBar.Buttons.Add(todayIcon);

            var selectDateIcon = new ApplicationBarIconButton(new Uri("/Toolkit.Content/appbar.feature.search.rest.png", UriKind.Relative));
            selectDateIcon.Text = calendar.Localization.AppResources.goToDateTX;
            selectDateIcon.Click += new EventHandler(gotoDate_Click);
            ApplicationBar.Buttons.Add(selectDateIcon);

            var selectDateMenu = new ApplicationBarMenuItem();
            selectDateMenu.Text = calendar.Localization.AppResources.goToDateTX;
            selectDateMenu.Click += new EventHandler(gotoDate_Click);
            

            var settingMenu = new ApplicationBarMenuItem();
            settingMenu.Text = calendar.Localization.AppResources.settingBtnTX;

            var aboutMenu = new ApplicationBarMenuItem();
            aboutMenu.Text = calendar.Localization.AppResources.aboutBtnTX;
            aboutMenu.Click += new EventHandler(about_Click);
            ApplicationBar.MenuItems.Add(aboutMenu);

        }

        /****************************************************/
            #endregion

            #region button functions
        /****************************************************/
        //todayIcon
        private void today_Click(object sender, EventArgs e)
        {
            GlobalVariables.checkDT = DateTime.Now;
            GlobalVariables.checkDate = GlobalVariables.checkDT.ToString("yyyy-MM-d");

            int fromYY = Convert.ToInt16(GlobalVariables.checkDate.Substring(0, 4));
            int fromMM = Convert.ToInt16(GlobalVariables.checkDate.Substring(5, 2));
            int fromDD = Convert.ToInt16(GlobalVariables.checkDate.Substring(8));
            // Repeats StartUp's date setup, then refreshes the list and tile data for today.
            GlobalVariables.checkDT = new DateTime(fromYY, fromMM, fromDD, 23, 1, 0);

            todayInfo();
            selectDisplayDateData();
        }

        //selectDateIcon
        private void gotoDate_Click(object sender, EventArgs e)
        {
            string uri = "/calendar;component/selectDate.xaml";
            // selectDate writes the chosen day into GlobalVariables and sets reDisplay, which the
            // Loaded handler picks up when this page is shown again.
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));

        }

        //settingMenu
        private void setting_Click(object sender, EventArgs e)
        {
            string uri = "/calendar;component/setting.xaml";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));

        }
        //aboutMenu
        private void about_Click(object sender, EventArgs e)
        {
            string uri = "/calendar;component/about.xaml";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));
        }

        /****************************************************/
            #endregion

            #region top level
        /****************************************************/
        private void gs_pan(object sender, DragCompletedGestureEventArgs e)
        {
            #region set direction
            // Stays empty for a drag with no movement, so neither day step below applies.
            string panDirection = "";

            // The direction is built as a vertical letter followed by a horizontal letter, so a
            // purely horizontal drag yields "W" or "E"; the horizontal letter alone picks the day.
            if (e.VerticalChange < 0)
            {
                panDirection = "N";
            }
            else if (e.VerticalChange > 0)
            {
                panDirection = "S";
            }

            if (e.HorizontalChange < 0)
            {
                panDirection += "W";
            }
            else if (e.HorizontalChange > 0)
            {
                panDirection += "E";
            }
            #endregion

            #region action
            // A drag to the right steps back one day and a drag to the left steps forward one day.
            // A purely vertical drag changes nothing but still runs the range check and the
            // redisplay.
            if (panDirection.EndsWith("E"))
            {
                GlobalVariables.checkDT = GlobalVariables.checkDT.AddDays(-1);
                GlobalVariables.checkDate = GlobalVariables.checkDT.ToString("yyyy-MM-d");
            }
            
             if (panDirection.EndsWith("W"))
            {
                GlobalVariables.checkDT = GlobalVariables.checkDT.AddDays(1);
                GlobalVariables.checkDate = GlobalVariables.checkDT.ToString("yyyy-MM-d");
            }

             // A comparison result of 0 means the day sits exactly on a bound, which is allowed;
             // only a value below minValue or a date above maxValue is refused.
             int diffMin = DateTime.Compare(GlobalVariables.checkDT, GlobalVariables.minValue);   //-1 ok   0 ok
             int diffMax = DateTime.Compare(GlobalVariables.checkDT.Date, GlobalVariables.maxValue);        // -1  ok   0 ok
            if (diffMin < 0 || diffMax > 0)
            {
                MessageBox.Show(calendar.Localization.AppResources.outOfRangeWarningTX + "\n\n" + calendar.Localization.AppResources.outOfRangeWarningCNTX);
                // Reverses the one-day move on checkDT so it returns to the last in-range day, and
                // the method returns without redisplaying.
                if (diffMin < 0)
                {
                    GlobalVariables.checkDT = GlobalVariables.checkDT.AddDays(1);
                }
                else 
                {
                    GlobalVariables.checkDT = GlobalVariables.checkDT.AddDays(-1);
                }
                return;
            }
            #endregion

            #region info display
            // Set here and cleared again by selectDisplayDateData at the end of the redisplay.
            GlobalVariables.reDisplay = true;

            todayInfo();
            selectDisplayDateData();
            #endregion
            #endregion
        }

        #region tile
        /****************************************************/
        private void TileDisplay()
        {
            // Application Tile is always the first Tile, even if it is not pinned to Start.
            ShellTile TileToFind = ShellTile.ActiveTiles.First();
            // Application Tile is always the first Tile, even if it is not pinned to Start.
            if (TileToFind != null)
            {
                // Define the new data for StandardTileData properties you wish to update.
                StandardTileData NewTileData = new StandardTileData
                {
                    //get it from applocalization
                    Title = calendar.Localization.AppResources.AppTitle,
                    //info from today's date
                    BackTitle = backTitleText,
                    BackContent = backContentText,
                };

                // Update the Application Tile using the StandardTileData instance 
                // and the UpdateTile method.
                TileToFind.Update(NewTileData);
            }
        }
            #endregion

            /****************************************************/
            #endregion

    }
}
