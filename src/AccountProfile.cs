/// <summary>
/// Only poster, username and password can change after construction; action, name, address and mac
/// stay fixed.
/// </summary>
public sealed class AccountProfile
{
	private readonly AccountEditAction action;
	private readonly string name;
	private string poster;
	private readonly string address;
	private readonly string mac;
	private string username;
	private string password;

	/// <summary>
	/// Creates a new account profile
	/// </summary>
	public AccountProfile(AccountEditAction action, string name, string poster, string address, string mac, string username, string password)
	{
		// No argument is checked, so null values are stored as given.
		this.action = action;
		this.name = name;
		SetPoster(poster);
		this.address = address;
		this.mac = mac;
		SetUsername(username);
		Password = password;
	}

	public AccountEditAction GetAction() => action;

	/// <summary>
	/// Display Name
	/// </summary>
	public string Name => name;

	public string GetPoster() => poster;
	public void SetPoster(string value) => poster = value;

	public string GetAddress() => address;
	public string GetMac() => mac;

	public string GetUsername() => username;
	public void SetUsername(string value) => username = value;

	/// <summary>
	/// Gets or sets the Password
	/// </summary>
	public string Password
	{
		get => password;
		set => password = value;
	}
}
