/*
 * Read-only view of one test's outcome: its state, message, names, duration and stack trace.
 */
using UnityTest;

public interface ITestResult
{
	TestResultState ResultState { get; }
	string Message { get; }
	bool Executed { get; }
	string Name { get; }
	string FullName { get; }
	bool IsSuccess { get; }
	double Duration { get; }
	string StackTrace { get; }
}
