/*
 * Checks that SetWindowTitle renames the window found by the product name. The same handle answers
 * to the new non-ASCII title, and the old title no longer matches.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    public class WindowTitleTests
    {
        public WindowTitleTests() => Host.Reset();

        [Fact]
        public void TitleIsSetOnTheWindowFoundByProductName()
        {
            var window = WindowsSetTitle.FindWindow(null, Application.productName);
            Assert.NotEqual(IntPtr.Zero, window);

            WindowsSetTitle.SetWindowTitle("Country Heroes – Ünïcode");

            Assert.Equal(window, WindowsSetTitle.FindWindow(null, "Country Heroes – Ünïcode"));
            Assert.Equal(IntPtr.Zero, WindowsSetTitle.FindWindow(null, Application.productName));
        }
    }
}
