// Stand-in for Unity Test Tools' TestResultState: the state type ITestResult names; no value is used.
namespace UnityTest
{
	public enum TestResultState
	{
	}
}
