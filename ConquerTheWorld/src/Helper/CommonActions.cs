/*
 * Builds Turkish and English sentences that describe a war's outcome, and sets the player's
 * display nickname. FixText, ReFixText and FixTextdeda attach Turkish case endings to a country
 * name, chosen by its last vowel. The win and lose text builders call FixTextdeda on country
 * names. They read WinCountry, LoseCountry and Country rows through a new SQLiteManager on each
 * call, and pick Turkish or English wording from App.AppCltr. GetWinLoseText and GetWinLoseTextOld
 * join the win and lose texts into one string. SetNckName reads the profile level and
 * App.ListNickName, capitalises through UppercaseFirst and writes App.Nckname.
 */
using ConquerTheWorld.Models;
using System;
using System.Collections.Generic;

namespace ConquerTheWorld.Helper
{
    /// <summary>
    /// A stateless set of static helpers with no fields; each method works only from its arguments,
    /// the database and the static App values.
    /// </summary>
    public class CommonActions
    {
        #region: Text Function
        /// <summary>
        /// Appends an apostrophe and a suffix chosen by Turkish vowel harmony. A name ending in a
        /// vowel gets a buffer y ('yı, 'yi, 'yu, 'yü). Otherwise the nearest vowel among the
        /// second- to fourth-last letters picks 'ı, 'i, 'u or 'ü. For example, "Almanya" becomes
        /// "Almanya'yı", while "Mısır" ends in r and the ı before it gives "Mısır'ı". country must
        /// not be null, since ToLower is called on it.
        /// </summary>
        public static string FixText(string country)
        {
            string _result = "";
            // The lowercase copy is used only for the tests; the result keeps the caller's
            // original casing.
            string _country = country.ToLower();
            if (_country.EndsWith("a"))
            {
                _result = country + "'yı";
            }
            else if (_country.EndsWith("e"))
            {
                _result = country + "'yi";
            }
            else if (_country.EndsWith("ı"))
            {
                _result = country + "'yı";
            }
            else if (_country.EndsWith("i"))
            {
                _result = country + "'yi";
            }
            else if (_country.EndsWith("o"))
            {
                _result = country + "'yu";
            }
            else if (_country.EndsWith("ö"))
            {
                _result = country + "'yü";
            }
            else if (_country.EndsWith("u"))
            {
                _result = country + "'yu";
            }
            else if (_country.EndsWith("ü"))
            {
                _result = country + "'yü";
            }
            else
            {
                // The name ends in a consonant, so walk back to the nearest vowel. Remove(n) keeps
                // the first n characters, so Remove(Length - 1) drops the last letter: "kent"
                // becomes "ken".
                int clength = _country.Length - 1;
                string last1 = _country.Remove(clength);
                if (last1.EndsWith("a") || last1.EndsWith("e") || last1.EndsWith("ı")
                    || last1.EndsWith("i") || last1.EndsWith("o") || last1.EndsWith("ö")
                    || last1.EndsWith("u") || last1.EndsWith("ü"))
                {

                }
                else
                {
                    // The second-to-last letter is not a vowel either, so drop two letters: "kent"
                    // becomes "ke", which ends in e.
                    last1 = _country.Remove(clength - 1);
                    if (_country.Length < 2)
                    {

                    }
                    else if (last1.EndsWith("a") || last1.EndsWith("e") || last1.EndsWith("ı")
                    || last1.EndsWith("i") || last1.EndsWith("o") || last1.EndsWith("ö")
                    || last1.EndsWith("u") || last1.EndsWith("ü"))
                    {

                    }
                    else
                    {
                        // Three trailing consonants: drop three letters when the name is long
                        // enough, otherwise last1 keeps its two-letters-shorter value.
                        if (_country.Length < 3)
                        {

                        }
                        else
                        {
                            last1 = _country.Remove(clength - 2);
                        }
                    }
                }

                // last1 now ends in the nearest vowel when one was found; after a consonant the
                // suffix has no y, so "Kent" gives "Kent'i".
                if (last1.EndsWith("a"))
                {
                    _result = country + "'ı";
                }
                else if (last1.EndsWith("e"))
                {
                    _result = country + "'i";
                }
                else if (last1.EndsWith("ı"))
                {
                    _result = country + "'ı";
                }
                else if (last1.EndsWith("i"))
                {
                    _result = country + "'i";
                }
                else if (last1.EndsWith("o"))
                {
                    _result = country + "'u";
                }
                else if (last1.EndsWith("ö"))
                {
                    _result = country + "'ü";
                }
                else if (last1.EndsWith("u"))
                {
                    _result = country + "'u";
                }
                else if (last1.EndsWith("ü"))
                {
                    _result = country + "'ü";
                }
                else
                {
                    // No vowel among the checked letters, so this falls back to 'yi.
                    _result = country + "'yi";
                }

                // Compares against the original casing, so only the exact name "ABD" is forced to
                // 'yi; without this the search would reach its a and give 'ı.
                if (country == "ABD")
                {
                    _result = country + "'yi";
                }
            }

            return _result;
        }

