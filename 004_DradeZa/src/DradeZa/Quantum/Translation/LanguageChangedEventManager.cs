/*
 * Delivers TranslationManager.LanguageChanged to listeners through the WPF weak event pattern, so
 * a subscribed listener is not kept alive just because the manager references it. The static
 * AddListener and RemoveListener go through one lazily created manager for the current thread. The
 * base class calls StartListening when a source gains its first listener and StopListening when it
 * loses its last, and these hook or unhook the manager's event.
 */
using System;
using System.Windows;

namespace DradeZa.Quantum.Translation {
    public class LanguageChangedEventManager : WeakEventManager {
	    public static void AddListener(TranslationManager source, IWeakEventListener listener)
	    {
		    CurrentManager.ProtectedAddListener(source, listener);
	    }
		public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
		{
			CurrentManager.ProtectedRemoveListener(source, listener);
		}

		void OnLanguageChanged(object sender, EventArgs e)
		{
			DeliverEvent(sender, e);
		}
		protected override void StartListening(object source)
		{			
			var translationManager = (TranslationManager)source;
			translationManager.LanguageChanged += OnLanguageChanged;
		}
		protected override void StopListening(object source)
		{
			var translationManager = (TranslationManager)source;
			translationManager.LanguageChanged -= OnLanguageChanged;
		}
		private static LanguageChangedEventManager CurrentManager
		{
			get
			{
				var managerType = typeof(LanguageChangedEventManager);
				var manager = (LanguageChangedEventManager)GetCurrentManager(managerType);
				if (manager == null) {
					manager = new LanguageChangedEventManager();
					SetCurrentManager(managerType, manager);
				}
				return manager;
			}
		}
	}
}
