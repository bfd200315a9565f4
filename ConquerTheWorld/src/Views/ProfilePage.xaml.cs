/*
 * Runs the profile screen. LoadData reads the MyProfile row from SQLite into _profile, fills the
 * level picker and the emoji and coin top bar, and shows the name, nickname and sex sections by
 * level. Save, the nickname switches and coin purchases write back through short-lived
 * SQLiteManager instances, and methods that need _profile skip their work when it is null.
 * Navigation handlers show a loading popup and then replace Application.Current.MainPage. The coin
 * popup shares _profile, firstadsresult and adsdetailtext with the rewarded video code in the
 * other part of this partial class, and also lists store products for in-app coin purchases.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Returning true stops the default back handling at once. The confirm dialog runs
        /// afterwards on the main thread, and only Accept calls the base handler and closes the app
        /// through the platform service.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string msg = "";
                // An empty App.Nckname selects the generic text. Otherwise the nickname is put in
                // front of the second text.
                if (App.Nckname != "") { msg = App.Nckname + AppResources.GenelGeriButonDetay2; } else { msg = AppResources.GenelGeriButonDetay1; }
                var rslt = await DisplayAlert(AppResources.GenelGeriButonBaslik, msg, AppResources.GenelGeriButonAccept, AppResources.GenelGeriButonCancel);
                if (rslt)
                {
                    base.OnBackButtonPressed();
                    DependencyService.Get<ICloseApplication>().CloseApplication();
                }
            });
            return true;
        }

        /// <summary>
        /// Holds the GetResult code of the video ad service, read each time the coin popup opens,
        /// and stays -1 until then. CoinAdsButtonEnabled changes the popup labels only when this is
        /// 10.
        /// </summary>
        int firstadsresult = -1;
        /// <summary>
        /// Refreshed from App.Popupcoinadsdetail on each popup open. CoinAdsButtonEnabled puts it
        /// back on the detail label once the ad reports ready.
        /// </summary>
        string adsdetailtext = "";

        public ProfilePage()
        {
            // Must run first, because every later step uses controls named in the XAML.
            InitializeComponent();
            adsdetailtext = App.Popupcoinadsdetail;
            // Not awaited. The button shows the loading text while the constructor goes on and the
            // 300 ms polling runs in the background.
            CoinAdsButtonEnabled();
            // Tapping the coin count in the top bar opens or closes the coin popup.
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => { onPopUpCoinShow(s, e); };
            lblprofilecoin.GestureRecognizers.Add(tap);
            LoadData();

            string txtBilgilendirme = AppResources.PPBilgilendirmeYazisi1;
            if (App.Nckname != "") { txtBilgilendirme = App.Nckname + AppResources.PPBilgilendirmeYazisi2; }
            DetailText(txtBilgilendirme, 1);
        }

        /// <summary>
        /// Set only by LoadData. Save, coin credit and back navigation read it, and each checks for
        /// null first, for example when no profile row exists yet.
        /// </summary>
        private MyProfile _profile = null;
        private void LoadData()
        {
            SQLiteManager manager = new SQLiteManager();
            _profile = manager.MyProfile_Get();
            if (_profile != null)
            {
                txtUlke.Text = _profile.PCountryName;

                // Builds levels 1 to 5. PLVLFreeArea is the shown text: English only when AppCltr
                // is exactly "eng", and the Turkish name for any other value.
                List<ProfileLVL> lvl = new List<ProfileLVL>();
                for (int i = 1; i < 6; i++)
                {
                    ProfileLVL lvlModel = new ProfileLVL();
                    lvlModel.ID = i;
                    lvlModel.PLVLName = "Seviye " + i.ToString();
                    lvlModel.PLVLNameEng = "Level " + i.ToString();
                    if (App.AppCltr == "eng")
                    {
                        lvlModel.PLVLFreeArea = lvlModel.PLVLNameEng;
                    }
                    else
                    {
                        lvlModel.PLVLFreeArea = lvlModel.PLVLName;
                    }
                    lvl.Add(lvlModel);
                }
                pckrSeviye.ItemsSource = lvl;
                // Matching uses the Turkish name, so a stored PLevel of "Seviye 3" selects the
                // third item. When nothing matches, FirstOrDefault gives null and the picker has
                // no selection.
                pckrSeviye.SelectedItem = lvl.Where(x => x.PLVLName == _profile.PLevel).FirstOrDefault();
                txtName.Text = _profile.PName;
                // An empty PSex leaves the picker selection as it is.
                if (_profile.PSex != "")
                {
                    pckrSex.SelectedItem = _profile.PSex;
                }

                // All four sections start hidden. Each one then appears only if the level checks
                // below open it.
                slName.IsVisible = false;
                slSex.IsVisible = false;
                btnSave.IsVisible = false;
                slNickName.IsVisible = false;
                int _lvlint = 1;

                // PLevel must be "Seviye" followed by an integer. For example, "Seviye 3" becomes
                // "3" and then 3. Any other form makes Convert.ToInt32 throw here.
                _lvlint = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());

                // Level 2 and up can edit the name and save it.
                if (_lvlint > 1)
                {
                    slName.IsVisible = true;
                    btnSave.IsVisible = true;
                }
                // Level 3 opens the nicknames and level 4 the choice of sex.
                if (_lvlint > 2)
                {
                    slNickName.IsVisible = true;
                }
                if (_lvlint > 3)
                {
                    slSex.IsVisible = true;
                }

                LoadTopBar();
            }
            manager.Dispose();
        }
        public async void DetailText(string _text, int milliseconds)
        {
            // Blanks the label, yields for 1 ms and then sets the text, so the label always goes
            // through an empty state before showing the new text.
            lblDetailText.Text = "";
            await Task.Delay(1);
            lblDetailText.Text = _text;
            imgpopupinfo.Source = "emojivhappy.png";
        }
        private void onSave(object sender, EventArgs e)
        {
            // _profile is changed in memory before the write. The success toast shows only when
            // Update returns a nonzero count.
            if (_profile != null)
            {
                _profile.PName = txtName.Text;
                // With no sex selected, the stored value is kept.
                if (pckrSex.SelectedItem != null)
                {
                    _profile.PSex = pckrSex.SelectedItem.ToString();
                }
                SQLiteManager manager = new SQLiteManager();
                var result = manager.Update<MyProfile>(_profile);
                if (result != 0)
                {
                    DependencyService.Get<IMessageService>().ToastShort(AppResources.PPBasariliYazisi);
                }
                manager.Dispose();
            }
        }
        /// <summary>
        /// Looks up the row whose name is exactly "canım" and sets NNIsConfirm to 1 when switched
        /// on and 0 when off. It writes the row and reloads App.ListNickName with all confirmed
        /// rows, so the list shared across the app matches the database. When the row is not found,
        /// nothing is written and the list is not reloaded.
        /// </summary>
        private void SwtchCanim_Toggled(object sender, ToggledEventArgs e)
        {
            SQLiteManager manager = new SQLiteManager();
            NickNames _canim = manager.NickNames_ByNNName("canım");
            if (_canim != null)
            {
                if (e.Value)
                {
                    _canim.NNIsConfirm = 1;
                }
                else
                {
                    _canim.NNIsConfirm = 0;
                }
                manager.Update(_canim);
                App.ListNickName = manager.NickNames_ByNNIsConfirm(1);
            }
            manager.Dispose();
        }
        /// <summary>
        /// Same steps as the handler above, for the row named "tatlım".
        /// </summary>
        private void SwtchTatlim_Toggled(object sender, ToggledEventArgs e)
        {
            SQLiteManager manager = new SQLiteManager();
            NickNames _tatlim = manager.NickNames_ByNNName("tatlım");
            if (_tatlim != null)
            {
                if (e.Value)
                {
                    _tatlim.NNIsConfirm = 1;
                }
                else
                {
                    _tatlim.NNIsConfirm = 0;
                }
                manager.Update(_tatlim);
                App.ListNickName = manager.NickNames_ByNNIsConfirm(1);
            }
            manager.Dispose();
        }
        /// <summary>
        /// Same steps again, for "güzelim".
        /// </summary>
        private void SwtchGuzelim_Toggled(object sender, ToggledEventArgs e)
        {
            SQLiteManager manager = new SQLiteManager();
            NickNames _guzelim = manager.NickNames_ByNNName("güzelim");
            if (_guzelim != null)
            {
                if (e.Value)
                {
                    _guzelim.NNIsConfirm = 1;
                }
                else
                {
                    _guzelim.NNIsConfirm = 0;
                }
                manager.Update(_guzelim);
                App.ListNickName = manager.NickNames_ByNNIsConfirm(1);
            }
            manager.Dispose();
        }
        /// <summary>
        /// Same steps again, for "yakışıklı".
        /// </summary>
        private void SwtchYakisikli_Toggled(object sender, ToggledEventArgs e)
        {
            SQLiteManager manager = new SQLiteManager();
            NickNames _yakisikli = manager.NickNames_ByNNName("yakışıklı");
            if (_yakisikli != null)
            {
                if (e.Value)
                {
                    _yakisikli.NNIsConfirm = 1;
                }
                else
                {
                    _yakisikli.NNIsConfirm = 0;
                }
                manager.Update(_yakisikli);
                App.ListNickName = manager.NickNames_ByNNIsConfirm(1);
            }
            manager.Dispose();
        }

        private async void onClickMapFull(object sender, EventArgs e)
        {
            // The loading text is Turkish only when AppCltr is "tr". Every other culture gets
            // English.
            string slpmsg = "";
            if(App.AppCltr == "tr")
            {
                slpmsg = "İşlem Yapılıyor...";
            }
            else
            {
                slpmsg = "Please wait...";
            }
            ShowLoadingPopup(slpmsg);
            // The 1 ms yield lets the loading popup draw before the next page is built, which can
            // take a moment.
            await Task.Delay(1);
            ClickMapFull();
        }
        private async void ClickMapFull()
        {
            await Task.Delay(1);
            // MainPage is replaced, not pushed, so this page is dropped and there is no navigation
            // stack to go back through.
            Application.Current.MainPage = new CountryMapPageFull();
        }

        private async void onClickMap(object sender, EventArgs e)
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
            ClickMap();
        }
        private async void ClickMap()
        {
            await Task.Delay(1);
            Application.Current.MainPage = new CountryMapPage();
        }

        private async void onClickCountryList(object sender, EventArgs e)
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
            ClickCountryList();
        }
        private async void ClickCountryList()
        {
            await Task.Delay(1);
            Application.Current.MainPage = new CountryListPage();
        }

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
            // The target comes from App.BackPage. Any other value leaves this page in place with
            // the loading popup still shown.
            if(App.BackPage == "SelectCountryPage")
            {
                Application.Current.MainPage = new SelectCountryPage();
            }
            else if(App.BackPage == "SelectCountryWarPage")
            {
                Application.Current.MainPage = new SelectCountryWarPage();
            }
            else if (App.BackPage == "WarPage")
            {
                // Returns to WarPage only when the profile has a nonzero PCountryWarID. A zero ID
                // or a null profile leads to SelectCountryWarPage.
                if(_profile != null)
                {
                    if(_profile.PCountryWarID != 0)
                    {
                        Application.Current.MainPage = new WarPage();
                    }
                    else
                    {
                        Application.Current.MainPage = new SelectCountryWarPage();
                    }
                }
                else
                {
                    Application.Current.MainPage = new SelectCountryWarPage();
                }
            }
        }

        private void onPopUpInfoShow(object sender, EventArgs e)
        {
            if (PopUpInfo.IsVisible) { PopUpInfo.IsVisible = false; }
            else
            {
                PopUpInfo.IsVisible = true;
            }
        }
        private void onPopUpInfoHide(object sender, EventArgs e) 
        {
            PopUpInfo.IsVisible = false;
        }
        /// <summary>
        /// Hides the three managed popups and then shows the one named. An unknown name leaves all
        /// three hidden. PopUpCoin is not among them, so it keeps its current state.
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

        private void LoadTopBar()
        {
            // A null profile blanks every counter rather than showing stale numbers.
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
        private async void SetProfileCoin(int coin)
        {
            uint timeout = 50;
            // Shakes the label left and right with offsets of 10, 8 and 6 px, 50 ms per step,
            // about 300 ms in all. It then resets the offset and shows the new total. Callers
            // don't await this, so their toast can appear before the number changes.
            await lblprofilecoin.TranslateTo(-10, 0, timeout);
            await lblprofilecoin.TranslateTo(10, 0, timeout);
            await lblprofilecoin.TranslateTo(-8, 0, timeout);
            await lblprofilecoin.TranslateTo(8, 0, timeout);
            await lblprofilecoin.TranslateTo(-6, 0, timeout);
            await lblprofilecoin.TranslateTo(6, 0, timeout);
            lblprofilecoin.TranslationX = 0;
            lblprofilecoin.Text = coin.ToString();
        }

        private void onPopUpCoinShow(object sender, EventArgs e)
        {
            // Works as a toggle. Only the opening path reads the ad result and updates the detail
            // label.
            if (PopUpCoin.IsVisible) { PopUpCoin.IsVisible = false; }
            else
            {
                adsdetailtext = App.Popupcoinadsdetail;
                PopUpCoin.IsVisible = true;
                // Read once here. CoinAdsButtonEnabled compares it later, after its own polling
                // has finished.
                firstadsresult = DependencyService.Get<IRVideoAds>().GetResult();
                // On code 10 the label first shows the internet check text, a video load is
                // requested and polling restarts. CoinAdsButtonEnabled then swaps the label to the
                // ad detail or to the no-connection message. Any other code shows the detail text
                // at once.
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
        private async void onPopUpCoinPay(object sender, EventArgs e)
        {
            // Not awaited. The buy popup opens after a 1 ms yield, and the product and price
            // labels fill in when the store answers.
            GetCoinBuyProducts();
            await Task.Delay(1);
            ShowPopup("PopUpCoinBuy");
        }
        private async void onPopUpCoinBuy1(object sender, EventArgs e)
        {
            await Task.Delay(1);
            // Product IDs also carry the coin amount, which CoinBuy reads back out of the ID.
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
        /// Connects, asks for the three fixed product IDs and fills the label pair whose ID
        /// matches. A product the store does not return keeps its label text from before.
        /// </summary>
        private async void GetCoinBuyProducts()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var productIds = new[] { "1000coin", "5000coin", "10000coin" };
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                // A failed connection returns without a message. The finally block still
                // disconnects.
                if (!connected) { return; }

                string _coin = "coins";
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
                // Both the billing exception and any other exception only show their message as a
                // long toast. The popup stays open.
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
        /// Connects, buys with App.CoinDevId as the payload, consumes the purchase and then credits
        /// coins. Coins are added only when the state is Purchased, the consume call returns an
        /// item and the profile exists. Any other purchase state falls through with no message.
        /// </summary>
        private async void CoinBuy(string productId)
        {
            var billing = CrossInAppBilling.Current;

            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);
                if (!connected) { return; }

                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, App.CoinDevId, null);
                //Check purchase
                if (purchase == null)
                {//oops, not purchased
                    DependencyService.Get<IMessageService>().ToastLong("did not purchase!");
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    // The purchase is consumed before any coins are credited. A null result shows
                    // the "not consumed" toast and adds nothing.
                    var consumedItem = await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                    if (consumedItem != null)
                    {
                        if (_profile != null)
                        {
                            // The coin amount comes from the product ID. For example, "5000coin"
                            // becomes "5000", so 5000 is added to PTotalCoin.
                            int _coin = Convert.ToInt32(productId.Replace("coin", "").Trim());

                            SQLiteManager manager = new SQLiteManager();
                            _profile.PTotalCoin = _profile.PTotalCoin + _coin;
                            var rslt = manager.Update<MyProfile>(_profile);
                            // The shake animation and the toast run only when the write reports a
                            // changed row.
                            if (rslt != 0)
                            {
                                SetProfileCoin(_profile.PTotalCoin);
                                string msg = "Hesabına " + _coin.ToString() + " coin eklendi.";
                                if (App.AppCltr != "tr") { msg = _coin.ToString() + " coins added to your account."; }
                                DependencyService.Get<IMessageService>().ToastShort(msg);
                            }
                            manager.Dispose();
                        }
                        // Both popups close after a consumed purchase, even when the profile was
                        // null or the write changed nothing.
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
                string message = string.Empty;
                // Only these four errors have a message. For any other PurchaseError the message
                // stays empty and no toast is shown.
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
                if (string.IsNullOrWhiteSpace(message) == false)
                    DependencyService.Get<IMessageService>().ToastLong(message);
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessageService>().ToastLong("Issue connecting: " + ex.Message);
            }
            finally
            {
                // Runs on every path, including the early return after a failed connection and
                // both catch blocks.
                await billing.DisconnectAsync();
            }
        }
    }
}
