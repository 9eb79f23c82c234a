// Stand-in for Unity Test Tools' TestResult: the test runner callback's result type; no member is called.
namespace UnityTest
{
	public class TestResult
	{
	}
}
