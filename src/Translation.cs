/// <summary>
/// Texts of the Xtream account page
/// </summary>
public static class Translation
{
    public static string login_page_title2 => "Edit account";

    public static string login_err_name => "Please enter a name.";

    public static string login_err_add => "Please enter a valid server address (http://host:port).";

    public static string login_err_user => "Please enter a username.";

    public static string login_err_pass => "Please enter a password.";

    public static string login_poster => "Select a poster image";

    public static string All_supported_formats => "All supported formats";
}
