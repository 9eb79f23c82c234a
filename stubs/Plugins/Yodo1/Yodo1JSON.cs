// Stand-in for the Yodo1 SDK's JSON helper: writes the extra data sent with a payment.
public static class Yodo1JSON
{
	public static class JSONObject
	{
		public static string Serialize(object obj)
		{
			return JsonFx.Json.JsonWriter.Serialize(obj);
		}
	}
}
