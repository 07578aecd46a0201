// Stand-in for the Windows Phone 8 runtime: the phone host. It starts the app as the phone does, prints the
// screen, and turns the commands it reads (or the tests call) into taps, drags, date picks and the Back key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public static class Phone
    {
        /// <summary>
        /// Where the phone prints the screen, message boxes, tasks and the tile.
        /// </summary>
        public static TextWriter Output = Console.Out;

        internal static PhoneApplicationFrame Frame;

        public static PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)Frame.Content; }
        }

        internal static void Print(string line)
        {
            Output.WriteLine(line);
        }

        /// <summary>
        /// Starts the app, then reads commands from standard input, one a line, until its end, printing the
        /// screen after each. Gives the exit code: 1 when an exception escapes the app unhandled.
        /// </summary>
        public static int Run(Application app)
        {
            try
            {
                Start(app);
                Print(Screen());
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (!Command(line.Trim()))
                        return 0;
                    Print(Screen());
                }
                return 0;
            }
            catch (Exception e)
            {
                Print("Unhandled exception: " + e.Message);
                return 1;
            }
        }

        private static bool Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            double dx, dy;
            DateTime date;
            if (words.Length > 1 && words[0] == "tap")
                Tap(line.Substring(4).Trim());
            else if (words.Length == 3 && words[0] == "swipe" && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                Swipe(dx, dy);
            else if (words.Length == 2 && words[0] == "pick" && DateTime.TryParseExact(words[1], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                Pick(date);
            else if (line == "back")
                return Back();
            else
                Print("Commands: tap TEXT, swipe DX DY, pick YYYY-MM-DD, back");
            return true;
        }

        /// <summary>
        /// Launching, then the manifest's DefaultTask page.
        /// </summary>
        public static void Start(Application app)
        {
            XDocument manifest;
            using (Stream stream = app.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"))
                manifest = XDocument.Load(stream);
            string page = (string)manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
            Dispatch(() =>
            {
                PhoneApplicationService.Current.RaiseLaunching();
                Frame.Navigate(new Uri(page, UriKind.Relative));
            });
        }

        /// <summary>
        /// Taps the app-bar button or menu item, or else the Button, whose text is text; false when the page has none.
        /// </summary>
        public static bool Tap(string text)
        {
            IApplicationBar bar = Page.ApplicationBar;
            ApplicationBarMenuItem item = bar == null ? null : bar.Buttons.Cast<ApplicationBarMenuItem>()
                .Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == text);
            Button button = Page.elements.OfType<Button>().FirstOrDefault(b => Convert.ToString(b.Content) == text);
            if (item == null && button == null)
            {
                Print("Nothing to tap: " + text);
                return false;
            }
            Dispatch(() =>
            {
                if (item != null)
                    item.RaiseClick();
                else
                    button.RaiseClick();
            });
            return true;
        }

        /// <summary>
        /// A drag on the page: DragCompleted with these changes.
        /// </summary>
        public static void Swipe(double horizontalChange, double verticalChange)
        {
            foreach (GestureListener listener in Page.elements.OfType<GestureListener>().ToList())
                Dispatch(() => listener.RaiseDragCompleted(new DragCompletedGestureEventArgs(horizontalChange, verticalChange)));
        }

        /// <summary>
        /// The user picks this date in the page's DatePicker.
        /// </summary>
        public static void Pick(DateTime date)
        {
            DatePicker picker = Page.elements.OfType<DatePicker>().FirstOrDefault();
            if (picker == null)
                Print("No date picker on this page");
            else
                Dispatch(() => picker.Value = date);
        }

        /// <summary>
        /// The hardware Back key: the page before, or on the first page Closing, and false for the end of the run.
        /// </summary>
        public static bool Back()
        {
            if (Frame.CanGoBack)
            {
                Dispatch(Frame.GoBack);
                return true;
            }
            Dispatch(PhoneApplicationService.Current.RaiseClosing);
            return false;
        }

        /// <summary>
        /// An exception that escapes a handler goes to Application.UnhandledException, and on when not handled there.
        /// </summary>
        private static void Dispatch(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(e, false);
                Application.Current.RaiseUnhandledException(args);
                if (!args.Handled)
                    throw;
            }
        }

        /// <summary>
        /// The current page's XAML walked in order, then the app bar.
        /// </summary>
        public static string Screen()
        {
            List<string> lines = new List<string> { "=== " + Page.GetType().Name + " ===" };
            foreach (object element in Page.elements)
            {
                switch (element)
                {
                    case TextBlock text:
                        lines.Add(text.Text);
                        break;
                    case Button button:
                        lines.Add("[" + button.Content + "]");
                        break;
                    case Pivot pivot:
                        lines.Add(Convert.ToString(pivot.Title));
                        break;
                    case PivotItem item:
                        lines.Add("-- " + item.Header + " --");
                        break;
                    case DatePicker picker:
                        lines.Add("date: " + picker.Value?.ToString("yyyy-MM-dd"));
                        break;
                    case ListBox list when list.ItemsSource != null && !(list.ItemsSource is string):
                        foreach (object item in list.ItemsSource)
                            lines.AddRange(Draw(list.ItemTemplate, item, null));
                        break;
                }
            }
            IApplicationBar bar = Page.ApplicationBar;
            if (bar != null)
            {
                lines.Add("app bar: " + string.Join(" | ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(b => b.Text)));
                if (bar.MenuItems.Count > 0)
                    lines.Add("menu: " + string.Join(" | ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(m => m.Text)));
            }
            return string.Join("\n", lines.Where(l => !string.IsNullOrEmpty(l)));
        }

        /// <summary>
        /// Draws an item through a template: a horizontal StackPanel's texts on one line, every other text on a
        /// line of its own, and the colours bound from the item in brackets after the text they paint.
        /// </summary>
        private static List<string> Draw(XElement e, object item, string paint)
        {
            foreach (string brush in new[] { "Background", "Foreground" })
            {
                string colour = Bound(e, brush, item);
                if (colour != null)
                    paint = paint == null ? colour : paint + "/" + colour;
            }
            if (e.Name.LocalName == "TextBlock")
            {
                string text = Bound(e, "Text", item) ?? (string)e.Attribute("Text");
                return new List<string> { paint == null ? text : text + " [" + paint + "]" };
            }
            List<string> lines = e.Elements().SelectMany(c => Draw(c, item, paint)).ToList();
            if ((string)e.Attribute("Orientation") == "Horizontal")
                return new List<string> { string.Join(" ", lines) };
            return lines;
        }

        private static string Bound(XElement e, string attribute, object item)
        {
            Match binding = Regex.Match((string)e.Attribute(attribute) ?? "", @"^\{Binding (\w+)\}$");
            if (!binding.Success)
                return null;
            PropertyInfo property = item.GetType().GetProperty(binding.Groups[1].Value);
            return Convert.ToString(property.GetValue(item));
        }
    }
}
