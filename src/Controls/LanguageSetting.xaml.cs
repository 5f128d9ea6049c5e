/*
 * Lists two languages in a picker, preselects the one stored in SettingsFile, and raises
 * LanguageChanged with the chosen culture when the selection changes. The first non-null selection
 * change only sets isInitialized and raises nothing; every later change raises the event. An empty
 * language code turns into a null culture, which means no fixed language.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Collections.Generic;
using System.Globalization;
using UIFramework.Framework;

namespace UIFramework.Controls
{
    public partial class LanguageSetting : UserControl
    {
        public event EventHandler<LanguageArgs> LanguageChanged;

        private List<LanguageItem> LanguageList { get; set; }

        private bool isInitialized = false;

        public LanguageSetting()
        {
            InitializeComponent();
            LanguagePicker.Items.Add(new LanguageItem("en", "English"));
            LanguagePicker.Items.Add(new LanguageItem("zh-cn", "简体中文"));
            CultureInfo ci = SettingsFile.Culture;
            // A null culture means the stored setting is "auto" or absent, so no item is
            // preselected.
            if (null !=  ci)
            {
                foreach (var item in LanguagePicker.Items)
                {
                    // The comparison ignores case because a culture name such as "zh-CN" has to
                    // match the item code "zh-cn". There is no break, but each code appears only
                    // once.
                    if ((item is LanguageItem) && 0 == string.Compare((item as LanguageItem).Language, ci.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        LanguagePicker.SelectedIndex = LanguagePicker.Items.IndexOf(item);
                    }
                }
            }
        }

        private void ListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object selectItem = (sender as ListPicker).SelectedItem;
            if (null == selectItem)
            {
                return;
            }
            if (!isInitialized)
            {
                isInitialized = true;
                return;
            }
            if (null != LanguageChanged)
            {
                // A selected item that isn't a LanguageItem sends an empty string, which
                // LanguageArgs turns into a null LanguageInfo.
                string language = string.Empty;
                if (selectItem is LanguageItem)
                {
                    language = (selectItem as LanguageItem).Language;
                }
                LanguageChanged(this, new LanguageArgs(language));
            }
        }
    }

    public class LanguageItem
    {
        public string Language { get; set; }
        public string DisplayName { get; set; }

        public LanguageItem(string language, string displayName)
        {
            Language = language;
            DisplayName = displayName;
        }
    }

    public class LanguageArgs : EventArgs
    {
        public CultureInfo LanguageInfo { get; private set; }

        /// <summary>
        /// A null or empty code gives a null culture; any other code goes to the CultureInfo
        /// constructor, which throws for names the platform doesn't recognize.
        /// </summary>
        public LanguageArgs(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                LanguageInfo = null;
            }
            else
            {
                LanguageInfo = new CultureInfo(language);
            }
        }
    }
}
