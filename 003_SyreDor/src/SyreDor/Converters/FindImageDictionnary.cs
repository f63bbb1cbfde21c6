/*
 * Finds the application's first merged resource dictionary whose source path contains "Template"
 * but not "Quantum.UILib". If no dictionary matches, it returns null.
 */
using System;
using System.Linq;
using System.Windows;

namespace SyreDor.Converters {
    public class FindImageDictionnary {
        public static ResourceDictionary Find {
            get {
                foreach(var s in Application.Current.Resources.MergedDictionaries) {
                    if(!s.Source.OriginalString.Contains("Quantum.UILib") && s.Source.OriginalString.Contains("Template")) {
                        return s;
                    }
                }
                return null;
            }
        }

    }
}
