/*
 * Runs the coin popup of the war page: buying coin packs through in-app billing, granting coins
 * for a rewarded video, and waiting for the next video to load. Bought or earned coins are added
 * to the shared _profile, saved with SQLiteManager and shown through SetProfileCoin. When the coin
 * popup closes, the field coindensonramodalac decides whether PopUpWarWarning or
 * PopUpAdditionalTime is shown again, and it is then cleared so that popup comes back only once.
 * The video flow polls IRVideoAds.GetResult every 300 ms: onPopUpCoinAds waits for the ad's
 * outcome, then CoinAdsButtonEnabled waits for the next ad to be ready.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Numbers;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
    public partial class WarPage : ContentPage
    {
        /// <summary>
        /// Buys one coin pack. The number of coins is read from productId itself, so the id must be
        /// "coin" followed by a number.
        /// </summary>
        private async void CoinBuy(string productId)
        {
            // The same billing instance is disconnected in the finally block, on every path,
            // including the early return when the connection fails.
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    return;
                }

                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase,
                                                           App.CoinDevId, null);
                //possibility that a null came through.

                if (purchase == null)
                {
                    //did not purchase
                    DependencyService.Get<IMessageService>().ToastLong($"did not purchase!");
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    //purchased
                    var consumedItem = await CrossInAppBilling.Current
                                             .ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);

                    // Coins are granted only after ConsumePurchaseAsync returns a result; a null
                    // result shows the "not consumed" toast and grants nothing.
                    if (consumedItem != null)
                    {
                        if (_profile != null)
                        {
                            // For example, "coin100" becomes "100" and then 100. An id with no
                            // numeric remainder makes Convert.ToInt32 throw, which the general
                            // catch below reports as an "Issue connecting" toast.
                            int coin = Convert.ToInt32(productId.Replace("coin", "").Trim());
                            SQLiteManager manager = new SQLiteManager();
                            _profile.PTotalCoin = _profile.PTotalCoin + coin;
                            // The in-memory total has already been raised; a nonzero update count
                            // is what gates the coin label refresh and the toast.
                            int rslt = manager.Update(_profile);
                            if (rslt != 0)
                            {
                                SetProfileCoin(_profile.PTotalCoin);
                                string msg = "Hesabına " + coin.ToString() + " coin eklendi.";
                                if (App.AppCltr != "tr")
                                {
                                    msg = coin.ToString() + " coins added to your account.";
                                }

                                DependencyService.Get<IMessageService>().ToastShort(msg);
                            }
                            manager.Dispose();
                        }
                        // Both coin popups close once consumption succeeds, even if the profile
                        // was not saved or _profile is null.
                        PopUpCoinBuy.IsVisible = false;
                        PopUpCoin.IsVisible = false;
                        // Reopens the popup that was open before the coin popup, so the player
                        // returns to where they were.
                        if(coindensonramodalac == "Uyarı")
                        {
                            PopUpWarWarning.IsVisible = true;
                            coindensonramodalac = "";                            
                        }
                        else if (coindensonramodalac == "Eksüre")
                        {
                            PopUpAdditionalTime.IsVisible = true;
                            coindensonramodalac = "";
                        }
                    }
                    else
                    {
                        //not consumed
                        DependencyService.Get<IMessageService>().ToastLong($"not consumed!!");
                    }

                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                var message = string.Empty;
                // Only these four errors set a message; any other PurchaseError leaves it empty.
                switch (purchaseEx.PurchaseError)
                {
                    case PurchaseError.AppStoreUnavailable:
                        message = "Currently the app store seems to be unavailble. Try again later.";
                        break;
                    case PurchaseError.BillingUnavailable:
                        message = "Billing seems to be unavailable, please try again later.";
                        break;
                    case PurchaseError.PaymentInvalid:
                        message = "Payment seems to be invalid, please try again.";
                        break;
                    case PurchaseError.PaymentNotAllowed:
                        message = "Payment does not seem to be enabled/allowed, please try again.";
                        break;

                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessageService>().ToastLong("Issue connecting: " + ex.Message);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Closes the coin popup, plays a rewarded video and grants coins if the polled result
        /// allows it.
        /// </summary>
        async void onPopUpCoinAds(object sender, EventArgs e)
        {


            PopUpCoin.IsVisible = false;

            if (coindensonramodalac == "Uyarı")
            {
                PopUpWarWarning.IsVisible = true;
                coindensonramodalac = "";
            }
            else if (coindensonramodalac == "Eksüre")
            {
                PopUpAdditionalTime.IsVisible = true;
                coindensonramodalac = "";
            }

            // The button stays disabled while the ad plays, so the ad cannot be started twice;
            // CoinAdsButtonEnabled at the end decides when to enable it again.
            btnpopupcoinads.IsEnabled = false;
            DependencyService.Get<IRVideoAds>().ShowVideo();

            bool addcoin = false;
            int res = 0;
            // Polls every 300 ms. Results 1 and 5 grant coins, -2 and 2 stop without coins, and
            // any value of -3 or less ends the loop. Every other value keeps polling.
            while (res > -3)
            {
                await Task.Delay(300);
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
                if (_profile != null)
                {
                    SQLiteManager manager = new SQLiteManager();
                    // The reward is added first; the daily bonus below can add more to the same
                    // total.
                    _profile.PTotalCoin = _profile.PTotalCoin + App.WatchAdsCoin;
                    string msg = "Hesabına " + App.WatchAdsCoin + " coin eklendi.";
                    if (App.AppCltr != "tr")
                    {
                        msg = App.WatchAdsCoin.ToString() +  " coins added to your account.";
                    }


                    // The first ad of the day also adds DailyAdsCoin and marks the day as done.
                    // For example, if WatchAdsCoin were 10 and DailyAdsCoin 20, the first ad would
                    // add 30 and later ads that day would add 10.
                    DailyProcess _dp = manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin = _profile.PTotalCoin + App.DailyAdsCoin;
                            msg = "Hesabına " + (App.WatchAdsCoin+App.DailyAdsCoin).ToString() + " coin eklendi.";
                            msg += Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin.ToString() + " coin eklenecek.";
                            if (App.AppCltr != "tr")
                            {
                                msg = (App.WatchAdsCoin+App.DailyAdsCoin).ToString()+ " coins added to your account.";
                                msg += Environment.NewLine + "You'll earn " + App.DailyAdsCoin.ToString() + " coins from your first ad every day";
                            }
                        }
                    }
                                        
                    // The profile is saved before _dp. The daily flag is stored, and the toast
                    // shown, only if the profile update returns nonzero.
                    int rslt = manager.Update(_profile);
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        rslt = manager.Update(_dp);
                        
                        DependencyService.Get<IMessageService>().ToastShort(msg);
                    }
                    manager.Dispose();
                }
            }

            // Runs whether or not coins were granted, so the button is prepared for the next ad.
            this.CoinAdsButtonEnabled();
        }

        /// <summary>
        /// Closes the coin popup without a reward and restores the earlier popup in the same way as
        /// the purchase and video paths.
        /// </summary>
        void onPopUpCoinHide(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;

            if (coindensonramodalac == "Uyarı")
            {
                PopUpWarWarning.IsVisible = true;
                coindensonramodalac = "";
            }
            else if (coindensonramodalac == "Eksüre")
            {
                PopUpAdditionalTime.IsVisible = true;
                coindensonramodalac = "";
            }
        }

        /// <summary>
        /// Polls up to 30 times at 300 ms, about 9 seconds, for GetResult to return 0. Only then is
        /// the button enabled with its normal text; otherwise it stays disabled with the loading
        /// text.
        /// </summary>
        async void CoinAdsButtonEnabled()
        {
            btnpopupcoinads.IsEnabled = false;
           btnpopupcoinads.Text = App.Popupcoinadsbuttonloading;

            int res = -1;
            for (int i = 0; i < 30; i++)
            {
                await Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                if (res == 0)
                {
                    this.btnpopupcoinads.IsEnabled = true;
                    this.btnpopupcoinads.Text = Resx.AppResources.GenelCoinReklamIzle;
                    break;
                }
                this.btnpopupcoinads.IsEnabled = false;
            }

            // The detail label changes only when firstadsresult is 10. It shows adsdetailtext if
            // an ad became ready, and otherwise a connection message together with the no-internet
            // button text.
            if(firstadsresult == 10 && res == 0)
            {
                lblpopupcoindetail.Text = adsdetailtext;
            }
            else if (firstadsresult == 10 && res != 0)
            {
                string msg = "İnternet bağlantın yok yada sorunlu." + Environment.NewLine + "İnternet bağlantından emin olduğunda coin arttırma işlemi yapabilirsin.";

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
