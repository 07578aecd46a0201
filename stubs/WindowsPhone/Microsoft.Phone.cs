// Stand-in for the Windows Phone 8 runtime: the Microsoft.Phone types (controls, shell, tasks) that the app's
// code and views use. The tile and the tasks print what they would show; the phone host reads the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get; set; }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        /// <summary>
        /// The app makes its one frame; the phone shows its pages in it.
        /// </summary>
        public PhoneApplicationFrame()
        {
            WindowsPhone.Phone.Frame = this;
        }

        public object Content { get; private set; }
        public bool CanGoBack { get { return backStack.Count > 0; } }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Makes the page of the XAML at source (its x:Class) and shows it; a missing XAML raises NavigationFailed.
        /// </summary>
        public bool Navigate(Uri source)
        {
            // Navigation finishes within this call here: the page is made and Navigated and Loaded
            // are raised before it returns, whereas on the phone navigation completes after the
            // call has returned.
            Assembly app = Application.Current.GetType().Assembly;
            XDocument xaml = WindowsPhone.XamlLoader.Read(app, source);
            if (xaml == null)
            {
                if (NavigationFailed != null)
                    NavigationFailed(this, new NavigationFailedEventArgs(source, new InvalidOperationException("No XAML at " + source)));
                return false;
            }
            PhoneApplicationPage page = null;
            try
            {
                page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType((string)xaml.Root.Attribute(WindowsPhone.XamlLoader.X + "Class"), true));
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            if (Content != null)
                backStack.Push((PhoneApplicationPage)Content);
            Show(page, source);
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop(), null);
        }

        private void Show(PhoneApplicationPage page, Uri source)
        {
            page.NavigationService = new NavigationService(this);
            Content = page;
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs(page, source));
            page.RaiseLoaded();
        }
    }

    /// <summary>
    /// Holds only a title here, without the items and selection of the platform's Pivot.
    /// </summary>
    public class Pivot : FrameworkElement
    {
        public object Title { get; set; }
    }

    public class PivotItem : FrameworkElement
    {
        public object Header { get; set; }
    }

    public class DateTimeValueChangedEventArgs : EventArgs
    {
        public DateTimeValueChangedEventArgs(DateTime? oldDateTime, DateTime? newDateTime)
        {
            OldDateTime = oldDateTime;
            NewDateTime = newDateTime;
        }

        public DateTime? OldDateTime { get; private set; }
        public DateTime? NewDateTime { get; private set; }
    }

    public class DatePicker : FrameworkElement
    {
        private DateTime? value;

        public event EventHandler<DateTimeValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Raises ValueChanged when the value changes, not when the same value is set again.
        /// </summary>
        public DateTime? Value
        {
            get { return value; }
            set
            {
                DateTime? old = this.value;
                this.value = value;
                if (old != value && ValueChanged != null)
                    ValueChanged(this, new DateTimeValueChangedEventArgs(old, value));
            }
        }
    }

    public class DragCompletedGestureEventArgs : EventArgs
    {
        public DragCompletedGestureEventArgs(double horizontalChange, double verticalChange)
        {
            HorizontalChange = horizontalChange;
            VerticalChange = verticalChange;
        }

        public double HorizontalChange { get; private set; }
        public double VerticalChange { get; private set; }
    }

    public class GestureListener
    {
        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;

        internal void RaiseDragCompleted(DragCompletedGestureEventArgs e)
        {
            if (DragCompleted != null)
                DragCompleted(this, e);
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum ApplicationBarMode
    {
        Default,
        Minimized
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        double Opacity { get; set; }
        ApplicationBarMode Mode { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    /// <summary>
    /// IsVisible and Opacity start at false and 0 here, unlike the platform's bar, which starts
    /// visible and opaque.
    /// </summary>
    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; }
        public double Opacity { get; set; }
        public ApplicationBarMode Mode { get; set; }
        public IList Buttons { get; } = new List<ApplicationBarIconButton>();
        public IList MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton(Uri iconUri)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }

    public class StandardTileData
    {
        public string Title { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
    }

    public class ShellTile
    {
        /// <summary>
        /// The app's one primary tile.
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles { get; } = new[] { new ShellTile() };

        /// <summary>
        /// Prints the tile's three texts on one line instead of changing a tile on the start
        /// screen.
        /// </summary>
        public void Update(StandardTileData data)
        {
            WindowsPhone.Phone.Print(("Tile: " + data.Title + " | " + data.BackTitle + " | " + data.BackContent).Replace("\n", " / "));
        }
    }

    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
#pragma warning disable CS0067 // the phone raises these when it suspends an app, which this host never does
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceReviewTask
    {
        /// <summary>
        /// Each task's Show here only prints a line and returns, where the phone opens the store
        /// review page, the mail composer or the browser.
        /// </summary>
        public void Show()
        {
            WindowsPhone.Phone.Print("MarketplaceReviewTask");
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        public void Show()
        {
            WindowsPhone.Phone.Print("EmailComposeTask: to " + To + " subject " + Subject);
        }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            WindowsPhone.Phone.Print("WebBrowserTask: " + URL);
        }
    }
}
