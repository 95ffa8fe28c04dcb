using System.Collections;
using belreren.M3U.Xtream.Entities;
//Holds the details of a playlist request.
public sealed class PlaylistRequest(string name, IList firstList, IList secondList, IList thirdList, char kindCode, string sessionToken, string serverUrl, string serverPort, MagUserInfo userInfo)
{
    private string name = name; 
    private IList firstList = firstList; 
    private IList secondList = secondList; 
    private IList thirdList = thirdList; 
    private char kindCode = kindCode; 
    private string sessionToken = sessionToken; 
    private MagUserInfo userInfo = userInfo; 
    private string serverUrl = serverUrl; 
    private string serverPort = serverPort;
    public string GetName() => name; public void SetName(string value) => name = value;
    public IList GetFirstList() => firstList; public void SetFirstList(IList value) => firstList = value;
    public IList GetSecondList() => secondList; public void SetSecondList(IList value) => secondList = value;
    public IList GetThirdList() => thirdList; public void SetThirdList(IList value) => thirdList = value;
    public char GetKindCode() => kindCode; public void SetKindCode(char value) => kindCode = value;
    public string GetSessionToken() => sessionToken; public void SetSessionToken(string value) => sessionToken = value;
    public MagUserInfo GetUserInfo() => userInfo; public void SetUserInfo(MagUserInfo value) => userInfo = value;
    public string GetServerUrl() => serverUrl; public void SetServerUrl(string value) => serverUrl = value;
    public string GetServerPort() => serverPort; public void SetServerPort(string value) => serverPort = value;
}
