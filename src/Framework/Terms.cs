/*
 * Shows a terms-of-use overlay on a phone page until the user accepts it, and remembers that
 * acceptance. TryTermsChecking returns early if terms are accepted or an overlay is already
 * present. Otherwise it creates a T, subscribes to its Accepted event and adds it to the page's
 * root Grid. When Accepted fires, the handler marks the terms accepted and removes that overlay.
 * Acceptance is cached in PhoneApplicationService state and persisted as a directory named
 * TermsStatus in the store returned by IOHelper.GetUserStore.
 */
namespace UIFramework.Framework
{
    using System;
    using System.Collections.Generic;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Microsoft.Phone.Shell;
    using UIFramework.Common;
    using UIFramework.Controls;

    public class Terms
    {
        private const string TermsStatusKey = "TermsStatus";

        private Page hostPage;

        public Terms(Page hostPage)
        {
            if (hostPage == null)
            {
                throw new ArgumentNullException("hostPage");
            }

            this.hostPage = hostPage;
        }

        /// <summary>
        /// T must implement ITermsOfUse and also derive from UIElement; the second rule is only
        /// checked at run time, after the instance is built.
        /// </summary>
        public void TryTermsChecking<T>() where T : ITermsOfUse, new()
        {
            if (this.IsTermsAccepted)
            {
                return;
            }

            // An overlay on the first-child chain, or one added earlier as the root grid's last
            // child, means nothing new is added.
            var rootGrid = this.FindRootGrid(this.hostPage);
            var container = FindSimpleVisualChild<ITermsOfUse>(this.hostPage);
            if (container != null || rootGrid.Children.OfType<ITermsOfUse>().Any())
            {
                return;
            }

            var termsUI = new T();
            // Subscribing before the UIElement check means a non-element T throws with the handler
            // already attached to the discarded instance.
            termsUI.Accepted += this.termsUI_Accepted;

            var element = termsUI as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("Type parameter T is not a derived type of UIElement");
            }

            rootGrid.Children.Add(element);
        }

        private void termsUI_Accepted(object sender, EventArgs e)
        {
            this.IsTermsAccepted = true;

            // The sender is the overlay that raised Accepted, so only that instance is removed
            // from the grid.
            var control = sender as UIElement;
            var rootGrid = this.FindRootGrid(this.hostPage);
            // Removal happens only while the overlay is still a child of the root grid; otherwise
            // acceptance is recorded and the grid is left unchanged.
            if (rootGrid.Children.Contains(control))
            {
                rootGrid.Children.Remove(control);
            }
        }

        private Grid FindRootGrid(Page page)
        {
            // The root is the first Panel on the first-child chain. If that Panel is not a Grid,
            // for example a StackPanel, the cast yields null and this method throws.
            var grid = FindSimpleVisualChild<Panel>(this.hostPage) as Grid;
            if (grid == null)
            {
                throw new InvalidOperationException("Cannot load TermsOfUse because grid control is not found as a layout root container in hosting page.");
            }

            return grid;
        }

        public bool IsTermsAccepted
        {
            get
            {
                // Storage is read only when the key is missing from the state dictionary; later
                // reads use the cached bool.
                if (!PhoneApplicationService.Current.State.ContainsKey(TermsStatusKey))
                {
                    using (var store = IOHelper.GetUserStore())
                    {
                        if (store.DirectoryExists(TermsStatusKey))
                        {
                            PhoneApplicationService.Current.State[TermsStatusKey] = true;
                        }
                        else
                        {
                            PhoneApplicationService.Current.State[TermsStatusKey] = false;
                        }
                    }
                }

                return (bool)PhoneApplicationService.Current.State[TermsStatusKey];
            }

            set
            {
                // The cache is updated before storage, so true creates the directory and false
                // deletes it.
                PhoneApplicationService.Current.State[TermsStatusKey] = value;
                using (var store = IOHelper.GetUserStore())
                {
                    if (value)
                    {
                        IOHelper.SafeCreateDirectory(TermsStatusKey, store);
                    }
                    else
                    {
                        IOHelper.SafeDeleteDirectory(TermsStatusKey, store);
                    }
                }
            }
        }

        /// <summary>
        /// re:http://msdn.microsoft.com/en-us/library/ff769598(v=vs.92).aspx
        /// </summary>
        /// <typeparam name="T"> type of UserControl</typeparam>
        /// <returns>the first found reference to T</returns>
        private static T FindSimpleVisualChild<T>(DependencyObject element) where T : class
        {
            while (element != null)
            {
                if (element is T)
                {
                    return element as T;
                }

                try
                {
                    // Only the child at index 0 is followed. A leaf with no children makes
                    // GetChild throw, which ends the search with null.
                    element = VisualTreeHelper.GetChild(element, 0);
                }
                catch (ArgumentOutOfRangeException)
                {
                    return null;
                }
            }

            return null;
        }
    }
}
