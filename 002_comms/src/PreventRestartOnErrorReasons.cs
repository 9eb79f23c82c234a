/*
 * Bit flags giving reasons to block restarting on error; None is zero.
 */
using System;

[Flags]
public enum PreventRestartOnErrorReasons
{
	None	= 0,
	Editor	= 1,
}
