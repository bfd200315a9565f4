/*
 * Drives a coin popup on the war page, where the player watches a rewarded video ad to earn coins
 * through the IRVideoAds dependency service. Opening the popup reads the ad result code and may
 * start a video load. CoinAdsButtonEnabled then polls until the watch button can be enabled.
 * onPopUpCoinAds plays the video, polls for the outcome and, on a rewarding code, credits the
 * profile and the once-a-day bonus in SQLite. The fields adsdetailtext and firstadsresult carry
 * state from opening the popup to the later polling.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Xamarin.Forms;

namespace ConquerTheWorld.Views
{
    public partial class WarPage2 : ContentPage
    {
        /// <summary>
        /// Acts as a toggle: a visible popup is hidden, and a hidden one is shown after checking
        /// the ad state.
        /// </summary>
        void onPopUpCoinShow(object sender, System.EventArgs e)
        {
            if (PopUpCoin.IsVisible)
            {
                PopUpCoin.IsVisible = false;
            }
            else
            {
                // The text is kept in a field so CoinAdsButtonEnabled can put it back on the label
                // once a load succeeds.
                adsdetailtext = App.Popupcoinadsdetail;
                PopUpCoin.IsVisible = true;
                // The code is stored because CoinAdsButtonEnabled compares firstadsresult with 10
                // to decide whether to rewrite the label after polling.
                firstadsresult = DependencyService.Get<IRVideoAds>().GetResult();
                if (firstadsresult == 10)
                {
                    lblpopupcoindetail.Text = "İnternet kontrolü yapılıyor...";
                    DependencyService.Get<IRVideoAds>().LoadVideo();
                    CoinAdsButtonEnabled();
                }
                else
                {
                    lblpopupcoindetail.Text = adsdetailtext;
                }
            }
        }

        void onPopUpCoinPay(object sender, System.EventArgs e)
        {
            PopUpCoin.IsVisible = false;
        }

        /// <summary>
        /// The button is disabled before the video starts so the ad cannot be launched twice while
        /// it plays.
        /// </summary>
        async void onPopUpCoinAds(object sender, System.EventArgs e)
        {
            PopUpCoin.IsVisible = false;
            btnpopupcoinads.IsEnabled = false;
            DependencyService.Get<IRVideoAds>().ShowVideo();
            bool addcoin = false;

            int res = 0;
            // Polls every 300 ms. Codes 1 and 5 end the loop with a reward, codes -2 and 2 end it
            // without one, and any code of -3 or lower also stops it. Every other value keeps
            // waiting.
            while (res > -3)
            {
                await System.Threading.Tasks.Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 1)
                {
                    addcoin = true;
                    break;
                }
                else if (res == -2)
                {
                    break;
                }
                else if (res == 2)
                {
                    break;
                }
                else if (res == 5)
                {
                    addcoin = true;
                    break;
                }
            }
            if (addcoin)
            {
                // The reward is WatchAdsCoin every time. DailyAdsCoin is added as well when
                // today's DailyProcess record still marks the ad as not done, and the record is
                // flipped so the bonus is paid once.
                if (_profile != null)
                {
                    SQLiteManager manager = new SQLiteManager();
                    _profile.PTotalCoin += App.WatchAdsCoin;
                    string msg = "Hesabına 100 coin eklendi.";

                    DailyProcess _dp = manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin += App.DailyAdsCoin;
                            msg = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coin eklendi.";
                            msg += System.Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin.ToString() + " coin eklenecek.";
                        }
                    }
                    int rslt = manager.Update(_profile);
                    // The coin label, the DailyProcess save and the toast all happen only when the
                    // profile update returns a nonzero result.
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        rslt = manager.Update(_dp);
                        DependencyService.Get<IMessageService>().ToastShort(msg);
                    }
                    manager.Dispose();
                }
            }
            // Polls again so the button is re-enabled once another video is ready.
            CoinAdsButtonEnabled();
        }

        void onPopUpCoinHide(object sender, System.EventArgs e)
        {
            PopUpCoin.IsVisible = false;
        }

        /// <summary>
        /// Checks the ad result up to 30 times, 300 ms apart, so it waits about 9 seconds. The
        /// button is enabled and relabelled as soon as the code is 0.
        /// </summary>
        async void CoinAdsButtonEnabled()
        {
            btnpopupcoinads.IsEnabled = false;
            btnpopupcoinads.Text = App.Popupcoinadsbuttonloading;

            int res = -1;
            for (int i = 0; i < 30; i++)
            {
                await System.Threading.Tasks.Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 0)
                {
                    btnpopupcoinads.IsEnabled = true;
                    btnpopupcoinads.Text = "Reklam İzle";
                    break;
                }
                else
                {
                    btnpopupcoinads.IsEnabled = false;
                }
            }

            // The label changes only when opening the popup started a load (code 10). It is
            // restored on success, or replaced with the no-connection text if code 0 never
            // arrived.
            if (firstadsresult == 10 && res == 0)
            {
                lblpopupcoindetail.Text = adsdetailtext;
            }
            else if (firstadsresult == 10 && res != 0)
            {
                string msg = "İnternet bağlantınız yok yada sorunlu." + System.Environment.NewLine + "İnternet bağlantından emin olduğunda coin arttırma işlemi yapabilirsin.";
                lblpopupcoindetail.Text = msg;
                btnpopupcoinads.Text = App.Popupcoinadsbuttonloadingnotinternet;
            }
        }
    }
}
