/*
 * XAML markup extension that turns a key and an optional default text into a binding on a
 * TranslationData's Value, so the target property refreshes when the language changes.
 */
using System;
using System.Windows.Markup;

namespace DradeZa.Quantum.Translation
{
	public class TranslateExtension : MarkupExtension
	{
		#region Constructor
		public TranslateExtension()
		{
		}

		public TranslateExtension(string key)
		{
            _key = key;
		}

		public TranslateExtension(string key, string defaultVal)
		{
			_key = key;
			_default = defaultVal;
		}

		#endregion

		#region Properties

		string _key;
		/// <summary>
		/// ConstructorArgument lets XAML serialization map Key and Default back onto the
		/// constructor parameters.
		/// </summary>
		[ConstructorArgument("key")]
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

        string _default;
		[ConstructorArgument("defaultVal")]
		public string Default
		{
			get { return _default; }
			set { _default = value; }
		}
		#endregion

		#region Override

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// The provided value is always a language binding based on the Key and Default properties of
			// the markup extension.
            var binding = new System.Windows.Data.Binding("Value")
            {
                Source = new TranslationData(_key, _default)
            };
            // Letting the binding provide the value makes WPF attach it to the target property
            // rather than assigning a fixed string.
            return binding.ProvideValue(serviceProvider);
		}

		#endregion Override

	}
}
