using System.Collections.Generic;

public static partial class StringResolver
{
    private static readonly Dictionary<int, string> PlayerView = new Dictionary<int, string>
    {
    };
}
