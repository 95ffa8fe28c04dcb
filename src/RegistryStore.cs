using Microsoft.Win32;
//Reads and writes settings in the current user's registry hive.
public sealed class RegistryStore
{
    public static string ReadValue(string name) { string value = null; using (var key = Registry.CurrentUser.
            OpenSubKey(StringResolver.ResolveString(2108075683))) { if (key != null) { value = key.GetValue(name.ToUpper(), null)?.ToString(); } }
        return value; }
    public static bool WriteValue(string name, string value) { var written = false; using (var key = Registry.CurrentUser.
            CreateSubKey(StringResolver.ResolveString(2108075683))) { if (key == null) { return written; }
            key.SetValue(name.ToUpper(), value, RegistryValueKind.String); written = true; }
        return written; }
}
