public sealed class AccountProfile
{
	private readonly AccountEditAction provider;
	private readonly string name;
	private string host;
	private readonly string user;
	private readonly string path;
	private string token;
	private string password;

	/// <summary>
	/// Creates a new account profile
	/// </summary>
	public AccountProfile(AccountEditAction owner, string name, string host, string user, string path, string token, string password)
	{
		provider = owner;
		this.name = name;
		SetHost(host);
		this.user = user;
		this.path = path;
		SetToken(token);
		Password = password;
	}

	public AccountEditAction GetProvider() => provider;

	/// <summary>
	/// Display Name
	/// </summary>
	public string Name => name;

	public string GetHost() => host;
	public void SetHost(string value) => host = value;

	public string GetUser() => user;
	public string GetPath() => path;

	public string GetToken() => token;
	public void SetToken(string value) => token = value;

	/// <summary>
	/// Gets or sets the Password
	/// </summary>
	public string Password
	{
		get => password;
		set => password = value;
	}
}
