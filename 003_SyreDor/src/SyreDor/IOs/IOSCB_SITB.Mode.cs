/*
 * Declares the SITB modes as an enum in which SCB and Quantum alias SCB_SITB (0) and DH aliases
 * DH_Swimify (1), so aliased names compare equal.
 */
using System.Runtime.Remoting.Lifetime;
using System.Windows.Threading;
using SyreDor.Class;
using SyreDor.Interfaces;
using System.Dynamic;
using System.Security.Policy;
using System.Web;
using Newtonsoft.Json;
using System.Windows;
using SyreDor.Events;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

namespace SyreDor.IOs
{
    internal partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        public enum SITB_Mode
        {
            SCB_SITB = 0,
            /// <summary>
            /// Because aliases share a value, converting one to a string may yield any of the names
            /// that share that value.
            /// </summary>
            SCB = SCB_SITB,
            Quantum = SCB_SITB,
            DH_Swimify = 1,
            DH = DH_Swimify
        }
    }
}
