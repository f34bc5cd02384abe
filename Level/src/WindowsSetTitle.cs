/*
 * Renames the game's desktop window through the Windows user32 API, finding it by a title equal to
 * Application.productName.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class WindowsSetTitle
{
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool SetWindowTextW(System.IntPtr hwnd, string lpString);
    
    [DllImport("user32.dll")] 
    public static extern System.IntPtr FindWindow(string className, string windowName); 
    
    public static void SetWindowTitle(string title)
    { 
        // FindWindow matches on the current title, so the window is found only while its title
        // still equals the product name.
        SetWindowTextW(FindWindow(null, Application.productName), title);
    } 
}
