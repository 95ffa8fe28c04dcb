namespace belreren.Properties
{
    /// <summary>
    /// Texts of the info and unlock pages
    /// </summary>
    public static class Resources
    {
        public static string SELECT_SAVE_LOCATION_TO_SAVE_SCAN_RESULT => "Info";

        public static string Incorrect_Password => "Incorrect password.";

        public static string InComplete => "Incomplete";
    }
}
