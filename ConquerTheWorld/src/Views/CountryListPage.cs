/*
 * Shows the player's stored wars as a coloured list and gives each war a detail alert. The same
 * page holds a top bar of profile totals and a coin popup with two ways to gain coins: store
 * purchases and rewarded video ads. The constructor loads the profile and wars from SQLite, then
 * starts polling whether an ad is ready. Coin awards change the in-memory `_profile` first, save
 * it through `SQLiteManager.Update`, and then animate the coin label. Overlays are XAML elements
 * shown or hidden through `IsVisible`. Ad progress comes only from polling the numeric codes
 * returned by `IRVideoAds.GetResult`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace ConquerTheWorld.Views
{
    public partial class CountryListPage : ContentPage
    {
        /// <summary>
        /// Returns true at once so the platform does not navigate back by itself. The confirmation
        /// dialog runs later on the main thread. Only if the user accepts does it call the base
        /// handler and then ask the platform `ICloseApplication` service to close the app.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string msg = Resx.AppResources.GenelGeriButonDetay1;
                // A non-empty nickname switches to the second resource text, with the nickname put
                // in front of it.
                if (App.Nckname != "")
                {
                    msg = App.Nckname + Resx.AppResources.GenelGeriButonDetay2;
                }
                if (await DisplayAlert(Resx.AppResources.GenelGeriButonBaslik, msg, Resx.AppResources.GenelGeriButonAccept, Resx.AppResources.GenelGeriButonCancel))
                {
                    base.OnBackButtonPressed();
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });
            return true;
        }

        /// <summary>
        /// Stays -1 until the coin popup first opens, when it takes the ad service result read at
        /// that moment. `CoinAdsButtonEnabled` checks it against 10 to decide whether to report the
        /// connection state after polling.
        /// </summary>
        private int firstadsresult = -1;
        /// <summary>
        /// Copied from `App.Popupcoinadsdetail` here and again each time the coin popup opens. It
        /// is the detail text shown when an ad is available.
        /// </summary>
        private string adsdetailtext = "";

        /// <summary>
        /// Filled by `LoadData`. Purchases and ad rewards add to `PTotalCoin` on this object before
        /// saving it. If it is null, no coins are credited.
        /// </summary>
        MyProfile _profile = null;

        public CountryListPage()
        {
            InitializeComponent();
            adsdetailtext = App.Popupcoinadsdetail;
            // Not awaited: the async polling starts here and returns at its first delay, so the
            // constructor goes on while the button stays in its loading state.
            CoinAdsButtonEnabled();
            //COIN STACK POP UP
            TapGestureRecognizer singleTap_lblprofilecoin = new TapGestureRecognizer();
            singleTap_lblprofilecoin.Tapped += (s, e) =>
            {
                onPopUpCoinShow(s, e);
            };
            lblprofilecoin.GestureRecognizers.Add(singleTap_lblprofilecoin);

            //LOAD DATA
            LoadData();
            string txtBilgilendirme = Resx.AppResources.CLPBilgilendirmeYazisi1;
            if (App.Nckname != "")
            {
                txtBilgilendirme = App.Nckname + Resx.AppResources.CLPBilgilendirmeYazisi2;
            }
            // Sets the intro text under the list, addressed to the player by nickname when one is
            // stored.
            DetailText(txtBilgilendirme, 1);
        }

        /// <summary>
        /// Opens one `SQLiteManager` for the whole method and reads the profile before the wars, so
        /// the top bar is filled before the list. It ends by disposing the manager.
        /// </summary>
        private void LoadData()
        {
            //PROFILE
            SQLiteManager manager = new SQLiteManager();
            _profile = manager.MyProfile_Get();
            LoadTopBar();
            //WARS
            List<WarRow> listsource = new List<WarRow>();
            List<Wars> nowwar = manager.Wars_All();
            foreach (Wars item in nowwar)
            {
                Color strwc = Color.Gray;
                string strwt = "";
                // State codes map to colour and text as follows. "0" means new. "1", "5" and "6"
                // all show as in progress with the same colour. "2" means won, "3" means lost in
                // tomato, and "4" means agreement. Any other code stays gray with an empty status.
                switch (item.WState)
                {
                    case "0":
                        strwc = Color.FromHex("#006064");
                        strwt = Resx.AppResources.CLPDurumYeni;
                        break;
                    case "1":
                        strwc = Color.FromHex("#00B8D4");
                        strwt = Resx.AppResources.CLPDurumDevamEdiyor;
                        break;
                    case "2":
                        strwc = Color.FromHex("#84FFFF");
                        strwt = Resx.AppResources.CLPDurumKazandin;
                        break;
                    case "3":
                        strwc = Color.Tomato;
                        strwt = Resx.AppResources.CLPDurumKaybettin;
                        break;
                    case "4":
                        strwc = Color.FromHex("#E0F7FA");
                        strwt = Resx.AppResources.CLPDurumAnlasma;
                        break;
                    case "5":
                        strwc = Color.FromHex("#00B8D4");
                        strwt = Resx.AppResources.CLPDurumDevamEdiyor;
                        break;
                    case "6":
                        strwc = Color.FromHex("#00B8D4");
                        strwt = Resx.AppResources.CLPDurumDevamEdiyor;
                        break;
                }
                // After the first row has been added, every later war in state "0" is deleted from
                // the database instead of being listed. A state "0" war only survives when it
                // comes first in `Wars_All` order. With states [0, 1, 0], the first two are listed
                // and the third is deleted. With states [1, 0], the second is deleted.
                if (listsource.Count > 0 && item.WState == "0")
                {
                    manager.Delete<Wars>(item.ID);
                }
                else
                {
                    string cntrname = "";
                    // The war's country id is looked up. The English column is used only when the
                    // culture code is exactly "eng". If no country matches, the stored `WMatch`
                    // text is used as the name.
                    Country waract = manager.Country_ByID(item.WCID);
                    if (waract != null)
                    {
                        if (App.AppCltr == "eng")
                        {
                            cntrname = waract.CNameEng;
                        }
                        else
                        {
                            cntrname = waract.CName;
                        }
                    }
                    else
                    {
                        cntrname = item.WMatch;
                    }
                    cntrname = cntrname + " " + Resx.AppResources.CLPMucadelesi;
                    WarRow warRow = new WarRow
                    {
                        ID = item.ID,
                        Name = cntrname,
                        Date = item.WDate,
                        Status = strwt,
                        StatusColor = strwc
                    };
                    listsource.Add(warRow);
                }
            }
            // The finished list becomes `lstWars`' binding context rather than being assigned to
            // its items directly.
            lstWars.BindingContext = listsource;
            // Disposed only after the loop, because the deletes above use the same connection.
            manager.Dispose();
        }

        /// <summary>
        /// Reads the war again by ID instead of using the row's cached fields, so the alert shows
        /// the current database values. Wars in state "0" get the intro text only. Other states get
        /// their state text plus `CommonActions.GetWinLoseText`. States "2", "3" and unknown codes
        /// fall to the nickname alone.
        /// </summary>
        void LstWars_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                WarRow selectedwars = (WarRow)e.SelectedItem;
                if (selectedwars != null)
                {
                    string strDst = "";
                    SQLiteManager manager = new SQLiteManager();
                    Wars war = manager.Wars_Get(selectedwars.ID);
                    if (war != null)
                    {
                        if (war.WState == "0")
                        {
                            strDst = Resx.AppResources.CLPWarState01;
                            if (App.Nckname != "")
                            {
                                strDst = App.Nckname + Resx.AppResources.CLPWarState02;
                            }
                        }
                        else
                        {
                            if (war.WState == "1")
                            {
                                strDst = Resx.AppResources.CLPWarState11;
                                if (App.Nckname != "")
                                {
                                    strDst = App.Nckname + Resx.AppResources.CLPWarState12;
                                }
                            }
                            else if (war.WState == "5")
                            {
                                strDst = Resx.AppResources.CLPWarState11;
                                if (App.Nckname != "")
                                {
                                    strDst = App.Nckname + Resx.AppResources.CLPWarState12;
                                }
                            }
                            else if (war.WState == "6")
                            {
                                strDst = Resx.AppResources.CLPWarState11;
                                if (App.Nckname != "")
                                {
                                    strDst = App.Nckname + Resx.AppResources.CLPWarState12;
                                }
                            }
                            else if (war.WState == "4")
                            {
                                strDst = Resx.AppResources.CLPWarState41;
                                if (App.Nckname != "")
                                {
                                    strDst = App.Nckname + Resx.AppResources.CLPWarState42;
                                }
                            }
                            else
                            {
                                strDst = App.Nckname;
                            }
                            // Only non-new wars get the win or lose text; new wars skip it.
                            strDst = strDst + CommonActions.GetWinLoseText(war);
                        }
                        // All five statistics lines are appended for every war found, new ones
                        // included. The values are shown as stored, with the seconds label after
                        // the two time values.
                        strDst = strDst + Environment.NewLine;
                        strDst = strDst + Resx.AppResources.CLPBitirmengerekensure + war.WStartTime + " " + Resx.AppResources.Genelsaniye + Environment.NewLine;
                        strDst = strDst + Resx.AppResources.CLPBitirdiginsure + war.WFinishTime + " " + Resx.AppResources.Genelsaniye + Environment.NewLine;
                        strDst = strDst + Resx.AppResources.CLPToplamiskalamasayisi + war.WLoseCount + Environment.NewLine;
                        strDst = strDst + Resx.AppResources.CLPAldigineksuresayisi + war.WAdditionalTimeCount;
                    }
                    manager.Dispose();
                    // Not awaited, and it runs even when the war is missing; in that case the body
                    // is empty under the row's name.
                    DisplayAlert(selectedwars.Name, strDst, Resx.AppResources.GenelButonTamam);
                }
            }
            // Clearing the selection fires this handler again with a null item, which the first
            // check ignores. Without it, tapping the same row a second time would raise no event.
            lstWars.SelectedItem = null;
        }

        /// <summary>
        /// Clearing the label, yielding, then setting the text forces a redraw even when the new
        /// text equals the old one.
        /// </summary>
        public async void DetailText(string _text, int milliseconds)
        {
            lblDetailText.Text = "";
            await Task.Delay(1);
            lblDetailText.Text = _text;
        }

        /// <summary>
        /// The loading text depends on whether the culture code is "tr". The short delay lets the
        /// loading overlay render before `ClickBack` replaces the whole `MainPage`.
        /// </summary>
        private async void onClickBack(object sender, EventArgs e)
        {
            string slpmsg = "";
            if (App.AppCltr == "tr")
            {
                slpmsg = "İşlem Yapılıyor...";
            }
            else
            {
                slpmsg = "Please wait...";
            }
            ShowLoadingPopup(slpmsg);
            await Task.Delay(1);
            ClickBack();
        }

        private async void ClickBack()
        {
            await Task.Delay(1);
            // Replaces the root page instead of popping a navigation stack, so this page is
            // dropped entirely.
            Application.Current.MainPage = new ProfilePage();
        }

        void onPopUpInfoShow(object sender, EventArgs e)
        {
            if (PopUpInfo.IsVisible)
            {
                PopUpInfo.IsVisible = false;
            }
            else
            {
                PopUpInfo.IsVisible = true;
            }
        }

        void onPopUpInfoHide(object sender, EventArgs e)
        {
            PopUpInfo.IsVisible = false;
        }

        /// <summary>
        /// Hides the info, loading and coin-buy overlays first, so at most one of them is visible
        /// afterwards. An unknown name leaves all three hidden. `PopUpCoin` is not touched here.
        /// </summary>
        private void ShowPopup(string popup)
        {
            PopUpInfo.IsVisible = false;
            PopUpLoading.IsVisible = false;
            PopUpCoinBuy.IsVisible = false;
            if (popup == "PopUpInfo")
            {
                PopUpInfo.IsVisible = true;
            }
            if (popup == "PopUpLoading")
            {
                PopUpLoading.IsVisible = true;
            }
            if (popup == "PopUpCoinBuy")
            {
                PopUpCoinBuy.IsVisible = true;
            }
        }

        private void ShowLoadingPopup(string text)
        {
            lblpopuploadingtext.Text = text;
            ShowPopup("PopUpLoading");
        }

        /// <summary>
        /// A null profile blanks all six labels rather than showing zeros.
        /// </summary>
        void LoadTopBar()
        {
            if (_profile != null)
            {
                lblprofileemojivhappy.Text = _profile.PTotalVHappy.ToString();
                lblprofileemojihappy.Text = _profile.PTotalHappy.ToString();
                lblprofileemojiunstable.Text = _profile.PTotalUnStable.ToString();
                lblprofileemojisad.Text = _profile.PTotalSad.ToString();
                lblprofileemojivsad.Text = _profile.PTotalVSad.ToString();
                lblprofilecoin.Text = _profile.PTotalCoin.ToString();
            }
            else
            {
                lblprofileemojivhappy.Text = "";
                lblprofileemojihappy.Text = "";
                lblprofileemojiunstable.Text = "";
                lblprofileemojisad.Text = "";
                lblprofileemojivsad.Text = "";
                lblprofilecoin.Text = "";
            }
        }

        /// <summary>
        /// Shakes the coin label left and right with shrinking offsets, six steps of 50 ms each or
        /// about 300 ms in total. It then resets the offset and writes the new total. Callers do
        /// not await it, so the label changes only after the animation.
        /// </summary>
        private async void SetProfileCoin(int coin)
        {
            uint uintTimeout = 50;
            await lblprofilecoin.TranslateTo(-10, 0, uintTimeout);
            await lblprofilecoin.TranslateTo(10, 0, uintTimeout);
            await lblprofilecoin.TranslateTo(-8, 0, uintTimeout);
            await lblprofilecoin.TranslateTo(8, 0, uintTimeout);
            await lblprofilecoin.TranslateTo(-6, 0, uintTimeout);
            await lblprofilecoin.TranslateTo(6, 0, uintTimeout);
            lblprofilecoin.TranslationX = 0;
            lblprofilecoin.Text = coin.ToString();
        }

        /// <summary>
        /// Tapping toggles the popup. On opening, a result of 10 from the ad service shows a
        /// connection-check message, asks the service to load a video, and restarts the readiness
        /// polling. That polling later replaces the message. Any other result shows the stored ad
        /// detail text at once.
        /// </summary>
        void onPopUpCoinShow(object sender, EventArgs e)
        {
            if (PopUpCoin.IsVisible)
            {
                PopUpCoin.IsVisible = false;
            }
            else
            {
                adsdetailtext = App.Popupcoinadsdetail;
                PopUpCoin.IsVisible = true;
                firstadsresult = DependencyService.Get<IRVideoAds>().GetResult();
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
        }

        /// <summary>
        /// The product fetch is not awaited. The buy popup appears at once, and its name and price
        /// labels fill in only when the store answers.
        /// </summary>
        private async void onPopUpCoinPay(object sender, EventArgs e)
        {
            //COIN INAPP BUY
            GetCoinBuyProducts();
            await Task.Delay(1);
            ShowPopup("PopUpCoinBuy");
        }

        /// <summary>
        /// The three buy buttons differ only in the product id. Each id must match a store product,
        /// and `CoinBuy` takes the coin amount from the id's digits.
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

        private void onPopUpCoinBuyHide(object sender, EventArgs e)
        {
            PopUpCoinBuy.IsVisible = false;
        }

        /// <summary>
        /// Connects, queries all three products, and fills labels only for ids it recognises.
        /// Labels for products the store does not return keep their earlier text. When the
        /// connection fails, the early return still passes through `finally`, so `DisconnectAsync`
        /// runs on every path.
        /// </summary>
        private async void GetCoinBuyProducts()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var productIds = new string[] { "1000coin", "5000coin", "10000coin" };
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected) return;

                var _coin = "coins";
                // The unit word is "coin" for Turkish and "coins" otherwise.
                if (App.AppCltr == "tr") { _coin = "coin"; }
                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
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
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// The coin total rises only after the purchase is consumed, which also lets the same
        /// product be bought again. A null purchase or a failed consume only shows a toast. A
        /// purchased state other than `Purchased` does nothing.
        /// </summary>
        private async void CoinBuy(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected) return;

                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, App.CoinDevId, null);
                if (purchase == null)
                {
                    DependencyService.Get<IMessageService>().ToastLong("did not purchase!");
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    var consumedItem = await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                    if (consumedItem != null)
                    {
                        if (_profile != null)
                        {
                            // The amount comes from the product id. For example, "5000coin"
                            // becomes "5000" after the replace, which converts to 5000.
                            int coin = Convert.ToInt32(productId.Replace("coin", "").Trim());
                            SQLiteManager manager = new SQLiteManager();
                            _profile.PTotalCoin = _profile.PTotalCoin + coin;
                            // The label animation and the toast happen only when `Update` reports
                            // a nonzero result. The in-memory total has already been raised either
                            // way.
                            var rslt = manager.Update<MyProfile>(_profile);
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
                        // Both popups close after a successful consume, even when no profile was
                        // loaded to credit.
                        PopUpCoinBuy.IsVisible = false;
                        PopUpCoin.IsVisible = false;
                    }
                    else
                    {
                        DependencyService.Get<IMessageService>().ToastLong("not consumed!!");
                    }
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Only these four store errors produce a message. Any other error code is silent.
                string message = string.Empty;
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
                if (!string.IsNullOrWhiteSpace(message))
                {
                    DependencyService.Get<IMessageService>().ToastLong(message);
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
        /// Hides the popup and disables the button, then starts the video and polls the result
        /// every 300 ms with no time limit. Results 1 and 5 end the loop with a reward. Results -2
        /// and 2 end it without one, and any value of -3 or below also exits. Other values, such as
        /// 0 or -1, keep it polling.
        /// </summary>
        private async void onPopUpCoinAds(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
            btnpopupcoinads.IsEnabled = false;
            DependencyService.Get<IRVideoAds>().ShowVideo();
            bool addcoin = false;
            int res = 0;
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
                    // Each rewarded ad adds `App.WatchAdsCoin`. The message is built in Turkish
                    // first and replaced for other cultures.
                    _profile.PTotalCoin = _profile.PTotalCoin + App.WatchAdsCoin;
                    string msg = "Hesabına " + App.WatchAdsCoin + " coin eklendi.";
                    if (App.AppCltr != "tr")
                        msg = App.WatchAdsCoin.ToString() + " coins added to your account.";

                    //DAILY COIN
                    DailyProcess _dp = manager.DailyProcess_Get();
                    // The first rewarded ad on a day whose `DailyProcess` row is marked not done
                    // also adds `App.DailyAdsCoin` and marks the row done. With a watch reward of
                    // 20 and a daily reward of 100, that ad adds 120 and the message reports 120.
                    if (_dp != null)
                    {
                        if (_dp.DPAdsIsCompleted == (int)Numbers.YapildiYapilmadi.yapilmadi)
                        {
                            _dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapildi;
                            _profile.PTotalCoin = _profile.PTotalCoin + App.DailyAdsCoin;
                            msg = "Hesabına " + (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coin eklendi.";
                            msg = msg + Environment.NewLine + "Her gün ilk izlediğin reklamda hesabına günlük " + App.DailyAdsCoin.ToString() + " coin eklenecek.";
                            if (App.AppCltr != "tr")
                            {
                                msg = (App.WatchAdsCoin + App.DailyAdsCoin).ToString() + " coins added to your account.";
                                msg = msg + Environment.NewLine + "You'll earn " + App.DailyAdsCoin.ToString() + " coins from your first ad every day";
                            }
                        }
                    }

                    // The profile is saved first. The daily row is saved, the label animated and
                    // the toast shown only when that save reports a nonzero result.
                    var rslt = manager.Update<MyProfile>(_profile);
                    if (rslt != 0)
                    {
                        SetProfileCoin(_profile.PTotalCoin);
                        rslt = manager.Update<DailyProcess>(_dp);
                        DependencyService.Get<IMessageService>().ToastShort(msg);
                    }
                    manager.Dispose();
                }
            }
            // Polls readiness again, so the button turns on only once the next ad has loaded.
            CoinAdsButtonEnabled();
        }

        private void onPopUpCoinHide(object sender, EventArgs e)
        {
            PopUpCoin.IsVisible = false;
        }

        /// <summary>
        /// Disables the button and shows the loading text. It then polls up to 30 times at 300 ms,
        /// about 9 seconds in all, and enables the button on the first result of 0. Calls are not
        /// awaited by callers, so several polls can run at once against the same button.
        /// </summary>
        private async void CoinAdsButtonEnabled()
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
                else
                {
                    btnpopupcoinads.IsEnabled = false;
                }
            }
            // The connection report applies only when the popup opened with result 10. A ready ad
            // restores the normal detail text; otherwise a no-connection message and button text
            // are shown. In every other case, a failed poll leaves the button disabled with its
            // loading text.
            if (firstadsresult == 10 && res == 0)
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
                btnpopupcoinads.Text = App.Popupcoinadsbuttonloadingnotinternet;
            }
        }
    }
}
