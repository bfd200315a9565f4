/*
 * Runs the startup screen. It creates the tables and seeds the country, neighbour, settings and
 * nickname data. It resets the daily record when the date has moved on, builds a time-of-day
 * greeting for the loading labels and animates three cycles of dots. It then replaces
 * Application.Current.MainPage according to the stored profile. The constructor calls Init before
 * LoadCountry, and Init runs synchronously up to its first await, so its profile and daily-record
 * reads happen before LoadCountry's seeding, which completes during the dot animation.
 */
using ConquerTheWorld.Helper;
using ConquerTheWorld.Models;
using ConquerTheWorld.Resx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ConquerTheWorld
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Setup : ContentPage
	{
		public Setup()
		{
			InitializeComponent();

			// Tables are created first so that both Init and LoadCountry find them when they read
			// and insert.
			SQLiteManager _SQLite = new SQLiteManager();
			_SQLite.CreateAllTable();
			_SQLite.Dispose();

			Init();

			LoadCountry();
		}

		async void Init()
		{
			string _loadingname = "";
			string _loading = "";

			Random rnd = new Random();

			SQLiteManager _sqlitemanager = new SQLiteManager();

			// Round-tripping through the short date string drops the time of day, leaving midnight
			// today, so DPDate compares by day only.
			DateTime _dtime = Convert.ToDateTime(DateTime.Now.ToShortDateString());

			DailyProcess _dp = _sqlitemanager.DailyProcess_Get();
			if(_dp!=null)
			{
				// A stored date earlier than today starts a new day: the done flags and all four
				// greeting counters go back to their initial values. A record already dated today
				// is left unchanged.
				if(_dp.DPDate < _dtime)
				{
					_dp.DPDate = _dtime;
					_dp.DPWarIsCompleted = (int)Numbers.YapildiYapilmadi.yapilmadi;
					_dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapilmadi;
					_dp.DPGoodMorning = 0;
					_dp.DPGoodAfternoon = 0;
					_dp.DPGoodNight = 0;
					_dp.DPGoodTonight = 0;
					_dp.DPLastLogin = DateTime.Now;
					_sqlitemanager.Update(_dp);
				}
			}
			else
			{
				_dp = new DailyProcess();
				_dp.DPDate = _dtime;
				_dp.DPWarIsCompleted = (int)Numbers.YapildiYapilmadi.yapilmadi;
				_dp.DPAdsIsCompleted = (int)Numbers.YapildiYapilmadi.yapilmadi;
				_dp.DPGoodMorning = 0;
				_dp.DPGoodAfternoon = 0;
				_dp.DPGoodNight = 0;
				_dp.DPGoodTonight = 0;
				_dp.DPLastLogin = DateTime.Now;
				_sqlitemanager.Insert(_dp);
			}


			MyProfile _profile = _sqlitemanager.MyProfile_Get();
			if (_profile != null)
			{
				App.ListNickName = _sqlitemanager.NickNames_ByNNIsConfirm(1);

				CommonActions.SetNckName(_profile);
				_loadingname = App.Nckname.Trim();

				int _totalemoji = _profile.PTotalVHappy + _profile.PTotalHappy + _profile.PTotalUnStable + _profile.PTotalSad + _profile.PTotalVSad;
				// The coin rate is the emoji total divided by 50, rounded up: 120 gives 2
				// remainder 20, so 3; 100 gives exactly 2; 0 gives 0.
				int _coinrate = _totalemoji / 50;
				if (_totalemoji % 50 != 0)
				{
					_coinrate += 1;
				}
				App.CoinRate = _coinrate;
			}
			else
			{
				App.Nckname = "";
			}

			// An empty name hides slLoadingName, but the greeting text below is still built and
			// assigned.
			if (_loadingname != "")
			{
				slLoadingName.IsVisible = true;
				_loading = AppResources.GenelOyunYukleniyor;
			}
			else
			{
				slLoadingName.IsVisible = false;
				_loading = AppResources.GenelLutfenBekleyiniz;
			}

			bool slm_merhabaGoster = false;

			// Hours 6–10, 11–17 and 18–23 pick the three named greetings, and hours 0–5 fall to
			// the last branch. Each named greeting is shown once per day, because its counter is
			// set to 1 and saved. Later loads in the same slot take the short greeting instead.
			int _dtimehour = DateTime.Now.Hour;
			if(_dtimehour>=6  && _dtimehour <= 10)
			{
				if (_dp.DPGoodMorning == 0)
				{
					_loadingname = AppResources.GenelGunaydin + " " + _loadingname;
					_dp.DPGoodMorning = 1;
					_sqlitemanager.Update(_dp);
				}
				else
				{
					slm_merhabaGoster = true;
				}
			}
			else if(_dtimehour >= 11 && _dtimehour <= 17)
			{
				if (_dp.DPGoodAfternoon == 0)
				{
					_loadingname = AppResources.GenelIyiGunler + " " + _loadingname;
					_dp.DPGoodAfternoon = 1;
					_sqlitemanager.Update(_dp);
				}
				else
				{
					slm_merhabaGoster = true;
				}
			}
			else if (_dtimehour >= 18 && _dtimehour <= 23)
			{
				if (_dp.DPGoodNight == 0)
				{
					_loadingname = AppResources.GenelIyiAksamlar + " " + _loadingname;
					_dp.DPGoodNight = 1;
					_sqlitemanager.Update(_dp);
				}
				else
				{
					slm_merhabaGoster = true;
				}
			}
			else
			{
				if (_dp.DPGoodTonight == 0)
				{
					_loadingname = AppResources.GenelIyiGeceler + " " + _loadingname;
					_dp.DPGoodTonight = 1;
					_sqlitemanager.Update(_dp);
				}
				else
				{
					slm_merhabaGoster = true;
				}
			}

			if (slm_merhabaGoster)
			{
				// Next(0, 2) returns 0 or 1, so the two short greetings are chosen with equal
				// chance.
				int _sayi1 = rnd.Next(0, 2);

				if (_sayi1 == 0)
				{
					_loadingname = AppResources.GenelSlm + " " + _loadingname;
				}
				else if (_sayi1 == 1)
				{
					_loadingname = AppResources.GenelMerhaba + " " + _loadingname;
				}

				// Hours is the hours component of the span, so a gap of 3 hours 10 minutes gives 3
				// and appends the question. DPLastLogin is refreshed below, so this measures time
				// since the previous load.
				TimeSpan ts = DateTime.Now - _dp.DPLastLogin;
				if (ts.Hours >= 2)
				{
					_loadingname = _loadingname + ", " + AppResources.Genelnasilsin;
				}
			}
			else
			{
				_loadingname = _loadingname + ", " + AppResources.Genelnasilsin;
			}

			// Shorter texts are padded with spaces to 25 characters, and longer ones stay as they
			// are.
			if(_loadingname.Length<25) {
				_loadingname = _loadingname.PadRight(25, ' ');
			}

			_dp.DPLastLogin = DateTime.Now;
			_sqlitemanager.Update(_dp);

			lblLoadingName.Text = _loadingname;
			lblLoading.Text = _loading;

			lblLoadingDot.Text = "";
			// Eleven 500 ms waits, about 5.5 seconds in all, cycle the dot label three times from
			// empty to three dots before the page is replaced.
			await Task.Delay(500);
			lblLoadingDot.Text += ".";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";

			await Task.Delay(500);
			lblLoadingDot.Text = "";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";

			await Task.Delay(500);
			lblLoadingDot.Text = "";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";
			await Task.Delay(500);
			lblLoadingDot.Text += ".";

			_sqlitemanager.Dispose();

			if (_profile != null)
			{
				// A PTotalVHappy of exactly 547 sends the player to WinGame with continent value
				// 8. Otherwise the war flags choose the page: started and over gives
				// SelectCountryWarPage, started and not over gives WarPage, and not started gives
				// SelectCountryPage.
				if (_profile.PTotalVHappy == 547)
				{
					int _cContinent = 8;
					string detailText = AppResources.GenelTebrikler + "!!! ";
					if (App.Nckname != "")
					{
						detailText = AppResources.GenelTebrikler + " " + App.Nckname;
					}
					detailText += AppResources.WGBilgilendirmeYazisi;
					Application.Current.MainPage = new Views.WinGame(detailText , _cContinent);
				}
				else
				{
					if (_profile.PIsWarStarted == 1)
					{
						if (_profile.PIsWarOver == 1)
						{
							Application.Current.MainPage = new Views.SelectCountryWarPage();
						}
						else
						{
							Application.Current.MainPage = new Views.WarPage();
						}
					}
					else
					{
						Application.Current.MainPage = new Views.SelectCountryPage();
					}
				}
			}
			else
			{
				// Without a profile the player always starts on SelectCountryPage.
				Application.Current.MainPage = new Views.SelectCountryPage();
			}

		}

		/// <summary>
		/// Fills the countries, their neighbours, the settings row and the nicknames. Runs at every
		/// start; each part is inserted only while its table is still empty.
		/// </summary>
		private void LoadCountry()
		{
			SQLiteManager _sqlitemanager = new SQLiteManager();

			// One transaction for all rows; about 600 single inserts are slow on a phone.
			_sqlitemanager._sqliteconnection.RunInTransaction(() =>
			{
				// Countries and neighbours are seeded together only while Country is empty, so a
				// partly filled table is not topped up.
				if (_sqlitemanager._sqliteconnection.Table<Country>().Count() == 0)
				{
					Dictionary<string, Country> _countries = new Dictionary<string, Country>();
					Dictionary<string, string> _neighbours = new Dictionary<string, string>();

					// Line format: CName;CNameEng;CContinent;CFirst;NeighbourEng1,NeighbourEng2,...
					using (StreamReader _reader = new StreamReader(typeof(Setup).Assembly.GetManifestResourceStream("ConquerTheWorld.Data.countries.txt"), Encoding.UTF8))
					{
						string _line;
						while ((_line = _reader.ReadLine()) != null)
						{
							string[] _fields = _line.Split(';');
							// Lines with fewer than four fields, blank ones included, are skipped.
							// A non-numeric continent or first value makes int.Parse throw out of
							// the transaction.
							if (_fields.Length < 4)
							{
								continue;
							}

							Country _country = new Country();
							_country.CName = _fields[0].Trim();
							_country.CNameEng = _fields[1].Trim();
							_country.CContinent = int.Parse(_fields[2]);
							_country.CFirst = int.Parse(_fields[3]);
							_country.CWarFirst = _country.CFirst;
							_country.CLast = _country.CWarFirst;
							_country.CIsActive = 1;
							_sqlitemanager.Insert(_country);

							// Neighbours are resolved only after the whole file is read, because a
							// line may name a country that appears later. Both maps are keyed by
							// CNameEng, so a repeated English name keeps the last country in them.
							_countries[_country.CNameEng] = _country;
							_neighbours[_country.CNameEng] = _fields.Length > 4 ? _fields[4] : "";
						}
					}

					foreach (KeyValuePair<string, string> _item in _neighbours)
					{
						Country _country = _countries[_item.Key];
						// Empty entries from trailing or doubled commas are dropped, and names
						// that match no CNameEng are skipped without error.
						foreach (string _name in _item.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
						{
							// A pair is usually listed on both lines, but it is stored only once.
							Country _neighbour;
							if (_countries.TryGetValue(_name.Trim(), out _neighbour) && _sqlitemanager.NeighborCountry_ByCIDandNCID(_country.ID, _neighbour.ID) == null)
							{
								NeighborCountry _neighborcountry = new NeighborCountry();
								_neighborcountry.CID = _country.ID;
								_neighborcountry.CName = _country.CName;
								_neighborcountry.NCID = _neighbour.ID;
								_neighborcountry.NCName = _neighbour.CName;
								_sqlitemanager.Insert(_neighborcountry);
							}
						}
					}
				}

				// A new settings row holds 0 in every Show flag.
				if (_sqlitemanager.MySettings_Get() == null)
				{
					_sqlitemanager.Insert(new MySettings());
				}

				// ProfilePage looks these up by exactly these names.
				List<NickNames> _nicknames = _sqlitemanager.NickNames_All();
				// A null list skips seeding, just as a non-empty one does.
				if (_nicknames != null && _nicknames.Count == 0)
				{
					foreach (string _name in new[] { "canım", "tatlım", "güzelim", "yakışıklı" })
					{
						NickNames _nickname = new NickNames();
						_nickname.NNName = _name;
						_nickname.NNIsConfirm = 0;
						_sqlitemanager.Insert(_nickname);
					}
				}
			});

			_sqlitemanager.Dispose();
		}
	}
}
