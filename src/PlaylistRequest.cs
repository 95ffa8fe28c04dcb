using System.Collections;
using belreren.M3U.Xtream.Entities;
//Holds the details of a playlist request.
public sealed class PlaylistRequest(string name, IList firstList, IList secondList, IList thirdList, char separator, string suffix, string identifier, string label, MagUserInfo userInfo)
{
    private string name = name; 
    private IList firstList = firstList; 
    private IList secondList = secondList; 
    private IList thirdList = thirdList; 
    private char separator = separator; 
    private string suffix = suffix; 
    private MagUserInfo userInfo = userInfo; 
    private string identifier = identifier; 
    private string label = label;
    public string GetName() => name; public void SetName(string value) => name = value;
    public IList GetFirstList() => firstList; public void SetFirstList(IList value) => firstList = value;
    public IList GetSecondList() => secondList; public void SetSecondList(IList value) => secondList = value;
    public IList GetThirdList() => thirdList; public void SetThirdList(IList value) => thirdList = value;
    public char GetSeparator() => separator; public void SetSeparator(char value) => separator = value;
    public string GetSuffix() => suffix; public void SetSuffix(string value) => suffix = value;
    public MagUserInfo GetUserInfo() => userInfo; public void SetUserInfo(MagUserInfo value) => userInfo = value;
    public string GetIdentifier() => identifier; public void SetIdentifier(string value) => identifier = value;
    public string GetLabel() => label; public void SetLabel(string value) => label = value;
}