        /// <summary>
        /// Lengthens a suffix into the matching form with n: 'yı becomes 'nın, 'nı becomes 'nın and
        /// 'ı becomes 'ın. Only the first pattern in the listed order that occurs is replaced,
        /// though every occurrence of that pattern is. Input with none of the patterns comes back
        /// unchanged. "Almanya'yı" gives "Almanya'nın" and "Mısır'ı" gives "Mısır'ın".
        /// </summary>
        public static string ReFixText(string _country)
        {
            string _result = _country;
            if (_country.Contains("'yı"))
            {
                _result = _country.Replace("'yı", "'nın");
            }
            else if (_country.Contains("'yi"))
            {
                _result = _country.Replace("'yi", "'nin");
            }
            else if (_country.Contains("'yu"))
            {
                _result = _country.Replace("'yu", "'nun");
            }
            else if (_country.Contains("'yü"))
            {
                _result = _country.Replace("'yü", "'nün");
            }
            else if (_country.Contains("'nı"))
            {
                // The 'nı to 'nü cases cover text that already has n after the apostrophe; FixText
                // itself never appends these.
                _result = _country.Replace("'nı", "'nın");
            }
            else if (_country.Contains("'ni"))
            {
                _result = _country.Replace("'ni", "'nin");
            }
            else if (_country.Contains("'nu"))
            {
                _result = _country.Replace("'nu", "'nun");
            }
            else if (_country.Contains("'nü"))
            {
                _result = _country.Replace("'nü", "'nün");
            }
            else if (_country.Contains("'ı"))
            {
                _result = _country.Replace("'ı", "'ın");
            }
            else if (_country.Contains("'i"))
            {
                _result = _country.Replace("'i", "'in");
            }
            else if (_country.Contains("'u"))
            {
                _result = _country.Replace("'u", "'un");
            }
            else if (_country.Contains("'ü"))
            {
                _result = _country.Replace("'ü", "'ün");
            }

            return _result;
        }

