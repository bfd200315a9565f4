/*
 * Handles the profile page's coin popup. A button press plays a rewarded video through the
 * platform video-ad service and polls that service for a result code. On a granting code it adds
 * coins to the loaded profile, plus a once-per-day bonus tracked in the daily process record. It
 * then saves both through SQLiteManager, refreshes the shown coin count and toasts a localized
 * message. Afterwards the button is re-armed by polling the same service until it reports
 * readiness.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// The popup is hidden and the button disabled first, so a second tap cannot start another
        /// video while this one plays.
        /// </summary>
        private async void onPopUpCoinAds(object sender, EventArgs e)
        {
            this.PopUpCoin.IsVisible = false;
            this.btnpopupcoinads.IsEnabled = false; 
            DependencyService.Get<IRVideoAds>().ShowVideo();
            bool addcoin = false;
            int res = 0;
            // Polls every 300 ms: codes 1 and 5 grant coins, codes 2 and -2 end without a reward,
            // and any code of -3 or below also ends the loop; every other code keeps it polling.
            while(res>-3)
            {
                await System.Threading.Tasks.Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 1)
                {
                    addcoin = true;
                    break;
                }
                if(res == -2)
                {
                    break;
                }
                if(res == 2)
                {
                    break;
                }
                if(res == 5)
                {
                    addcoin = true;
                    break;
                }
            }
            if(addcoin)
            {
                if (_profile != null)
                {
                    var manager = new SQLiteManager();
                    _profile.PTotalCoin = _profile.PTotalCoin + App.WatchAdsCoin;
                    string msg = "Hesabına " + App.WatchAdsCoin + " coin eklendi.";
                    if (App.AppCltr != "tr")
                        msg = App.WatchAdsCoin.ToString() + " coins added to your account.";
                    DailyProcess _dp = manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        // The bonus is added only while the day's ad flag is unset; e.g. with
                        // WatchAdsCoin 10 and DailyAdsCoin 5, the first ad of the day adds 15 and
                        // later ones add 10.
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin = _profile.PTotalCoin + App.DailyAdsCoin;
                            msg = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin) + " coin eklendi.";
                            msg = msg + Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin + " coin eklenecek.";
                            if (App.AppCltr != "tr")
                            {
                                msg = (App.WatchAdsCoin + App.DailyAdsCoin) + " coins added to your account.";
                                msg = msg + Environment.NewLine + "You'll earn " + App.DailyAdsCoin + " coins from your first ad every day";
                            }
                        }
                    }
                    // The daily record is written only after the profile update returns nonzero,
                    // so the bonus flag is not stored unless the coins were.
                    int rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        rslt = manager.Update<DailyProcess>(_dp);
                        DependencyService.Get<IMessageService>().ToastShort(msg);
                    }
                    manager.Dispose();
                }
            }
            // Runs after every outcome, rewarded or not, so the button always ends up re-armed or
            // showing a loading or offline state.
            CoinAdsButtonEnabled();
        }
        private void onPopUpCoinHide(object sender, EventArgs e)
        {
            this.PopUpCoin.IsVisible = false;
        } 
        /// <summary>
        /// Fire-and-forget async void; the button stays disabled with loading text until the
        /// service reports code 0.
        /// </summary>
        private async void CoinAdsButtonEnabled()
        {
            this.btnpopupcoinads.IsEnabled = false; 
            this.btnpopupcoinads.Text = App.Popupcoinadsbuttonloading;
            int res = -1;
            // Gives up after 30 polls at 300 ms, about 9 seconds.
            for(int i=0;i<30;i++)
            {
                await System.Threading.Tasks.Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if(res== 0)
                {
                    this.btnpopupcoinads.IsEnabled = true;
                    this.btnpopupcoinads.Text = AppResources.GenelCoinReklamIzle;
                    break;
                }
                this.btnpopupcoinads.IsEnabled = false;
            }
            // The detail text changes only when firstadsresult is 10: it is restored if the
            // service is ready, and otherwise replaced by a connection warning with offline button
            // text.
            if (firstadsresult==10 && res==0)
            {
                lblpopupcoindetail.Text = adsdetailtext;
            }
            else if (firstadsresult == 10 && res != 0)
            {
                string msg = "İnternet bağlantınız yok yada sorunlu." + Environment.NewLine + "İnternet bağlantından emin olduğunda coin arttırma işlemi yapabilirsin.";
                if (App.AppCltr != "tr")
                {
                    msg = "You have no internet connection or it's problematic";
                }
                lblpopupcoindetail.Text = msg;
                this.btnpopupcoinads.Text = App.Popupcoinadsbuttonloadingnotinternet;
            }
        }
    }
}
