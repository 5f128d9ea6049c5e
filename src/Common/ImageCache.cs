/*
 * Keeps a bounded cache of byte images in two parallel lists, where the key at an index belongs to
 * the image at the same index. Adding a new key at the limit first evicts the oldest inserted
 * entries.
 */
using System.Collections.Generic;
using Microsoft.FaceSdk.Image;

namespace UIFramework.Common
{
    public class ImageCache
    {
        /// <summary>
        /// Both lists must keep the same length and order, so every add, removal and reset changes
        /// them together.
        /// </summary>
        private List<string> swapCacheKeys;
        private List<Image<byte>> swapCacheImages;
        private int maxCacheCount;

        public ImageCache(int maxCacheCount)
        {
            swapCacheKeys = new List<string>();
            swapCacheImages = new List<Image<byte>>();
            this.maxCacheCount = maxCacheCount;
        }

        public void Clear()
        {
            swapCacheKeys = new List<string>();
            swapCacheImages = new List<Image<byte>>();
        }

        public void SaveCacheImage(Image<byte> image, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            if (this.swapCacheKeys == null || this.swapCacheImages == null)
            {
                return;
            }

            var index = this.swapCacheKeys.IndexOf(key);
            if (index != -1)
            {
                // Replacing the image of an existing key keeps that key's position, so the key is
                // not treated as newly added when entries are evicted.
                this.swapCacheImages[index] = image;
                return;
            }

            // For example, with maxCacheCount 2 holding A and B, saving C removes A and leaves B
            // and C.
            while (this.swapCacheKeys.Count >= this.maxCacheCount)
            {
                this.swapCacheKeys.RemoveAt(0);
                this.swapCacheImages.RemoveAt(0);
            }

            this.swapCacheKeys.Add(key);
            this.swapCacheImages.Add(image);
        }

        public Image<byte> GetCachedImage(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            if (this.swapCacheKeys == null || this.swapCacheImages == null)
            {
                return null;
            }

            int index = this.swapCacheKeys.IndexOf(key);
            if (index != -1)
            {
                return this.swapCacheImages[index];
            }

            return null;
        }
    }
}
