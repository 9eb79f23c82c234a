/*
 * An exception type that only carries a message, which it passes to the base Exception.
 */
using System;
namespace raksha {
public class NoTableException : Exception {
	public NoTableException(string str) : base(str) {
	}
}
}
