using System;
using Microsoft.FaceSdk.Core;
namespace UIFramework.Framework
{
    /// <summary>
    /// Represents a photo project type.
    /// </summary>
    public enum PhotoProjectType
    {
        /// <summary>
        /// Contains only one photo.
        /// </summary>
        Single,

        /// <summary>
        /// Contains two photos.
        /// </summary>
        TwoPhotos,

        /// <summary>
        /// Contains multi photos.
        /// </summary>
        MultiPhotos
    }
}
