/*
 * Hands out one shared AppResources through an instance property, so XAML can bind to localized
 * strings.
 */
using calendar.Localization;

namespace calendar
{
    public class LocalizedStrings
    {
        public LocalizedStrings()
        {
        }
        private static AppResources localizedResources = new AppResources();

        public AppResources Localizedresources
        {
            get { return localizedResources; }
        }
    }
}
