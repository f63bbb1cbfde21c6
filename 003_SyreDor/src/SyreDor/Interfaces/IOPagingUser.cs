/*
 * Contract for an output that sends pages and reports the current page, its id, and the progress
 * and status of its page loop.
 */
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System.Net.Sockets;
using System.Windows;
using SyreDor.IOs;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace SyreDor.Interfaces
{
    public interface IOPagingUser
    {
        void SendPage(IOOnePage page);
        CustomDataWrapper<int> CurrentPageId { get; set; }
        CustomDataWrapper<IOOnePage> CurrentPage { get; set; }
        CustomDataWrapper<int> LoopProgress { get; set; }
        CustomDataWrapper<IOPaging.LoopStatus> LoopStatus { get; set; }
    }
}
