/*
 * Holds the login credentials as a lazily created singleton, loaded from and saved to
 * EnvironmentPrefs under fixed keys. Any change to the username wipes the cinta and clide tokens.
 */
using com.torvinex.network;

public class AuthSettings
{
	public const string USERNAME_KEY = "username";

	private static AuthSettings instance;

    public string Cinta;
    public string Clide;
    public string GooglePlayId;
	
	
	private string username;
	
	protected AuthSettings()
	{	}
	
	public string Username
	{
		get
		{
			return username;
		}
		set
		{
			// A change from null to an empty string, or the reverse, fails the inner check, so the
			// old value stays and the tokens are kept. Any other change clears Cinta and Clide
			// before storing the new name.
			if (username != value) 
			{
				if (!string.IsNullOrEmpty(username) || !string.IsNullOrEmpty(value))
				{
					// at least one isn't empty, must clear Cinta
					Cinta = null;
                    Clide = null;
					username = value;
				}
			}
		}
	}
	
	public override string ToString()
	{
		return "Cinta [" + Cinta + "] username [" + Username + "]";
	}	

	public void Clear()
	{
		Cinta = null;
		Username = null;
		Save();
	}

	public static AuthSettings SystemAccount()
	{
		AuthSettings settings = new AuthSettings();
		// Fields are cleared without calling Save, so the stored cinta, clide, username and lastid
		// stay as they are.
		settings.Cinta = null;
		settings.Clide = null;
		settings.Username = "system";
		return settings;
	}
	
	/// <summary>
	/// Instance 
	/// </summary>
	/// <returns>Current Auth settings.</returns>
	public static AuthSettings Instance 
	{
		get
		{
			if (instance == null)
			{
				instance = new AuthSettings();
				instance.Load();
			}
			return instance;
		}
	}

	public void Load ()
	{
		// Username is loaded first because its setter clears Cinta and Clide. Loading the tokens
		// after it keeps their stored values.
		instance.Username = EnvironmentPrefs.GetString(USERNAME_KEY, null);
        instance.Cinta = EnvironmentPrefs.GetString("cinta", string.Empty);
        instance.Clide = EnvironmentPrefs.GetString("clide", string.Empty);
		instance.GooglePlayId = EnvironmentPrefs.GetString("lastid", string.Empty);
	}

	/// <summary>
	/// Replaces both tokens from the ticket and persists them, along with the username and last ID,
	/// straight away.
	/// </summary>
	public void Update(AuthTicket auth)
	{
        Cinta = auth.Cinta;
		Clide = auth.Clide;
        Save();   
	}
	
	public void Save()
	{
        EnvironmentPrefs.SetString("cinta", Cinta);
        EnvironmentPrefs.SetString("clide", Clide);
        EnvironmentPrefs.SetString(USERNAME_KEY, Username);
		EnvironmentPrefs.SetString ("lastid", GooglePlayId);
	}
}
