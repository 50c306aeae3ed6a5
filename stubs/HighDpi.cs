// Stand-in for the high-DPI API of newer Windows Forms (HighDpiMode, Application.SetHighDpiMode),
// which Windows Forms on net48 and Mono lack. Mono draws at the display's own DPI, so it sets nothing.
namespace System.Windows.Forms;

public enum HighDpiMode
{
    SystemAware
}

public static class HighDpiExtensions
{
    extension(Application)
    {
        public static void SetHighDpiMode(HighDpiMode mode)
        {
        }
    }
}
