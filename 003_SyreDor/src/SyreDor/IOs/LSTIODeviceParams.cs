/*
 * Simple containers for a page of positioned messages. Each message holds text, an attached object
 * and a point, and a page holds its message list plus a duration, id and name in data wrappers.
 */
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SyreDor.IOs
{
    public class IOOnePageMsg
    {
        public string Msg { get; set; }
        public Object MsgObj { get; set; }
        public Point Pos { get; set; }

        public IOOnePageMsg()
        {
        }
    }

    public class IOOnePage
    {
        List<IOOnePageMsg> m_Msgs;
        public List<IOOnePageMsg> Msgs { get { return m_Msgs; } }

        public CustomDataWrapper<double> Duration { get; set; }
        public CustomDataWrapper<int> PageId { get; set; }
        public CustomDataWrapper<string> PageName { get; set; }

        /// <summary>
        /// All members are created here, so none is null on a new page.
        /// </summary>
        public IOOnePage()
        {
            m_Msgs = new List<IOOnePageMsg>();
            Duration = new CustomDataWrapper<double>();
            PageId = new CustomDataWrapper<int>();
            PageName = new CustomDataWrapper<string>();
        }
    }
}
