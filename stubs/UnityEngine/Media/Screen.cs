// Stand-in for UnityEngine (not the real engine): the screen (1920x1080 by default) and the cursor, as plain data.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>What the player's display would be; the host sets another size with it (Reset restores 1920x1080).</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() => SetResolution(1920, 1080, true);
    }

    public static class Cursor
    {
        /// <summary>Stand-in only: the texture the last SetCursor set (null = the system cursor).</summary>
        public static Texture2D CurrentTexture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => CurrentTexture = texture;

        internal static void Reset() => CurrentTexture = null;
    }
}
