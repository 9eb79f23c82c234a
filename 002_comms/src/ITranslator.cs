/*
 * Contract for text lookup by id, with placeholder replacements, a fallback string and a change
 * event.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf;

public interface ITranslator
{
	event Action ConfigChanged;

	string Tran(string id, Dictionary<string, string> replacements, string fallback);

	bool HasTran(string id);

	bool HasData { get; }
}
