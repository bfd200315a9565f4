/*
 * Holds app-wide static settings that pages read and write, and starts the app. The constructor
 * sets the locale and fills the popup texts from the localized resources. It then reads the device
 * screen size to work out the play-area bounds and shows the Setup page last.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Localization;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld
{
    public partial class App : Application
    {
        public static string DbName { get; set; } = "portfoycity.db3";
        public static string BackPage { get; set; } = "SelectCountryPage";
        public static string Nckname { get; set; } 
        public static List<NickNames> ListNickName { get; set; } = new List<NickNames>();
        public static bool WarPageWaitGifReload { get; set; } = true;
        public static List<Country> _LCList{ get; set; } = new List<Country>();
        /// <summary>
        /// The popup texts are read by the constructor once it has set AppResources.Culture, so
        /// they come in the device's language.
        /// </summary>
        public static string Popupcoinadsdetail { get; set; }
        public static int WatchAdsCoin { get; set; } = 100;
        public static int DailyWarCoin { get; set; } = 100;
        public static int DailyAdsCoin { get; set; } = 100;
        public static string Popupcoinadsbuttonloading { get; set; }
        public static string Popupcoinadsbuttonloadingnotinternet { get; set; }
        public static string Popuploadinggeneral { get; set; }
        public static double ScreenW{ get; set; } = 0;
        public static double ScreenH { get; set; } = 0;
        public static int RLWarMaxH { get; set; } = 0;
        public static int RLWarMaxW { get; set; } = 0;
        public static int EmojiHW { get; set; } = 50;
        public static int CoinRate { get; set; } = 1;
        /// <summary>
        /// Becomes "tr" only when the culture name is exactly tr-TR; any other culture, tr-CY
        /// included, keeps "eng".
        /// </summary>
        public static string AppCltr { get; set; } = "eng";
        public static string CoinDevId { get; set; } = "YOUR_DEVELOPER_ID";
        public App()
        {   
            InitializeComponent();
            // The locale is set before the culture is read, and AppResources.Culture is assigned
            // before any resource string is read, so the popup texts come from that culture.
            DependencyService.Get<ILocalize>().SetLocale();
            var cInfo = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            AppResources.Culture = cInfo;
            Popupcoinadsdetail = AppResources.GenelCoinAciklama1 + AppResources.GenelCoinAciklama2;
            Popupcoinadsbuttonloading = AppResources.GenelBekleyin;
            Popupcoinadsbuttonloadingnotinternet = AppResources.GenelInternetYok;
            Popuploadinggeneral = AppResources.GenelLutfenBekleyiniz + "...";
            if (cInfo.Name == "tr-TR")
                AppCltr = "tr";
            // The emojis land at random inside the play area: the screen less the page's padding,
            // bars and labels, and less one emoji so that each stays whole.
            DeviceHelper device = DependencyService.Get<IDeviceHelper>().GetDevice();
            ScreenW = device.ScreenWidth;
            ScreenH = device.ScreenHeight;
            // With a 360 by 640 screen and EmojiHW of 50: RLWarMaxW = 360 - 20 - 50 = 290 and
            // RLWarMaxH = 640 - 200 - 50 = 390. Changing EmojiHW later does not update these
            // values.
            RLWarMaxW = (int)ScreenW - 20 - EmojiHW;
            RLWarMaxH = (int)ScreenH - 200 - EmojiHW;
            // Assigned last, so every static value above is ready before the first page is built.
            MainPage = new Setup();
        }

        /// <summary>
        /// Start, sleep and resume do no work, so screen sizes and texts are not refreshed after
        /// the constructor runs.
        /// </summary>
        protected override void OnStart()
        {            
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
