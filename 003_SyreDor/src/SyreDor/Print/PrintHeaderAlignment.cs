/*
 * Names the horizontal alignments a print header can take; Right is the default, value 0.
 */
using Newtonsoft.Json;
using SyreDor.ViewModels;
using System.Diagnostics.Eventing.Reader;
using System.IO.Ports;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace SyreDor.Print
{
    public enum PrintHeaderAlignment { Right, Left, Centered }
}
