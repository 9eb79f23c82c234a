/*
 * Fingerprints the source array from its hash code and length when the dictionary is built;
 * IsValidFor recomputes that fingerprint for another array and compares the two.
 */
using System;
using System.Collections.Generic;

namespace raksha {
/// <summary>
/// A string-keyed Dictionary that remembers which array it was built from, so that it can tell
/// whether it is still valid for a given array.
/// </summary>
public class ArrayByIdCache : Dictionary<string, object> {
	private long originalHash;

	public ArrayByIdCache(Array original, int capacity) : base(capacity) {
		this.originalHash = this.GetHashOf(original);
	}

	public bool IsValidFor(Array obj) {
		return this != null && this.originalHash == this.GetHashOf(obj);
	}

	private long GetHashOf(Array original) {
		// The hash fills the upper 32 bits and the length the lower 32, so hash 1 with length 5
		// gives 0x100000005.
		return ((long)original.GetHashCode() << 32) + original.Length;
	}
}
} // namespace
