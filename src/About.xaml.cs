/*
 * Sets up the About page. The title joins the app title and the about label, and a version line is
 * cut from the assembly's full name. Three buttons hand off to phone tasks for a store review, a
 * feedback email and a web page, and each of those tasks opens outside the app.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using calendar.Localization;
using Microsoft.Phone.Tasks;
using System.Reflection;

namespace calendar
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();

            aboutTitle.Title = AppResources.AppTitle + " | " + AppResources.aboutTX;

            String theAssembly = Assembly.GetExecutingAssembly().FullName;
            versionTB.Text = AppResources.versionTX + theAssembly.Split('=')[1].Split(',')[0];
        }    

        private void reviewButton_Click(object sender, RoutedEventArgs e)
        {
            string tag = (sender as Button).Tag as string;
            // Only the tag "Review" opens the review task; any other tag does nothing.
            switch (tag)
            {
                case "Review":
                    MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
                    marketplaceReviewTask.Show();
                    break;
            }
        }

        private void feedbackButton_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "support@appmaker.example";
            emailComposeTask.Subject = AppResources.AppTitle+" - Bugs Reporting / Sugguestion";
            emailComposeTask.Show();
        }

        private void donationButton_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.URL = "http://www.appmaker.example/wpapps/chinesecalendar/default.htm";
            webBrowserTask.Show();
        }
    }
}
