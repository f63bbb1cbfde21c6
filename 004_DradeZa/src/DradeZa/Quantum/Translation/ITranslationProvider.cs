/*
 * Contract for a translator: look up a key and list its supported cultures.
 */
using System.Collections.Generic;
using System.Globalization;

namespace DradeZa.Quantum.Translation
{
	public interface ITranslationProvider
	{
		object Translate(string key);

	    IEnumerable<CultureInfo> Languages { get; }
	}
}
