// Stand-in for the Unity player's window (not the real engine): the host creates it in user32 with the product name as its title.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    internal static class GameWindow
    {
        private static IntPtr _window;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateWindowW(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr window);

        /// <summary>A fresh window titled with the product name.</summary>
        internal static void Reset()
        {
            DestroyWindow(_window);
            _window = CreateWindowW("UnityWndClass", Application.productName);
        }
    }
}
