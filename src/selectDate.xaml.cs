/*
 * Lets the user pick a day between GlobalVariables.minValue and maxValue and hands it back to the
 * main page. picker_ValueChanged stores the pending choice in date, stripped to the day and kept
 * within the range. Done copies it into checkDT and checkDate and sets reDisplay, so the main page
 * recomputes when it is shown again; cancel leaves the shared values untouched.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace calendar
{
    public partial class selectDate : PhoneApplicationPage
    {
        public selectDate()
        {
            // ValueChanged is hooked before the picker's starting value is set below, so that
            // assignment runs picker_ValueChanged and date starts out as checkDT's day instead of
            // unset.
            InitializeComponent();

            // Set up the DatePicker controls.
            datePicker.ValueChanged += new EventHandler<DateTimeValueChangedEventArgs>(picker_ValueChanged);

            PrepareApplicationBar();

            //show the selected date
            datePicker.Value = GlobalVariables.checkDT;

            //for localization
            ApplicationTitle.Text = calendar.Localization.AppResources.AppTitle;   //"吉凶时辰";
            PageTitle.Text = calendar.Localization.AppResources.goToDateTX;
            // Builds the range notice twice, once from the English and once from the Chinese
            // resource strings, with both bounds formatted as yyyy-MM-d like checkDate.
            noticeTB.Text = calendar.Localization.AppResources.notice1TX
                + GlobalVariables.minValue.ToString("yyyy-MM-d")
                + calendar.Localization.AppResources.notice2TX
                + GlobalVariables.maxValue.ToString("yyyy-MM-d")
                + calendar.Localization.AppResources.notice3TX
                + "\n \n"
                + calendar.Localization.AppResources.noticeCN1TX
                + GlobalVariables.minValue.ToString("yyyy-MM-d")
                + calendar.Localization.AppResources.noticeCN2TX
                + GlobalVariables.maxValue.ToString("yyyy-MM-d")
                + calendar.Localization.AppResources.noticeCN3TX;
            
        }

        #region class variables
        /// <summary>
        /// The picker's current choice at midnight; confirm_Click copies it into checkDT.
        /// </summary>
        private DateTime date;

        #endregion
        #region some methods

            #region top function
        /****************************************************/
        private void PrepareApplicationBar()
        {
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;

            var select = new ApplicationBarIconButton(new Uri("/Toolkit.Content/ApplicationBar.Check.png", UriKind.Relative));
            select.Text = "done";
            select.Click += new EventHandler(confirm_Click);
            ApplicationBar.Buttons.Add(select);

            var close = new ApplicationBarIconButton(new Uri("/Toolkit.Content/ApplicationBar.Cancel.png", UriKind.Relative));
            close.Text = "cancel";
            close.Click += new EventHandler(cancel_Click);
            ApplicationBar.Buttons.Add(close);

        }

            /****************************************************/
            #endregion
        #endregion

        #region button functions
        
        //done
        private void confirm_Click(object sender, EventArgs e)
        {
            // MainPage's Loaded handler checks this flag to decide whether to recompute the
            // display.
            GlobalVariables.reDisplay = true;
            GlobalVariables.checkDT = date;
            // checkDT is left at midnight here; MainPage's Loaded handler rebuilds it at 23:01
            // from checkDate.
            GlobalVariables.checkDate = GlobalVariables.checkDT.ToString("yyyy-MM-d");

            NavigationService.GoBack();
        }

        //cancel
        private void cancel_Click(object sender, EventArgs e)
        {
            // Leaves checkDT, checkDate and reDisplay as they were, so the main page keeps its
            // current day.
            NavigationService.GoBack();
        }

        private void picker_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            date = e.NewDateTime.Value;

            // The round trip through the short date string drops the time of day, so both bounds
            // are compared by date alone.
            date = Convert.ToDateTime(date.ToShortDateString());  // to comapre only by date

            int diffMin = DateTime.Compare(date, GlobalVariables.minValue);   //-1 ok   0 ok
            int diffMax = DateTime.Compare(date, GlobalVariables.maxValue);        // -1  ok   0 ok
            if (diffMin < 0 || diffMax > 0)
            {
                MessageBox.Show(calendar.Localization.AppResources.outOfRangeWarningTX + " \n \n"
                    + calendar.Localization.AppResources.outOfRangeWarningCNTX);

                // An out-of-range pick falls back to the day already shown on the main page, both
                // in date and in the picker.
                date = GlobalVariables.checkDT;
                datePicker.Value = GlobalVariables.checkDT;
                return;
            }
            {
                // Writes the midnight value back so the picker holds exactly what confirm_Click
                // will use.
                datePicker.Value = date;
            }
        }

        #endregion
    }
}
