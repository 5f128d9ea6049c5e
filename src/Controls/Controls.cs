using System.Windows;
using System;

namespace UIFramework.Controls
{
    /// <summary>
    /// A progress status.
    /// </summary>
    public enum ProgressStatus
    {
        /// <summary>
        /// None is zero, so an unassigned field of this type reads as None.
        /// </summary>
        None=0,
        Loading,
        Successful,
        Failed
    }

    /// <summary>
    /// A moving orientation.
    /// </summary>
    public enum MovingOrientation
    {
        /// <summary>
        /// The picture will move from left to right.
        /// </summary>
        LeftToRight,
        /// <summary>
        /// The picture will move from right to left.
        /// </summary>
        RightToLeft
    }

    public interface ITermsOfUse
    {
        event EventHandler Accepted;
    }
}
