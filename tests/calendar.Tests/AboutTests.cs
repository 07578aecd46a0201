/*
 * Drives the app's about page through the phone host, with no screen. The first test taps to the
 * about page and checks the lines that Phone.Screen draws. It then taps each link button and finds
 * the line its task printed, then presses Back to reach the main page. The second test calls the
 * review handler directly, through reflection, with a button tagged "Feedback" and checks that no
 * review task prints.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using WindowsPhone;
using Xunit;

namespace calendar.Tests
{
    public class AboutTests
    {
        [Fact]
        public void AboutShowsTheVersionAndOpensReviewFeedbackAndDonate()
        {
            StringWriter output = PhoneRun.Start();

            Phone.Tap("about");
            string screen = Phone.Screen();
            // The newlines on both sides mean this must be a whole line, since Screen joins its
            // lines with "\n".
            Assert.Contains("\n吉凶时辰 | about\n", screen);
            Assert.Contains("\nVersion: 1.0.0.0\n", screen);
            Phone.Tap("review");
            Phone.Tap("feedback");
            Phone.Tap("donate");
            Assert.Contains("MarketplaceReviewTask\n", output.ToString());
            Assert.Contains("EmailComposeTask: to support@appmaker.example subject 吉凶时辰 - Bugs Reporting / Sugguestion\n", output.ToString());
            Assert.Contains("WebBrowserTask: http://www.appmaker.example/wpapps/chinesecalendar/default.htm\n", output.ToString());

            Assert.True(Phone.Back());
            Assert.IsType<MainPage>(Phone.Page);
        }

        [Fact]
        public void OnlyTheReviewTagOpensTheReview()
        {
            StringWriter output = PhoneRun.Start();
            Phone.Tap("about");

            // The handler is not public, so it is reached by reflection, and the page passed in is
            // the About page the tap showed.
            MethodInfo click = typeof(About).GetMethod("reviewButton_Click", BindingFlags.Instance | BindingFlags.NonPublic);
            click.Invoke(Phone.Page, new object[] { new Button { Tag = "Feedback" }, new RoutedEventArgs() });
            Assert.DoesNotContain("MarketplaceReviewTask", output.ToString());
        }
    }
}
