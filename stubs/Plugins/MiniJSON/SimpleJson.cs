// Stand-in for MiniJSON's SimpleJson: only named by a using alias, no member is called.
namespace MiniJSON
{
	public static class SimpleJson
	{
	}
}
