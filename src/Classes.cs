/*
 * Collects the app's file and time helpers, the row types pages show, the static state pages share
 * and the fixed tables the calendar is built from. IOProcess reads text from files packed with the
 * app or from isolated storage, going through one store opened when the class is first used, and
 * can wrap text in a reader for parsing. calendarClass, mthRefrence and cMonthClass are plain
 * holders of values. Lists of the first two live in GlobalVariables, whose static fields any page
 * can read and write. GlobalFixValue keeps the data file paths and lookup arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;

namespace calendar
{
    public class IOProcess
    {
        /// <summary>
        /// Opened once for the whole app; every IOProcess storage method goes through this one
        /// store.
        /// </summary>
        public static IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        public static string ReadShipFileToString(string theURI)
        {
            string resultValue = "";

            // theURI is relative to the app package, such as GlobalFixValue.InitTimeGBURI, so the
            // file must ship with the app; isolated storage is not searched here.
            System.Windows.Resources.StreamResourceInfo sr = System.Windows.Application.GetResourceStream(new Uri(theURI, UriKind.Relative));
            StreamReader sRead = new StreamReader(sr.Stream);
            resultValue = sRead.ReadToEnd();
            sRead.Close();
            return resultValue;
        }

        /// <summary>
        /// Returns an empty string when the file is missing or any exception occurs while reading,
        /// since all exceptions are swallowed, so an empty result can also mean an empty file.
        /// </summary>
        public static string ReadDataToString(string theURI)
        {
            string returnValue = "";
            StreamReader theFile = null;
            try
            {
                if (store.FileExists(theURI))
                {
                    theFile = new StreamReader(new IsolatedStorageFileStream(theURI, FileMode.Open, store));
                    returnValue = theFile.ReadToEnd();
                    theFile.Close();
                }
            }
            catch
            {

            }
            return returnValue;
        }

        /// <summary>
        /// Encodes the text as UTF-8 into a memory stream so a string can be handed to code that
        /// reads from a StreamReader; the caller owns and closes the reader.
        /// </summary>
        public static StreamReader ConvertStringToStream(string theString)
        {
            StreamReader returnValue = null;

            byte[] byteArray = Encoding.UTF8.GetBytes(theString);
            MemoryStream stream = new MemoryStream(byteArray);
            returnValue = new StreamReader(stream);

            return returnValue;
        }

        /// <summary>
        /// theURI must lie inside theFolder, which is created first if absent; an existing file is
        /// replaced rather than appended to.
        /// </summary>
        public static void WriteToFile(string theURI, string theFolder, string theContent)
        {
            StreamWriter theFile;
            if (store.DirectoryExists(theFolder) == false)
            {
                store.CreateDirectory(theFolder);
                theFile = new StreamWriter(new IsolatedStorageFileStream(theURI, FileMode.Create, store));
            }
            else
            {
                if (store.FileExists(theURI))
                    store.DeleteFile(theURI);
                theFile = new StreamWriter(new IsolatedStorageFileStream(theURI, FileMode.Create, store));
            }
            // WriteLine adds a line break, so ReadDataToString later returns the content followed
            // by that break.
            theFile.WriteLine(theContent);
            theFile.Close();
        }

        /// <summary>
        /// Removes only the files directly in theFolder; the folder and any subfolders stay.
        /// GetFileNames returns bare names, so the folder prefix is added back for each delete.
        /// </summary>
        public static void DeleteDataFolder(string theFolder)
        {
            string[] files = store.GetFileNames(theFolder + "/*");
            if (files.Length > 0)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    store.DeleteFile(theFolder + "/" + files[i]);
                }
            }
        }

        /// <summary>
        /// Seconds from now until theDateTime: positive for a future time and negative for a past
        /// one, so one minute ahead gives about 60. The comparison is with local time, so
        /// theDateTime should be local too.
        /// </summary>
        public static double theTimeSpan(DateTime theDateTime)
        {
            double returnValue = 0;
            TimeSpan theTimeSpan = theDateTime - DateTime.Now;
            returnValue = theTimeSpan.TotalSeconds;
            return returnValue;
        }

        /// <summary>
        /// Seconds since the Unix epoch in UTC, with a fractional part; GetDateTime turns the value
        /// back into a local DateTime.
        /// </summary>
        public static double GetTimeStamp()
        {
            return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static DateTime GetDateTime(double theTimeStamp)
        {
            // The epoch DateTime has no kind and ToLocalTime treats that as UTC, so 0 gives the
            // epoch moment in the phone's time zone, for example 08:00 at UTC+8.
            DateTime returnValue = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(theTimeStamp).ToLocalTime();
            return returnValue;
        }

        /// <summary>
        /// The "#" format rounds to a whole number with no separators and only its first four
        /// digits are kept, so the source needs at least four digits or Substring throws.
        /// </summary>
        public static string GetVersionNo(double theSource)
        {
            //2009121002
            string returnValue = theSource.ToString("#");
            //"2009121002"
            returnValue = returnValue.Substring(0, 1) + "." + returnValue.Substring(1, 1) + "." + returnValue.Substring(2, 1) + "." + returnValue.Substring(3, 1);
            //"2.0.0.9"
            return returnValue;
        }
    }

    /// <summary>
    /// Holds gDate and cDate as strings with cDay as a number; GlobalVariables keeps lists of it in
    /// mthRef and g2cList.
    /// </summary>
    public class mthRefrence
    {
        public string gDate { get; set; }
        public string cDate { get; set; }
        public int cDay { get; set; }
    }

    public class cMonthClass
    {
        public string cDate { get; set; }
        public string cMonth { get; set; }
        public string cMonthBS { get; set; }
        public string yueZhu { get; set; }
    }

    /// <summary>
    /// Every value is a string so a page can show it directly. gb01 to gb12 form one set of twelve,
    /// and the c and tc suffixes give two more parallel sets of twelve.
    /// </summary>
    public class calendarClass
    {
        public string gDate { get; set; }
        public string gYearMonthLabel { get; set; }
        public string gMonth { get; set; }
        public string gDayOfWeek { get; set; }
        public string gDay { get; set; }

        public string nianZhu { get; set; }
        public string yueZhu { get; set; }
        public string riZhu { get; set; }
        public string shiZhu { get; set; }
        public string today8Words { get; set; }

        public string cDate { get; set; }
        public string cDayOfWeek { get; set; }
        public string cDay { get; set; }
        public string cYear { get; set; }
        public string cMonth { get; set; }
        public string taisui { get; set; }
        public string stars12 { get; set; }
        public string againt { get; set; }
        public string jieQi { get; set; }

        public string labelColor1 { get; set; }
        public string labelColor2 { get; set; }

        public string gb01 { get; set; }
        public string gb02 { get; set; }
        public string gb03 { get; set; }
        public string gb04 { get; set; }
        public string gb05 { get; set; }
        public string gb06 { get; set; }
        public string gb07 { get; set; }
        public string gb08 { get; set; }
        public string gb09 { get; set; }
        public string gb10 { get; set; }
        public string gb11 { get; set; }
        public string gb12 { get; set; }

        public string gb01c { get; set; }
        public string gb02c { get; set; }
        public string gb03c { get; set; }
        public string gb04c { get; set; }
        public string gb05c { get; set; }
        public string gb06c { get; set; }
        public string gb07c { get; set; }
        public string gb08c { get; set; }
        public string gb09c { get; set; }
        public string gb10c { get; set; }
        public string gb11c { get; set; }
        public string gb12c { get; set; }

        public string gb01tc { get; set; }
        public string gb02tc { get; set; }
        public string gb03tc { get; set; }
        public string gb04tc { get; set; }
        public string gb05tc { get; set; }
        public string gb06tc { get; set; }
        public string gb07tc { get; set; }
        public string gb08tc { get; set; }
        public string gb09tc { get; set; }
        public string gb10tc { get; set; }
        public string gb11tc { get; set; }
        public string gb12tc { get; set; }
    }
    
    /// <summary>
    /// Static state that lasts for the life of the app: the lists start empty, the strings start
    /// null until filled, and reDisplay starts true.
    /// </summary>
    public class GlobalVariables
    {
        /// <summary>
        /// Declared without a value, so it stays null until assigned.
        /// </summary>
        public static System.Windows.Threading.DispatcherTimer timer;
        public static List<calendarClass> jieQiList = new List<calendarClass>();
        public static List<calendarClass> timeGoodBadList = new List<calendarClass>();
        public static List<calendarClass> dayList = new List<calendarClass>();
        public static List<mthRefrence> mthRef = new List<mthRefrence>();
        public static List<mthRefrence> g2cList = new List<mthRefrence>();

        public static string nianZhu = null;
        public static string yueZhu = null;
        public static string riZhu = null;
        public static string shiZhu = null;
        public static string g2cRefData = null;
        public static string cMthData = null;
        public static string timeGBData = null;
        public static string checkDate = null;
        /// <summary>
        /// checkDT, minValue and maxValue hold DateTime.MinValue until assigned.
        /// </summary>
        public static DateTime checkDT;
        public static string cDate = null;
        public static bool reDisplay = true;
        public static DateTime minValue;
        public static DateTime maxValue;
    }

    /// <summary>
    /// Fixed values: the shipped data files, the names the pages show and the reference dates the pillars
    /// are counted from. tiangan and dizhi start where the code's index arithmetic needs them: tiangan[3] is
    /// 甲 and dizhi[3] is 子.
    /// </summary>
    public class GlobalFixValue
    {
        public static string InitG2CReferenceURI = "Data/g2cRef.xml";
        public static string InitMthRef = "Data/cMthRef.xml";
        public static string InitTimeGBURI = "Data/timeGB.xml";

        public static string[] tiangan = { "辛", "壬", "癸", "甲", "乙", "丙", "丁", "戊", "己", "庚" };
        public static string[] dizhi = { "酉", "戌", "亥", "子", "丑", "寅", "卯", "辰", "巳", "午", "未", "申" };
        /// <summary>
        /// Lines up with dizhi entry by entry, so animals[3] 鼠 goes with dizhi[3] 子.
        /// </summary>
        public static string[] animals = { "鸡", "狗", "猪", "鼠", "牛", "虎", "兔", "龙", "蛇", "马", "羊", "猴" };
        /// <summary>
        /// Index 0 is the first month, and the twelve entries have no separate leap-month name.
        /// </summary>
        public static string[] cmonths = { "正月", "二月", "三月", "四月", "五月", "六月", "七月", "八月", "九月", "十月", "冬月", "腊月" };
        /// <summary>
        /// January is index 0, one less than DateTime.Month.
        /// </summary>
        public static string[] gMonths = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        /// <summary>
        /// Thirty entries, so day n of the month is cdays[n - 1].
        /// </summary>
        public static string[] cdays = { "初一", "初二", "初三", "初四", "初五", "初六", "初七", "初八", "初九", "初十",
                                         "十一", "十二", "十三", "十四", "十五", "十六", "十七", "十八", "十九", "二十",
                                         "廿一", "廿二", "廿三", "廿四", "廿五", "廿六", "廿七", "廿八", "廿九", "三十" };
        /// <summary>
        /// Starts on Monday, while .NET DayOfWeek counts Sunday as 0, so a DayOfWeek value must be
        /// shifted before it indexes this array.
        /// </summary>
        public static string[] cDayOfWeek = { "星期一", "星期二", "星期三", "星期四", "星期五", "星期六", "星期日" };

        public static string referenceMonth = "1898-11";                        // a 甲子 month, before every lunar month in range
        public static DateTime referenceDay = new DateTime(1900, 12, 17);       // a 甲子 day, before 1901-01-01
        public static DateTime referenceAgainDate = new DateTime(1900, 11, 27); // the clash line's birth years count from here
    }
}
