/*
 * Drives this page's popup overlays and its coin economy. ShowPopup switches between three
 * overlays, while the coin panel PopUpCoin is toggled on its own. Coin purchases go through the
 * in-app billing plugin in this order: connect, fetch prices or purchase, consume, then credit
 * coins to _profile, save it through SQLiteManager and refresh the shown total. Rewarded-video
 * coins come from polling IRVideoAds.GetResult every 300 ms. The fields firstadsresult and
 * adsdetailtext are set when the coin panel opens and read later by CoinAdsButtonEnabled.
 */
using System;
using System.Threading.Tasks;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
    public partial class SelectCountryWarPage : ContentPage
    {

        /// <summary>
        /// Hides all three overlays first, so at most one of them is visible afterwards. A name
        /// that matches none leaves all three hidden. PopUpCoin is not affected.
        /// </summary>
        private void ShowPopup(string popup)
        {
            PopUpInfo.IsVisible = false;
            PopUpLoading.IsVisible = false;
            PopUpCoinBuy.IsVisible = false;
            if(popup== "PopUpInfo")
            {
                PopUpInfo.IsVisible = true;
            }
            if(popup== "PopUpLoading")
            {
                PopUpLoading.IsVisible = true;
            }
            if(popup== "PopUpCoinBuy")
            {
                PopUpCoinBuy.IsVisible = true;
            }
        }

        /// <summary>
        /// Only state "1" also hides the profile, back and next buttons. Any other value leaves
        /// them as they are and just shows the loading overlay with the given text.
        /// </summary>
        private void ShowLoadingPopup(string text, string state)
        {
            lblpopuploadingtext.Text = text;
            //ilk loading olduğu zaman 1 olarak belirleniyor. bu durumda alttaki menülerde görünme işlemi yapılıyor
            if (state == "1")
            {
                btnProfile.IsVisible = false;
                btnBack.IsVisible = false;
                btnNext.IsVisible = false;
            }
            ShowPopup("PopUpLoading");
        }

        void onPopUpCoinShow(object sender, EventArgs e)
        {
            // Acts as a toggle: a tap while the panel is open closes it and skips the ad checks
            // below.
            if (PopUpCoin.IsVisible)
            {
                PopUpCoin.IsVisible = false;
                return;
            }

            adsdetailtext = App.Popupcoinadsdetail;
            PopUpCoin.IsVisible = true;
            // Stored in a field so that CoinAdsButtonEnabled can later choose which detail text to
            // show.
            firstadsresult = DependencyService.Get<IRVideoAds>().GetResult();
            // A result of 10 shows a connection-check message, starts loading a video and runs the
            // readiness poll. Any other result shows the stored detail text straight away.
            if (firstadsresult == 10)
            {
                lblpopupcoindetail.Text = Resx.AppResources.GenelCoinInternetKontrol + "...";
                DependencyService.Get<IRVideoAds>().LoadVideo();
                CoinAdsButtonEnabled();
            }
            else
            {
                lblpopupcoindetail.Text = adsdetailtext;
            }
        }

        async void onPopUpCoinPay(object sender, EventArgs e)
        {
            // GetCoinBuyProducts is async void and is not awaited, so the buy popup opens at once
            // and the labels fill in when the store answers.
            GetCoinBuyProducts();
            await Task.Delay(1);
            ShowPopup("PopUpCoinBuy");
        }

        async void onPopUpCoinBuy1(object sender, EventArgs e)
        {
            await Task.Delay(1);
            // The numeric prefix of each product id is parsed by CoinBuy as the coin amount, and
            // the ids must match those requested in GetCoinBuyProducts.
            CoinBuy("1000coin");
        }
        async void onPopUpCoinBuy2(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("5000coin");
        }
        async void onPopUpCoinBuy3(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("10000coin");
        }
        void onPopUpCoinBuyHide(object sender, EventArgs e)
        {
            PopUpCoinBuy.IsVisible = false;
        }


        /// <summary>
        /// Writes the name and localized price of each returned product into its own label pair. A
        /// product the store does not return keeps its previous label text. The finally block
        /// disconnects on every path, including the early return when connecting fails.
        /// </summary>
        async void GetCoinBuyProducts()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var productIds = new string[] { "1000coin", "5000coin", "10000coin" };

                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected)
                    return;

                // Sets the unit word for the labels: "coin" for the tr culture and "coins"
                // otherwise, so 5000coin shows as "5000 coins".
                string _coin = "coins";
                if (App.AppCltr == "tr") _coin = "coin";

                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                foreach (var item in items)
                {
                    if(item.ProductId== "1000coin")
                    {
                        lblpopupcoinbuyproduct1.Text = "1000 " + _coin;
                        lblpopupcoinbuyproductprice1.Text = item.LocalizedPrice;
                    }
                    else if (item.ProductId == "5000coin")
                    {
                        lblpopupcoinbuyproduct2.Text = "5000 " + _coin;
                        lblpopupcoinbuyproductprice2.Text = item.LocalizedPrice;
                    }
                    else if (item.ProductId == "10000coin")
                    {
                        lblpopupcoinbuyproduct3.Text = "10000 " + _coin;
                        lblpopupcoinbuyproductprice3.Text = item.LocalizedPrice;
                    }
                }
            }
            catch (InAppBillingPurchaseException pEx)
            {
                DependencyService.Get<IMessageService>().ToastLong(pEx.Message);
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessageService>().ToastLong(ex.Message);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Consuming the purchase before crediting lets the same product be bought again. Coins are
        /// credited only when consumption returns a non-null item.
        /// </summary>
        async void CoinBuy(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected)
                    return;

                // A null purchase shows a toast. A state other than Purchased falls through to the
                // finally block without a message.
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, App.CoinDevId, null);
                if (purchase == null)
                {
                    DependencyService.Get<IMessageService>().ToastLong("did not purchase!");
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    var consumedItem = await Plugin.InAppBilling.CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);

                    if (consumedItem != null)
                    {

                        if(_profile!= null)
                        {
                            // The coin amount is derived from the product id: "5000coin" becomes
                            // "5000" after removing "coin", which parses to 5000. Ids therefore
                            // need digits followed by "coin".
                            int coin = Convert.ToInt32(productId.Replace("coin","").Trim());
                            SQLiteManager manager = new SQLiteManager();
                            // The total is raised in memory before saving. The display and the
                            // toast only follow when Update returns a nonzero result.
                            _profile.PTotalCoin += coin;
                            int rslt = manager.Update(_profile);
                           
                            if (rslt != 0)
                            {
                                SetProfileCoin(_profile.PTotalCoin);
                                string msg = "Hesabına " + coin.ToString() + " coin eklendi.";
                                if (App.AppCltr != "tr") msg = coin.ToString() + " coins added to your account.";
                                DependencyService.Get<IMessageService>().ToastShort(msg);
                            }
                            manager.Dispose();
                        }
                        // Both popups close after a consumed purchase, even when _profile is null.
                        PopUpCoinBuy.IsVisible = false;
                        PopUpCoin.IsVisible = false;
                    }
                    else
                    {
                        DependencyService.Get<IMessageService>().ToastLong("not consumed!!");
                    }

                    return;
                }




            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                string message = string.Empty;

                // Only four error codes get a message. Any other code leaves message empty.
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
                // Runs after the early returns as well, so every connect is paired with a
                // disconnect.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Closes the coin panel and disables its button so the video cannot be started twice. It
        /// then starts the video and polls for the outcome.
        /// </summary>
        async void onPopUpCoinAds(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
            btnpopupcoinads.IsEnabled = false;

            DependencyService.Get<IRVideoAds>().ShowVideo();

            bool addcoin = false;

            int res = 0;
            // The loop ends through a break on results 1, -2, 2 or 5, or when a result of -3 or
            // lower arrives. Only 1 and 5 credit coins.
            while (res > -3)
            {
                await Task.Delay(300);
                res = DependencyService.Get<IRVideoAds>().GetResult();
                //sonucu bekleyik sorun çıktaysa çıkış 

                //her şey tamam ve gösterim bitirse .. hesaba aktar
                if (res == 1)
                {
                    addcoin = true;
                    break;
                }

                //reklam tamamlanmadan çıktıysa
                if (res == -2)
                {
                    break;
                }
                //ads yüklenemedi
                if (res == 2)
                {
                    break;
                }

                //coin aktarma
                if (res == 5)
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
                    // For example, with a watch reward of 20 and a daily bonus of 50, the first ad
                    // of the day adds 70 and each later ad adds 20.
                    _profile.PTotalCoin += App.WatchAdsCoin;
                    string msg = "Hesabına " + App.WatchAdsCoin + " coin eklendi.";
                    if (App.AppCltr != "tr") msg = App.WatchAdsCoin.ToString() + " coins added to your account.";

                    // The daily record grants the bonus once. If ads are still marked not done,
                    // the record is marked done, the daily coins are added and the message is
                    // rewritten with the combined sum.
                    DailyProcess _dp = manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin += App.DailyAdsCoin;
                            msg = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin) + " coin eklendi.";
                            msg += Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin + " coin eklenecek.";
                            if (App.AppCltr != "tr")
                            {
                                msg = (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coins added to your account.";
                                msg += Environment.NewLine + "You'll earn " + App.DailyAdsCoin + " coins from your first ad every day";
                            }
                        }
                    }
                    // The profile is saved first. The daily record is saved only after a nonzero
                    // profile update, so the bonus flag is stored only together with the coins.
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

            // Reruns the readiness poll, so the button stays disabled until the next video reports
            // ready.
            CoinAdsButtonEnabled(); //hafif bekleme olsun tekrar kullanılmasın diye

        }

        void onPopUpCoinHide(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
        }

        /// <summary>
        /// Polls up to 30 times at 300 ms, about 9 seconds. A result of 0 enables the button with
        /// the watch-ad text and stops the loop. If 0 never arrives, the button stays disabled with
        /// the loading text.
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
                    btnpopupcoinads.IsEnabled = true;
                    btnpopupcoinads.Text = Resx.AppResources.GenelCoinReklamIzle;
                    break;
                }
                btnpopupcoinads.IsEnabled = false;
            }
            // The detail text changes here only when the panel opened with result 10. On readiness
            // it returns to the ads detail. On timeout it shows a no-connection message and a
            // distinct button text.
            if (firstadsresult == 10 && res == 0)
            {
                lblpopupcoindetail.Text = adsdetailtext;
            }
            else if (firstadsresult == 10 && res != 0)
            {
                string msg = "İnternet bağlantınız yok yada sorunlu." + Environment.NewLine + "İnternet bağlantından emin olduğunda coin arttırma işlemi yapabilirsin.";
                if (App.AppCltr != "tr") msg = "You have no internet connection or it's problematic";
                lblpopupcoindetail.Text = msg;
                btnpopupcoinads.Text = App.Popupcoinadsbuttonloadingnotinternet;
            }
        }

    }
}
