/*
 * Exposes a single Strings instance, created with each object, through a read-only property.
 */
using System.Windows;

namespace UIFramework.Localization
{
    public class LocalizedStrings
    {
        private Strings localizedresources = new Strings();

        public Strings LocalizedResources { get { return localizedresources; } }
    }
}
