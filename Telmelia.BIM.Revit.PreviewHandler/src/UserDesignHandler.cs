/*
 * Reports dark mode only when the current user's AppsUseLightTheme registry value reads "0"; a
 * missing key or value counts as light.
 */
namespace Telmelia.BIM.Revit.PreviewHandler;

public static class UserDesignHandler
{
    public static bool IsUserInDarkmode()
    {
        var value = Microsoft.Win32.Registry.GetValue(
            keyName: "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize",
            valueName: "AppsUseLightTheme",
            defaultValue: "1");

        return value != null && value.ToString() == "0";
    }
}
