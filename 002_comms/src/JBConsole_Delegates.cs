/*
 * Delegate types for the console: drawing its body at a given size and scale (1 by default),
 * reacting to a selected log, and formatting logs into email text.
 */
using com.torvinex.wolf;
using UnityEngine;

public delegate void JBCDrawBodyHandler(float width, float height, float scale = 1f);
public delegate void JBCLogSelectedHandler(ConsoleLog log);
public delegate string JBCEmailFormatter(ConsoleLog log);
public delegate string JBCEmailPostFormatter(string body);
public delegate void JBConsoleMenuHandler();
