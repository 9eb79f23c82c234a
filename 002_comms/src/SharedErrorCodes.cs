/// <summary>
/// A small set of codes to describe some known customer exceptions.
/// Range is 20000 - 29999
/// </summary>
public static class SharedErrorCodes
{
	//unity errors
	public const int UNITY_ERROR = -1; 
	
	//base 64 conversion error
	public const int BASE_64_CONVERSION	= 20000;

	/// <summary>
	/// New shared codes go up from 20000 and stay within 20000 to 29999; UNITY_ERROR at minus one
	/// lies outside that range.
	/// </summary>
	public const int LOGGING_ERROR		= 20001;
	public const int RAND_ERROR			= 20002;
}
