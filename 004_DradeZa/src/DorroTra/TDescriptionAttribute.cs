/*
 * Supplies an attribute Description translated from a resource key, or the given default text.
 */
using DradeZa.Quantum.Translation;
using System.ComponentModel;

namespace DorroTra
{
    public class TDescriptionAttribute : DescriptionAttribute
    {
       string txt; 
       public TDescriptionAttribute(string resourceName, string defaultTxt)
           {
               // Translated once here, so later language changes leave this text unchanged.
               txt = TranslateProvider.GetTranslation(resourceName, defaultTxt);
            }

    public override string Description
    {
        get
        {
            return txt;
        }
    }
}
}