        /// <summary>
        /// Builds the Turkish locative form of a name. The same last-vowel search as FixText picks
        /// 'da for a, ı, o, u and 'de for e, i, ö, ü. A final ç, f, h, k, p, s, ş or t turns the d
        /// into t, and the apostrophe is removed at the end. "Almanya" gives "Almanyada", "Mısır"
        /// gives "Mısırda" and "Tibet" gives "Tibette".
        /// </summary>
        public static string FixTextdeda(string country)
        {
            string _result = "";
            string _country = country.ToLower();
            if (_country.EndsWith("a"))
            {
                _result = country + "'da";
            }
            else if (_country.EndsWith("e"))
            {
                _result = country + "'de";
            }
            else if (_country.EndsWith("ı"))
            {
                _result = country + "'da";
            }
            else if (_country.EndsWith("i"))
            {
                _result = country + "'de";
            }
            else if (_country.EndsWith("o"))
            {
                _result = country + "'da";
            }
            else if (_country.EndsWith("ö"))
            {
                _result = country + "'de";
            }
            else if (_country.EndsWith("u"))
            {
                _result = country + "'da";
            }
            else if (_country.EndsWith("ü"))
            {
                _result = country + "'de";
            }
            else
            {
                // Same backward vowel search as in FixText, over the second- to fourth-last
                // letters.
                int clength = _country.Length - 1;
                string last1 = _country.Remove(clength);
                if (last1.EndsWith("a") || last1.EndsWith("e") || last1.EndsWith("ı")
                    || last1.EndsWith("i") || last1.EndsWith("o") || last1.EndsWith("ö")
                    || last1.EndsWith("u") || last1.EndsWith("ü"))
                {

                }
                else
                {
                    last1 = _country.Remove(clength - 1);
                    if (_country.Length < 2)
                    {

                    }
                    else if (last1.EndsWith("a") || last1.EndsWith("e") || last1.EndsWith("ı")
                    || last1.EndsWith("i") || last1.EndsWith("o") || last1.EndsWith("ö")
                    || last1.EndsWith("u") || last1.EndsWith("ü"))
                    {

                    }
                    else
                    {
                        if (_country.Length < 3)
                        {

                        }
                        else
                        {
                            last1 = _country.Remove(clength - 2);
                        }
                    }
                }

                if (last1.EndsWith("a"))
                {
                    _result = country + "'da";
                }
                else if (last1.EndsWith("e"))
                {
                    _result = country + "'de";
                }
                else if (last1.EndsWith("ı"))
                {
                    _result = country + "'da";
                }
                else if (last1.EndsWith("i"))
                {
                    _result = country + "'de";
                }
                else if (last1.EndsWith("o"))
                {
                    _result = country + "'da";
                }
                else if (last1.EndsWith("ö"))
                {
                    _result = country + "'de";
                }
                else if (last1.EndsWith("u"))
                {
                    _result = country + "'da";
                }
                else if (last1.EndsWith("ü"))
                {
                    _result = country + "'de";
                }
                else
                {
                    // No vowel found among the checked letters, so the suffix defaults to 'de.
                    _result = country + "'de";
                }

                // Hardening is tested on the full lowercased name, not on last1, and only in the
                // consonant-ending branch, where these final letters can occur.
                if (_country.EndsWith("ç"))
                {
                    // Both replacements run because the suffix may be 'de or 'da; only one of them
                    // matches.
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
                else if (_country.EndsWith("f"))
                {
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
                else if (_country.EndsWith("h"))
                {
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
                else if (_country.EndsWith("k"))
                {
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
                else if (_country.EndsWith("p"))
                {
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
                else if (_country.EndsWith("s"))
                {
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
                else if (_country.EndsWith("ş"))
                {
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
                else if (_country.EndsWith("t"))
                {
                    _result = _result.Replace("'de", "'te");
                    _result = _result.Replace("'da", "'ta");
                }
            }

            // Strips every apostrophe, including any already in the name, so callers get
            // "Tibette", not "Tibet'te".
            _result = _result.Replace("'", "");
            return _result;
        }

        /// <summary>
        /// Describes the winning side of _war. In Turkish, a war with no WinCountry rows gets a
        /// sentence built from WWinCount; otherwise the sentence names the won country. In any
        /// other language a won country is named in English only when WState is "2". When no case
        /// applies the result is an empty string.
        /// </summary>
        public static string GetWinText(Wars _war)
        {
            string _description = "";
            string _winCountries = "";
            string _winCountry = "";
            // A fresh database manager for each call, disposed before returning.
            SQLiteManager _sqLite = new SQLiteManager();
            List<WinCountry> winCountries = _sqLite.WinCountry_GetByWarID(_war.ID);
            if (App.AppCltr == "tr")
            {
                // Each pass overwrites _winCountries, so after the loop it holds only the locative
                // form of the last row's WCName.
                for (int w = 0; w < winCountries.Count; w++)
                {
                    WinCountry win = winCountries[w];
                    _winCountries = FixTextdeda(win.WCName);
                }

                if (winCountries.Count == 0)
                {
                    if (_war.WWinCount > 0)
                    {
                        // WState "3" gives an empty description even when WWinCount is positive;
                        // the state is compared as a string.
                        if (_war.WState != "3")
                        {
                            _description = FixTextdeda(_war.WMatch) + " ";
                            // Splits the count into groups of four plus a remainder. For WWinCount
                            // 9, even is 2 and rem is 1, giving the locative of WMatch followed by
                            // " 2 insan çok mutlu ve 1 insan mutsuz oldu.".
                            int even = _war.WWinCount / 4;
                            int rem = _war.WWinCount % 4;
                            if (even > 0)
                            {
                                _description += even.ToString() + " insan çok mutlu ";
                            }

                            if (rem > 0)
                            {
                                if (even > 0)
                                {
                                    _description += "ve ";
                                }

                                // The remainder 1, 2 or 3 picks a fixed one-person phrase; the
                                // number written is always 1, not rem.
                                if (rem == 1)
                                {
                                    _description += "1 insan mutsuz ";
                                }
                                else if (rem == 2)
                                {
                                    _description += "1 insan kararsız ";
                                }
                                else if (rem == 3)
                                {
                                    _description += "1 insan mutlu ";
                                }
                            }

                            _description += "oldu.";
                        }
                        else
                        {
                            _description = "";
                        }
                    }
                    else
                    {
                        // Reached when WWinCount is zero or negative; "ki" is appended straight
                        // onto the locative, as in "Mısırdaki".
                        _description = FixTextdeda(_war.WMatch) + "ki insanların mutluluk seviyelerinde düzelme olmadı.";
                    }
                }
                else
                {


                    // With win rows present, WState "4" leaves the description empty.
                    if (_war.WState == "4")
                    {
                    }
                    else
                    {
                        if (_winCountries != "")
                        {
                            // "ki" joins the locative form into one word, as in "Mısırdaki tüm
                            // insanlar ...".
                            _description += _winCountries + "ki tüm insanlar sayende çok mutlu, onların gönlünü fethettin.";
                        }
                    }
                }
            }
            else
            {
                // Non-Turkish path: the English name comes from the Country table by WCID. Each
                // row found overwrites _winCountry, so the last match wins, and a row with no
                // Country keeps the previous name.
                for (int w = 0; w < winCountries.Count; w++)
                {
                    WinCountry win = winCountries[w];
                    if (App.AppCltr != "tr")
                    {
                        Country cntry = _sqLite.Country_ByID(win.WCID);
                        if (cntry != null)
                        {
                            _winCountry = cntry.CNameEng;
                        }
                    }
                }

                // Only WState "2" produces English text; any other state, or no rows, returns an
                // empty string.
                if (winCountries.Count > 0)
                {
                    if (_war.WState == "2")
                    {
                        _description = "All the people in " + _winCountry + " are very happy.";
                    }
                }
            }

            _sqLite.Dispose();
            return _description;
        }

        /// <summary>
        /// Describes the losing side of _war; only LoseCountry rows with LIsComplete equal to 1
        /// contribute names. In Turkish, a war with no rows at all gets a sentence built from
        /// WLoseCount, and one with rows gets a list of the complete ones. In English only the list
        /// sentence exists. If rows exist but none is complete, or in English none resolves to a
        /// Country, the result is empty.
        /// </summary>
        public static string GetLoseText(Wars _war)
        {
            string _description = "";
            int _loseCount = 0;
            List<string> _loseCurrent = new List<string>();
            SQLiteManager _sqLite = new SQLiteManager();
            List<LoseCountry> loseCountries = _sqLite.LoseCountry_GetByWarID(_war.ID);

            if (App.AppCltr == "tr")
            {
                for (int l = 0; l < loseCountries.Count; l++)
                {
                    LoseCountry lose = loseCountries[l];
                    if (lose.LIsComplete == 1)
                    {
                        _loseCount += lose.LCount;
                        _loseCurrent.Add(lose.LCName);
                    }
                }
                if (loseCountries.Count == 0)
                {
                    if (_war.WLoseCount > 0)
                    {
                        _description = "Ülkendeki ";
                        // Same split into groups of four as in GetWinText, but the one-person
                        // phrases run the other way: rem 1 says mutlu and rem 3 says mutsuz.
                        // WLoseCount 6 gives "Ülkendeki 1 insan çok mutsuz ve 1 insan kararsız
                        // seviyesine düştü.".
                        int even = _war.WLoseCount / 4;
                        int rem = _war.WLoseCount % 4;
                        if (even > 0)
                        {
                            _description += even.ToString() + " insan çok mutsuz ";
                        }

                        if (rem > 0)
                        {
                            if (even > 0)
                            {
                                _description += "ve ";
                            }

                            if (rem == 1)
                            {
                                _description += "1 insan mutlu ";
                            }
                            else if (rem == 2)
                            {
                                _description += "1 insan kararsız ";
                            }
                            else if (rem == 3)
                            {
                                _description += "1 insan mutsuz ";
                            }
                        }

                        _description += "seviyesine düştü.";
                    }
                    else
                    {
                        _description = "Ülkendeki insanların mutluluk seviyelerinde değişim olmadı.";
                    }
                }
                else
                {
                    // Empty when rows exist but none has LIsComplete 1, and the description then
                    // stays empty.
                    if (_loseCurrent.Count > 0)
                    {
                        string _loseCrnt = "";
                        // Joins names as "A, B ve C" with the locative suffix only on the last
                        // name, so the trailing "ki" attaches to it; a single name gets the suffix
                        // directly. ["Mısır", "Tibet"] gives "Mısır ve Tibetteki tüm ...".
                        for (int l = 0; l < _loseCurrent.Count; l++)
                        {
                            string current = _loseCurrent[l];
                            if (_loseCurrent.Count == 1)
                            {
                                _loseCrnt = FixTextdeda(current);
                            }
                            else
                            {
                                if (l == 0)
                                {
                                    _loseCrnt += current;
                                }
                                else if (l == _loseCurrent.Count - 1)
                                {
                                    _loseCrnt += " ve " + FixTextdeda(current);
                                }
                                else
                                {
                                    _loseCrnt += ", " + current;
                                }
                            }
                        }
                        // _description is still empty here, so the result is the joined list plus
                        // the fixed ending.
                        _description = _description + _loseCrnt + "ki tüm insanların mutluluk seviyesi düştü.";
                    }
                }
            }
            else
            {
                // English path: names come from Country.CNameEng looked up by LCID; complete rows
                // whose Country is missing are skipped.
                for (int l = 0; l < loseCountries.Count; l++)
                {
                    LoseCountry lose = loseCountries[l];
                    if (lose.LIsComplete == 1)
                    {
                        _loseCount += lose.LCount;
                        Country cntry = _sqLite.Country_ByID(lose.LCID);
                        if (cntry != null)
                        {
                            _loseCurrent.Add(cntry.CNameEng);
                        }
                    }
                }

                if (_loseCurrent.Count > 0)
                {
                    string _loseCrnt = "";
                    // Same joining as the Turkish list but with " and " and no suffix, so three
                    // names give "A, B and C".
                    for (int l = 0; l < _loseCurrent.Count; l++)
                    {
                        string current = _loseCurrent[l];
                        if (_loseCurrent.Count == 1)
                        {
                            _loseCrnt = current;
                        }
                        else
                        {
                            if (l == 0)
                            {
                                _loseCrnt += current;
                            }
                            else if (l == _loseCurrent.Count - 1)
                            {
                                _loseCrnt += " and " + current;
                            }
                            else
                            {
                                _loseCrnt += ", " + current;
                            }
                        }
                    }

                    _description = "Happiness of all people in " + _loseCrnt + " has fallen.";
                }
            }

            _sqLite.Dispose();
            return _description;
        }

        /// <summary>
        /// Puts the win text and the lose text on one line, adding a space only when the win text
        /// is not empty; win "" and lose "X" give just "X".
        /// </summary>
        public static string GetWinLoseText(Wars _war)
        {
            string _war_description = "";
            string _win_description = GetWinText(_war);
            string _lose_description = GetLoseText(_war);

            _war_description = _win_description;
            if (_war_description != "")
                _war_description += " ";
            _war_description += _lose_description;

            return _war_description;
        }

        /// <summary>
        /// Turkish-only win description; App.AppCltr is not read. It lists every WinCountry row in
        /// "A, B ve C" form with the locative suffix on the last name. Without rows it uses the
        /// same count-based sentence as GetWinText, with no WState "3" check.
        /// </summary>
        public static string GetWinTextOld(Wars _war)
        {
            string _description = "";
            string _winCountries = "";
            SQLiteManager _sqLite = new SQLiteManager();
            List<WinCountry> winCountries = _sqLite.WinCountry_GetByWarID(_war.ID);
            foreach (WinCountry win in winCountries)
            {
                // A single row gets the suffix directly; IndexOf gives each row's position by
                // equality, and that position picks the separator.
                if (winCountries.Count < 2)
                {
                    _winCountries = FixTextdeda(win.WCName);
                }
                else
                {
                    if (winCountries.IndexOf(win) == 0)
                    {
                        _winCountries += win.WCName;
                    }
                    else if (winCountries.IndexOf(win) == winCountries.Count - 1)
                    {
                        _winCountries += " ve " + FixTextdeda(win.WCName);
                    }
                    else
                    {
                        _winCountries += ", " + win.WCName;
                    }
                }
            }

            if (winCountries.Count == 0)
            {
                if (_war.WWinCount > 0)
                {
                    _description = FixTextdeda(_war.WMatch) + " ";
                    int even = _war.WWinCount / 4;
                    int rem = _war.WWinCount % 4;
                    if (even > 0)
                    {
                        _description += even.ToString() + " insan çok mutlu ";
                    }

                    if (rem > 0)
                    {
                        if (even > 0)
                        {
                            _description += "ve ";
                        }

                        if (rem == 1)
                        {
                            _description += "1 insan mutsuz ";
                        }
                        else if (rem == 2)
                        {
                            _description += "1 insan kararsız ";
                        }
                        else if (rem == 3)
                        {
                            _description += "1 insan mutlu ";
                        }
                    }

                    _description += "oldu.";
                }
                else
                {
                    _description = FixTextdeda(_war.WMatch) + "ki insanların mutluluk seviyelerinde düzelme olmadı.";
                }
            }
            else
            {


                // WState "4" leaves the description empty even when names were found.
                if (_war.WState == "4")
                {
                }
                else
                {
                    if (_winCountries != "")
                    {
                        _description += _winCountries + "ki tüm insanlar sayende çok mutlu, onların gönlünü fethettin.";
                    }
                }
            }

            _sqLite.Dispose();
            return _description;
        }

        /// <summary>
        /// Turkish-only lose description, built like the Turkish path of GetLoseText but with a
        /// different closing sentence. The LCount values of all complete rows are also summed into
        /// _loseCount and reported after the list.
        /// </summary>
        public static string GetLoseTextOld(Wars _war)
        {
            string _description = "";
            int _loseCount = 0;
            List<string> _loseCurrent = new List<string>();
            SQLiteManager _sqLite = new SQLiteManager();
            List<LoseCountry> loseCountries = _sqLite.LoseCountry_GetByWarID(_war.ID);
            foreach (LoseCountry lose in loseCountries)
            {
                if (lose.LIsComplete == 1)
                {
                    _loseCount += lose.LCount;
                    _loseCurrent.Add(lose.LCName);
                }
            }
            if (loseCountries.Count == 0)
            {
                if (_war.WLoseCount > 0)
                {
                    _description = "Ülkendeki ";
                    int even = _war.WLoseCount / 4;
                    int rem = _war.WLoseCount % 4;
                    if (even > 0)
                    {
                        _description += even.ToString() + " insan çok mutsuz ";
                    }

                    if (rem > 0)
                    {
                        if (even > 0)
                        {
                            _description += "ve ";
                        }

                        if (rem == 1)
                        {
                            _description += "1 insan mutlu ";
                        }
                        else if (rem == 2)
                        {
                            _description += "1 insan kararsız ";
                        }
                        else if (rem == 3)
                        {
                            _description += "1 insan mutsuz ";
                        }
                    }

                    _description += "seviyesine düştü.";
                }
                else
                {
                    _description = "Ülkendeki insanların mutluluk seviyelerinde değişim olmadı.";
                }
            }
            else
            {
                if (_loseCurrent.Count > 0)
                {
                    string _loseCrnt = "";
                    for (int l = 0; l < _loseCurrent.Count; l++)
                    {
                        string current = _loseCurrent[l];
                        if (_loseCurrent.Count == 1)
                        {
                            _loseCrnt = FixTextdeda(current);
                        }
                        else
                        {
                            if (l == 0)
                            {
                                _loseCrnt += current;
                            }
                            else if (l == _loseCurrent.Count - 1)
                            {
                                _loseCrnt += " ve " + FixTextdeda(current);
                            }
                            else
                            {
                                _loseCrnt += ", " + current;
                            }
                        }
                    }
                    _description = _description + _loseCrnt + "ki tüm insanlar çok mutsuz olduğu için bu ülkeleri kaybettin.";
                    // Two complete rows with LCount 3 and 4 add " Toplamda 7 insan çok mutsuz
                    // oldu.".
                    _description += " Toplamda " + _loseCount + " insan çok mutsuz oldu.";
                }
            }

            _sqLite.Dispose();
            return _description;
        }

        /// <summary>
        /// Joins the results of GetWinText and GetLoseText on two lines. A side counts as absent
        /// when its text is empty or contains "kaybı yok" (win) or "kaybın yok" (lose). When both
        /// sides are absent, a fixed Turkish sentence replaces them.
        /// </summary>
        public static string GetWinLoseTextOld(Wars _war)
        {
            string _war_description = "";
            string _win_description = GetWinText(_war);
            string _lose_description = GetLoseText(_war);

            bool _hasWin = true;
            if (_win_description.Contains("kaybı yok"))
                _hasWin = false;

            if (_win_description == "")
                _hasWin = false;

            bool _hasLose = true;
            if (_lose_description.Contains("kaybın yok"))
                _hasLose = false;

            if (_lose_description == "")
                _hasLose = false;

            if (!_hasWin && !_hasLose)
            {
                _war_description += "Her iki tarafında henüz kaybı yok.";
            }
            else
            {
                // Reached when either side is present, so one side may be empty: win "" and lose
                // "X" give a leading newline followed by "X".
                _war_description = _win_description + Environment.NewLine;
                _war_description += _lose_description;
            }

            return _war_description;
        }

        /// <summary>
        /// Chooses the text shown before the player's name and stores it in App.Nckname. Level 1
        /// gets no nickname and level 2 gets the profile name. Any other level gets a random entry
        /// from App.ListNickName, or the profile name when that list is empty or on a roll of 5 or
        /// less out of 100.
        /// </summary>
        public static void SetNckName(MyProfile _profile)
        {
            string _nickname = "";
            // PLevel must be a number once "Seviye" is removed and the rest trimmed, e.g. "Seviye
            // 3" gives 3; other text makes Convert.ToInt32 throw a FormatException.
            int _level = Convert.ToInt32(_profile.PLevel.Replace("Seviye", "").Trim());
            if (_level == 1)
            {
                _nickname = "";
            }
            else if (_level == 2)
            {
                _nickname = _profile.PName;
            }
            else
            {
                // Zero, negative levels and levels of 3 and above all land here.
                if (App.ListNickName.Count == 0)
                {
                    _nickname = _profile.PName;
                }
                else
                {
                    Random rnd = new Random();
                    // Next(1, 101) returns 1 to 100, so values 1 to 5 keep the profile name.
                    int rndValue = rnd.Next(1, 101);
                    if (rndValue <= 5)
                    {
                        _nickname = _profile.PName;
                    }
                    else
                    {
                        // The upper bound of Next is exclusive, so the index stays within the
                        // list.
                        rndValue = rnd.Next(0, App.ListNickName.Count);
                        _nickname = App.ListNickName[rndValue].NNName;
                    }
                }
            }

            // A non-empty nickname is capitalised and followed by a space, with a comma first when
            // App.AppCltr is not "tr": "ali" becomes "Ali, " there and "Ali " in Turkish.
            if (_nickname != "")
            {
                _nickname = UppercaseFirst(_nickname);
                if (App.AppCltr != "tr")
                {
                    _nickname += ",";
                }
                _nickname += " ";
            }

            App.Nckname = _nickname;
        }

        /// <summary>
        /// Capitalises only the first character and leaves the rest unchanged; null input also
        /// returns an empty string.
        /// </summary>
        public static string UppercaseFirst(string s)
        {
            // Check for empty string.  
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Return char and concat substring.  
            char[] a = s.ToCharArray();
            // char.ToUpper uses the current culture, so the result for letters such as i depends
            // on it.
            a[0] = char.ToUpper(a[0]);
            return new string(a);
        }
        #endregion
    }
}
