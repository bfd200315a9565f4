/*
 * Runs the coin side of the country map page: spending coins to make a whole country very happy,
 * opening the coin popup, buying coin packs through in-app billing and earning coins from rewarded
 * videos. Each reward or purchase changes _profile.PTotalCoin, saves the profile with a new
 * SQLiteManager and, when the update returns nonzero, shows the new balance through
 * SetProfileCoin. The fields adsdetailtext and firstadsresult link the popups: the upgrade handler
 * writes its shortfall text into adsdetailtext, and onPopUpCoinShow stores the first video result
 * that CoinAdsButtonEnabled reads later. Each billing method connects, does its work and
 * disconnects in a finally block.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
	public partial class CountryMapPage : ContentPage
	{
        /// <summary>
        /// Charges coins to move every person in _cntryAdsUpgradeVHappy to the very happy group, or
        /// opens the coin popup with a shortfall message if the balance is too low; nothing happens
        /// when no country is selected.
        /// </summary>
        void onPopUpBoostAdsUpgrade(object sender, EventArgs e)
        {
            int _rtcoin = 10;
            // PLevel holds text, so the literal "Seviye" is removed before parsing: "Seviye 3"
            // gives 3. Text that is still not a number makes Convert.ToInt32 throw.
            int _pLevel = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
            // Base price per person rises with level: 10 for level 1 or below, 20, 30 and 40 for
            // levels 2 to 4, and 50 for level 5 and above (level 7 also gives 50).
            if (_pLevel == 2) { _rtcoin = 20; }
            else if (_pLevel == 3) { _rtcoin = 30; }
            else if (_pLevel == 4) { _rtcoin = 40; }
            else if (_pLevel >= 5) { _rtcoin = 50; }

            if (_cntryAdsUpgradeVHappy != null)
            {
                // Price scales with the people not yet very happy (CFirst minus CVHappy) and
                // App.CoinRate; for example level 3 with CFirst 5, CVHappy 2 and a rate of 2 costs
                // 30 * 3 * 2 = 180. _rtcoin now holds the total, which the shortfall message also
                // shows.
                _rtcoin = _rtcoin * (_cntryAdsUpgradeVHappy.CFirst - _cntryAdsUpgradeVHappy.CVHappy) * App.CoinRate;
                if (_profile.PTotalCoin >= _rtcoin)
                {
                    SQLiteManager manager = new SQLiteManager();

                    _profile.PTotalCoin = _profile.PTotalCoin - _rtcoin;

                    // The country's current counts are kept in locals because they are needed for
                    // both the profile totals and the sum before the country fields are cleared
                    // below.
                    int _tlVSad = _cntryAdsUpgradeVHappy.CVSad;
                    int _tlSad = _cntryAdsUpgradeVHappy.CSad;
                    int _tlUnstable = _cntryAdsUpgradeVHappy.CUnStable;
                    int _tlHappy = _cntryAdsUpgradeVHappy.CHappy;
                    int _tlVHappy = _cntryAdsUpgradeVHappy.CVHappy;

                    int _addVHappy = _tlVSad + _tlSad + _tlUnstable + _tlHappy + _tlVHappy;

                    _profile.PTotalVSad = _profile.PTotalVSad - _tlVSad;
                    _profile.PTotalSad = _profile.PTotalSad - _tlSad;
                    _profile.PTotalUnStable = _profile.PTotalUnStable - _tlUnstable;
                    _profile.PTotalHappy = _profile.PTotalHappy - _tlHappy;
                    _profile.PTotalVHappy = _profile.PTotalVHappy - _tlVHappy;
                    _profile.PTotalVHappy = _profile.PTotalVHappy + _addVHappy;
                    // The profile, with its lower coin balance, is saved first; the country is
                    // changed and saved only if this update returns nonzero.
                    int _rslt = manager.Update(_profile);

                    if (_rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        _cntryAdsUpgradeVHappy.CVSad = 0;
                        _cntryAdsUpgradeVHappy.CSad = 0;
                        _cntryAdsUpgradeVHappy.CUnStable = 0;
                        _cntryAdsUpgradeVHappy.CHappy = 0;
                        _cntryAdsUpgradeVHappy.CVHappy = _addVHappy;
                        _cntryAdsUpgradeVHappy.CIsHalfLose = 0;
                        _cntryAdsUpgradeVHappy.CCoin = 0;
                        // Any LoseCountry row found for this country with war ID 0 is deleted, so
                        // it no longer counts as a lost country once all its people are very
                        // happy.
                        LoseCountry lcn = manager.LoseCountry_GetByWarIDandLCID(0, _cntryAdsUpgradeVHappy.ID);
                        if (lcn != null)
                        {
                            manager.Delete<LoseCountry>(lcn.ID);
                        }
                        _rslt = manager.Update(_cntryAdsUpgradeVHappy);
                        if (_rslt != 0)
                        {
                            // After the country row is saved, LoadData reloads the page, and the
                            // boost popup then shows the very happy image and a message naming the
                            // country. The upgrade button is hidden.
                            LoadData();
                            
                            PopUpBoostAds.IsVisible = true;
                            btnpopupboostadsupgrade.IsVisible = false;
                            imgpopupboostads.Source = "emojivhappy.png";
                            string cntryname = "";
                            if (_cntryAdsUpgradeVHappy != null)
                            {
                                cntryname = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName);
                            }
                            cntryname = cntryname + "ki tüm insanlar artık çok mutlu.";
                            // Cultures other than "tr" get an English sentence that uses CNameEng
                            // in place of the Turkish suffixed name.
                            if (App.AppCltr != "tr")
                            {
                                cntryname = "All the people in " + _cntryAdsUpgradeVHappy.CNameEng + " are very happy now.";
                            }
                            lblpopupboostadstext.Text = cntryname;

                        }
                    }
                    // The manager is disposed only on this path; the shortfall branch does not
                    // create one.
                    manager.Dispose();

                }
                else
                {
                    // The shortfall text goes into adsdetailtext, which onPopUpCoinShow shows in
                    // the coin popup. In Turkish it is built inline with the required amount and
                    // an optional nickname prefix; other cultures join resource strings around
                    // _rtcoin.
                    if (App.AppCltr == "tr")
                    {
                        adsdetailtext = CommonActions.FixTextdeda(_cntryAdsUpgradeVHappy.CName) + "ki insanları çok mutlu yapmak için coin'in yetersiz.En az " + _rtcoin.ToString() + " coin'in olmalı. Coin satın alabilir yada reklam izleyerek coin'lerini arttırabilirsin.";
                        if (App.Nckname != "")
                        {
                            adsdetailtext = App.Nckname + adsdetailtext;
                        }
                    }
                    else
                    {
                        adsdetailtext = AppResources.GenelEmojiSevmeUyari11;
                        if (App.Nckname != "")
                        {
                            adsdetailtext = App.Nckname + AppResources.GenelEmojiSevmeUyari12;
                        }
                        adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari2 + _rtcoin.ToString() + AppResources.GenelEmojiSevmeUyari2Coin;
                        adsdetailtext = adsdetailtext + AppResources.GenelEmojiSevmeUyari3;
                    }
                    // onPopUpCoinShow toggles, so if the coin popup is already open this call
                    // closes it instead of showing the message.
                    onPopUpCoinShow(null, null);

                }
            }
        }

        void onPopUpBoostAdsHide(object sender, EventArgs e)
        {
            PopUpBoostAds.IsVisible = false;
        }



        /// <summary>
        /// Toggles the coin popup. On opening, it falls back to App.Popupcoinadsdetail when no
        /// message is set, then reads the video provider's state once and stores it in
        /// firstadsresult for CoinAdsButtonEnabled.
        /// </summary>
        void onPopUpCoinShow(object sender, EventArgs e)
        {
            if (PopUpCoin.IsVisible)
            {
                PopUpCoin.IsVisible = false;
            }
            else
            {
                if (adsdetailtext == "") { adsdetailtext = App.Popupcoinadsdetail; }
                PopUpCoin.IsVisible = true;
                firstadsresult = DependencyService.Get<IRVideoAds>().GetResult();
                // When the first result is 10, a connection-check text is shown, a video load is
                // requested and CoinAdsButtonEnabled polls until an ad is ready. Any other result
                // shows adsdetailtext at once.
                if (firstadsresult == 10)
                {
                    lblpopupcoindetail.Text = AppResources.GenelCoinInternetKontrol + "...";
                    DependencyService.Get<IRVideoAds>().LoadVideo();
                    CoinAdsButtonEnabled();
                }
                else
                {
                    lblpopupcoindetail.Text = adsdetailtext;
                }

            }
        }

        /// <summary>
        /// GetCoinBuyProducts is async void and returns at its first await, so the purchase popup
        /// opens while the store query is still running; the labels fill in when the prices arrive.
        /// </summary>
        private async void onPopUpCoinPay(object sender, EventArgs e)
        {
            GetCoinBuyProducts();
            await Task.Delay(1);
			ShowPopup("PopUpCoinBuy");
		}
        /// <summary>
        /// Each pack button passes a product ID whose number is the coin amount that CoinBuy parses
        /// out of it.
        /// </summary>
        private async void onPopUpCoinBuy1(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("1000coin");
        }
        private async void onPopUpCoinBuy2(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("5000coin");
        }
        private async void onPopUpCoinBuy3(object sender, EventArgs e)
        {
            await Task.Delay(1);
            CoinBuy("10000coin");
        }
        void onPopUpCoinBuyHide(object sender, EventArgs e)
		{
			PopUpCoinBuy.IsVisible = false;
		}
		/// <summary>
		/// Fills the three pack labels with their amounts and the store's localized prices.
		/// Products missing from the store reply leave their labels unchanged, and errors are only
		/// shown as a long toast.
		/// </summary>
		private async void GetCoinBuyProducts()
		{
			var billing = CrossInAppBilling.Current;
			try
			{
                //you must have the in app id as product id yourself!!!
                string[] productIds = { "1000coin", "5000coin", "10000coin" };
                var connected = await billing.ConnectAsync();

				if (!connected) { return; }
                string _coin = "coins";
                // The unit word is "coin" for Turkish and "coins" for other cultures.
                if (App.AppCltr == "tr") { _coin = "coin"; }
                IEnumerable<InAppBillingProduct> items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                foreach (var item in items)
                {
                    if (item.ProductId == "1000coin")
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
                // Runs also after the early return on a failed connection, so each ConnectAsync
                // here is matched by a disconnect.
                await billing.DisconnectAsync();
            }

        }
        /// <summary>
        /// Buys one coin pack, consumes it and credits the coins to the profile. The popups close
        /// only after a purchase has been consumed.
        /// </summary>
        private async void CoinBuy(string productId)
		{
			
			var billing = CrossInAppBilling.Current;
			try
			{
				var connected = await billing.ConnectAsync();

				if (!connected) { return; }

				//try to purchase item
				var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, App.CoinDevId);
				if (purchase == null)
				{
                    DependencyService.Get<IMessageService>().ToastLong("did not purchase!");
                    // did not purchase
                }
				else
				{
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        //has been bought!
                        var consumedItem = await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                        if (consumedItem != null)
                        {
                            if (_profile != null)
                            {
                                // Removing "coin" from the product ID gives the amount: "5000coin"
                                // becomes 5000.
                                int _tlCoin = Convert.ToInt32(productId.Replace("coin", "").Trim());
                                SQLiteManager manager = new SQLiteManager();
                                _profile.PTotalCoin = _profile.PTotalCoin + _tlCoin;
                                int _rslt = manager.Update(_profile);
                                if (_rslt != 0)
                                {
                                    SetProfileCoin(_profile.PTotalCoin);
                                    string msgx = "Hesabına " + _tlCoin.ToString() + " coin eklendi.";
                                    if (App.AppCltr != "tr") { msgx = _tlCoin.ToString() + " coins added to your account."; }
                                    DependencyService.Get<IMessageService>().ToastShort(msgx);
                                }
                                manager.Dispose();
                            }
                            PopUpCoinBuy.IsVisible = false;
                            PopUpCoin.IsVisible = false;
                        }
                        else
                            DependencyService.Get<IMessageService>().ToastLong("not consumed!!");
                    }
                }

            }
			catch (InAppBillingPurchaseException purchaseEx)
			{
				var message = string.Empty;
				// Only four store errors get a message. Any other error, such as a cancelled
				// purchase, leaves message empty, so the method returns without a toast, though
				// finally still disconnects.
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

				if (string.IsNullOrWhiteSpace(message)) { return; }
				DependencyService.Get<IMessageService>().ToastLong(message);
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
        /// Looks up an existing purchase of productId and consumes it so it can be bought again.
        /// Billing errors show a short toast and other exceptions are ignored.
        /// </summary>
        public  async void WasItemPurchased(string productId)
        {
			var billing = CrossInAppBilling.Current;
			try
			{
				var connected = await billing.ConnectAsync();

				if (!connected) { return; }

				//check purchases
				var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				//check for null just incase
				var _prchs = purchases?.Where(p => p.ProductId == productId).FirstOrDefault();
				// _prchs is used only after Any confirms a matching purchase exists, so it is not
				// null here.
				if (purchases?.Any(p => p.ProductId == productId) ?? false)
				{
					await CrossInAppBilling.Current.ConsumePurchaseAsync(_prchs.ProductId, _prchs.PurchaseToken);
				}
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{
                DependencyService.Get<IMessageService>().ToastShort(purchaseEx.Message);
            }
			catch (Exception)
			{
            }
			finally
			{
				await billing.DisconnectAsync();
			}
        }

        /// <summary>
        /// Plays a rewarded video and polls its result every 300 ms. A result of 1 or 5 grants
        /// coins, -2 or 2 ends with no reward, and the loop also stops once the result is -3 or
        /// lower. The button stays disabled while this runs.
        /// </summary>
        private async void onPopUpCoinAds(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
            
            btnpopupcoinads.IsEnabled = false;
            
            DependencyService.Get<IRVideoAds>().ShowVideo();
            bool addcoin = false;
            int _result = 0;
            while (_result > -3)
            {
                await Task.Delay(300);
                _result = DependencyService.Get<IRVideoAds>().GetResult();
                if (_result == 1)
                {
                    addcoin = true;
                    break;
                }
                else if (_result == -2)
                {
                    break;
                }
                else if (_result == 2)
                {
                    break;
                } else if (_result == 5)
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
                    // The base reward is App.WatchAdsCoin. If today's DailyProcess row is still
                    // marked not done, it is marked done and App.DailyAdsCoin is added once; with
                    // 20 and 50 the first ad of the day gives 70 and later ads give 20.
                    _profile.PTotalCoin = _profile.PTotalCoin + App.WatchAdsCoin;
                    string msgx = "Hesabına " + App.WatchAdsCoin + " coin eklendi.";
                    if (App.AppCltr != "tr") msgx = App.WatchAdsCoin.ToString() + " coins added to your account.";
                    DailyProcess _dp = manager.DailyProcess_Get();
                    if (_dp != null)
                    {
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin = _profile.PTotalCoin + App.DailyAdsCoin;
                            msgx = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coin eklendi.";
                            msgx = msgx + System.Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin.ToString() + " coin eklenecek.";
                            if (App.AppCltr != "tr")
                            {
                                msgx = (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coins added to your account.";
                                msgx = msgx + System.Environment.NewLine + "You'll earn " + App.DailyAdsCoin.ToString() + " coins from your first ad every day";
                            }
                        }
                    }
                    // The profile is saved before the daily row; the daily flag is stored and the
                    // toast shown only when the profile update returns nonzero.
                    int _rslt = manager.Update(_profile);

                    if (_rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        _rslt = manager.Update(_dp);
                        DependencyService.Get<IMessageService>().ToastShort(msgx);
                    }
                    manager.Dispose();
                }
            }
            // Polling starts again so the button turns back on when the next ad is ready.
            CoinAdsButtonEnabled();
        }
        
        void onPopUpCoinHide(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
        }
        /// <summary>
        /// Keeps the ad button disabled with a loading label, and polls the video provider up to 30
        /// times at 300 ms (about 9 seconds), turning the button on as soon as the result is 0.
        /// </summary>
        private async void CoinAdsButtonEnabled()
        {
            btnpopupcoinads.IsEnabled = false;
            btnpopupcoinads.Text = App.Popupcoinadsbuttonloading;
            int st = -1;
            for (int i = 0; i < 30; i++)
            {
                await Task.Delay(300);
                st = DependencyService.Get<IRVideoAds>().GetResult();
                if (st == 0)
                {
                    //butonu aktive et
                    btnpopupcoinads.IsEnabled = true;
                    btnpopupcoinads.Text = AppResources.GenelCoinReklamIzle;
                    break;
                }
                else
                {
                    //butonu disable et
                    btnpopupcoinads.IsEnabled = false;
                }
            }

            // The detail label is changed only when onPopUpCoinShow saw 10 first. An ad that
            // became ready shows adsdetailtext, and one that never did shows the no-connection
            // text and button label.
            if (firstadsresult == 10 && st == 0)
            {
                lblpopupcoindetail.Text = adsdetailtext;
            }
            else if (firstadsresult == 10 && st != 0)
            {

                string _txt = "İnternet bağlantınız yok yada sorunlu." + System.Environment.NewLine + "İnternet bağlantından emin olduğunda coin arttırma işlemi yapabilirsin.";
                if (App.AppCltr != "tr") { _txt = "You have no internet connection or it's problematic"; }

                lblpopupcoindetail.Text = _txt;
                btnpopupcoinads.Text = App.Popupcoinadsbuttonloadingnotinternet;
            }
        }
    }
}
