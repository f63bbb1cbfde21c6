using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows;

namespace DradeZa.Quantum.UILib.Helpers
{
    /// <summary>
    /// Provides helpers for the VIew in Design Mode
    /// </summary>
    public class DesignModeHelper
    {
        #region Attributes

        /// <summary>
        /// Indicates whether the View is in Design Mode
        /// </summary>
        private static bool? m_IsInDesignMode;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Gets the IsInDesignMode value
        /// </summary>
        public static bool IsInDesignModeStatic
        {
            get
            {
                // The result is worked out once and cached for the whole process, since it cannot
                // change while the process runs.
                if (m_IsInDesignMode.HasValue == false)
                {
                    DependencyProperty prop = DesignerProperties.IsInDesignModeProperty;
                    // The designer overrides the default metadata of IsInDesignModeProperty, so
                    // its default value reads true only inside a design surface.
                    m_IsInDesignMode
                        = (bool)DependencyPropertyDescriptor
                            .FromProperty(prop, typeof(FrameworkElement))
                            .Metadata.DefaultValue;


                    // Just to be sure
                    if (m_IsInDesignMode == false
                        && Process.GetCurrentProcess().ProcessName
                            .StartsWith("devenv", StringComparison.Ordinal))
                    {
                        // Fallback for when the metadata check says false but the host process is
                        // Visual Studio.
                        m_IsInDesignMode = true;
                    }
                }

                return m_IsInDesignMode.Value;
            }
        }

        /// <summary>
        /// Gets the IsInDesignMode value
        /// </summary>
        public bool IsInDesignMode
        {
            get
            {
                // Instance accessor for the same cached static value.
                return IsInDesignModeStatic;
            }
        }

        #endregion Properties

    }
}
