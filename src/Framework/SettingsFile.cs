/*
 * Stores string settings in "settings.txt" in isolated storage, one "key,value" pair per line, and
 * exposes the stored culture on top of that. Every Get and Set rereads the whole file. Set
 * rewrites the file only when a key is new or its value changed, by deleting it and writing all
 * pairs again. Culture maps null to the stored value "auto" and back again.
 */
using UIFramework.Common;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Devices;
using System.Net.NetworkInformation;
using System.Resources;
using System.IO.IsolatedStorage;

namespace UIFramework.Framework
{
    public static class SettingsFile
    {
        public static CultureInfo Culture
        {
            get
            {
                // A missing key or "auto" yields null; "zh-cn" yields new CultureInfo("zh-cn").
                string cultureName = Get("culture");
                if (!string.IsNullOrEmpty(cultureName) &&
                    string.CompareOrdinal(cultureName, AUTO_CULTURE) != 0)
                {
                    return new CultureInfo(cultureName);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                string cultureName = AUTO_CULTURE;
                if (null != value)
                {
                    // The name is lower-cased, so "zh-CN" is stored as "zh-cn".
                    cultureName = value.ToString().ToLower();
                }
                Set("culture", cultureName);
            }
        }
        
        private const string SETTING_FILE_NAME = "settings.txt";
        private const string AUTO_CULTURE = "auto";

        private static string Get(string key)
        {
            Dictionary<string, string> settingsDic = ReadSettings();
            // A missing key returns null, which Culture treats the same as "auto".
            if ((null != settingsDic) && settingsDic.ContainsKey(key))
            {
                return settingsDic[key];
            }
            else
            {
                return null;
            }
        }

        private static void Set(string key, string val)
        {
            Dictionary<string, string> settingsDic = ReadSettings();
            if (null != settingsDic)
            {
                if (settingsDic.ContainsKey(key))
                {
                    // An unchanged value skips the rewrite, so setting the same culture twice
                    // touches the file only once.
                    if (settingsDic[key] != val)
                    {
                        settingsDic[key] = val;
                        SaveSettings(settingsDic);
                    }
                }
                else
                {
                    settingsDic.Add(key, val);
                    SaveSettings(settingsDic);
                }
            }
        }


        private static Dictionary<string, string> ReadSettings()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            using (IsolatedStorageFile userStore = IOHelper.GetUserStore())
            {
                // OpenOrCreate means the first read creates an empty file and returns an empty
                // dictionary.
                using (StreamReader sr = new StreamReader(IOHelper.SafeOpenFile(SETTING_FILE_NAME, FileMode.OpenOrCreate, userStore)))
                {
                    while (!sr.EndOfStream)
                    {
                        string text = sr.ReadLine();
                        if (!string.IsNullOrEmpty(text))
                        {
                            // The line splits at its first comma, so keys can't contain commas but
                            // values can: "a,b,c" gives key "a" and value "b,c", and "x," gives
                            // key "x" and an empty value.
                            int splitOffset = text.IndexOf(',');
                            if (splitOffset != -1)
                            {
                                string key = text.Substring(0, splitOffset);
                                string val = "";
                                if (splitOffset < text.Length - 1)
                                {
                                    val = text.Substring(splitOffset + 1, text.Length - splitOffset - 1);
                                }
                                // Lines without a comma or with an empty key are dropped, and for
                                // a duplicate key the first line wins.
                                if (!string.IsNullOrEmpty(key) && !settings.ContainsKey(key))
                                {
                                    settings.Add(key, val);
                                }
                            }
                        }
                    }
                }
            }
            return settings;
        }

        private static void SaveSettings(Dictionary<string, string> setting)
        {
            // An empty dictionary is never written. Set always holds at least one pair when it
            // calls here.
            if (null == setting || 0 == setting.Count)
            {
                return;
            }

            using (IsolatedStorageFile userStore = IOHelper.GetUserStore())
            {
                // The old file is deleted first because OpenOrCreate does not truncate; writing
                // shorter content into the existing file would leave its old tail behind.
                IOHelper.SafeDeleteFile(SETTING_FILE_NAME, userStore);
                using (StreamWriter sw = new StreamWriter(IOHelper.SafeOpenFile(SETTING_FILE_NAME, FileMode.OpenOrCreate, userStore)))
                {
                    foreach(string key in setting.Keys)
                    {
                        sw.WriteLine(string.Format("{0},{1}", key, setting[key]));
                    }
                }
            }
        }

    }
}
