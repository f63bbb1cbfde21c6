/*
 * Pages through a list of page objects on a timer, pushing each page to an owner and keeping the
 * owner's current page, page index, progress percentage and loop status up to date. Command
 * starts, stops, pauses or continues the cycle. OnPageTimer and SendPageAndTimer then drive it:
 * each timer tick picks the next page, and each page send re-arms a one-shot timer for that page's
 * duration. The loop counter m_CurrentLoop is set at Start and counted down at the end of each
 * pass.
 */
using SyreDor.Interfaces;
using DorroTra;
using DradeZa.Drc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SyreDor.IOs
{
    public class IOPaging
    {
        public enum LoopStatus
        {
            Idle = 0,
            Running = 1,
            Finished = 2,
            Paused = 3
        }

        public enum LoopCommand
        {
            Start = 0,
            Stop = 1,
            Pause = 2,
            Continue = 3
        }

        public enum PagingLoopMode
        {
            None = 0,
            FinishWithLast = 1,
            FinishWithClear = 2,
            FinishWithFirst = 3
        }

        #region Private Members

        private readonly IOPagingUser m_Owner;
        /// <summary>
        /// Passes left before the loop finishes, copied from LoopNb at Start and counted down when
        /// the last page's timer expires.
        /// </summary>
        private int m_CurrentLoop;

        private List<IOOnePage> m_Pages;

        #endregion

        #region Public Members

        /// <summary>
        /// Created on first read if still null, so callers can always add pages to it.
        /// </summary>
        public List<IOOnePage> Pages
        {
            get
            {
                if (m_Pages == null)
                {
                    m_Pages = new List<IOOnePage>();
                }
                return m_Pages;
            }
        }

        /// <summary>
        /// Fallback display time in seconds, used for any page whose own Duration is 0.
        /// </summary>
        public double PageDuration { get; set; }

        public PagingLoopMode LoopMode { get; set; }

        /// <summary>
        /// Number of full passes to show; 0 makes the loop repeat until stopped.
        /// </summary>
        public int LoopNb { get; set; }

        #endregion

        #region Constructor

        public IOPaging(IOPagingUser owner)
        {
            m_Owner = owner;
            m_Pages = new List<IOOnePage>();
        }

        #endregion

        #region Page Creation

        /// <summary>
        /// Rounds up, e.g. 10 lines at 4 per page gives 9/4 + 1 = 3. Zero lines still gives 1 page,
        /// because -1/4 truncates to 0. A per-page count of 0 throws DivideByZeroException.
        /// </summary>
        public static int ComputeNumberOfPages(int totalLines, int nbLinesPerPage)
        {
            return ((totalLines - 1) / nbLinesPerPage) + 1;
        }

        /// <summary>
        /// Replaces any existing pages with that many fresh, empty pages and returns the count.
        /// </summary>
        public int CreateRequiredPages(int totalLines, int nbLinesPerPage)
        {
            var nbtotalPages = ComputeNumberOfPages(totalLines, nbLinesPerPage);

            Pages.Clear();
            for (var i = nbtotalPages - 1; i >= 0; i--)
            {
                Pages.Add(new IOOnePage());
            }
            return nbtotalPages;

        }

        #endregion

        #region Public Methods

        public bool Command(LoopCommand cmd)
        {
            switch (cmd)
            {
                // Cancels any pending tick and resets the owner to Idle. Calling OnPageTimer
                // directly while Idle then shows page 0 at once.
                case LoopCommand.Start:
                    DrcApp.Remove(OnPageTimer);
                    if (m_Owner != null)
                    {
                        m_Owner.CurrentPage.Value = null;
                        m_Owner.CurrentPageId.Value = -1;
                        m_Owner.LoopProgress.Value = 0;
                        m_Owner.LoopStatus.Value = LoopStatus.Idle;
                    }
                    m_CurrentLoop = LoopNb;
                    // With a single page the loop is forced to one pass ending on that page, so it
                    // shows once and stops.
                    if (Pages.Count == 1)
                    {
                        LoopNb = 1;
                        LoopMode = PagingLoopMode.FinishWithLast;
                    }
                    if (Pages.Count > 0)
                    {
                        OnPageTimer(0, 0, null, null);
                    }
                    break;
                // Cancels the timer and resets status and progress, but leaves the shown page and
                // its index as they are.
                case LoopCommand.Stop:
                    DrcApp.Remove(OnPageTimer);
                    if (m_Owner != null)
                    {
                        m_Owner.LoopProgress.Value = 0;
                        m_Owner.LoopStatus.Value = LoopStatus.Idle;
                    }
                    break;
                // Resumes from the page after the current one. If the current page is the last,
                // the index is out of range, so the display is cleared and the loop is marked
                // Finished.
                case LoopCommand.Continue:
                    SendPageAndTimer(m_Owner.CurrentPageId.Value + 1);
                    break;
                case LoopCommand.Pause:
                    DrcApp.Remove(OnPageTimer);
                    m_Owner.LoopStatus.Value = LoopStatus.Paused;
                    break;
            }

            return true;
        }

        private void OnPageTimer(long p1, long p2, object obj, object sender)
        {
            // The timer is removed first, so each tick fires once and a new one exists only if a
            // page send re-arms it. Paused and Finished states fall through and do nothing.
            DrcApp.Remove(OnPageTimer);
            switch (m_Owner.LoopStatus.Value)
            {
                case LoopStatus.Idle:
                    if (Pages.Count == 0)
                    {
                        return;
                    }
                    SendPageAndTimer(0);
                    break;
                case LoopStatus.Running:
                    int nextPageId = m_Owner.CurrentPageId.Value + 1;
                    if (nextPageId < Pages.Count)
                    {
                        SendPageAndTimer(nextPageId);
                    }
                    else
                    {
                        if (LoopNb == 0)
                        {
                            SendPageAndTimer(0);
                        }
                        else
                        {
                            // With LoopNb 2 and 3 pages, pages 0–2 play, the counter drops to 1
                            // and page 0 restarts; after the second pass it reaches 0 and the loop
                            // ends.
                            if (m_CurrentLoop > 0)
                            {
                                m_CurrentLoop--;
                            }

                            // On the last pass, FinishWithLast sends nothing, so the last page
                            // stays shown, and the status is set to Finished here.
                            if (m_CurrentLoop == 0)
                            {
                                if (LoopMode == PagingLoopMode.FinishWithFirst)
                                {
                                    SendPageAndTimer(0, false);
                                }
                                else if (LoopMode == PagingLoopMode.FinishWithClear)
                                {
                                    SendPageAndTimer(-1, false);
                                }
                                else
                                {
                                    m_Owner.LoopStatus.Value = LoopStatus.Finished;
                                }
                            }
                            else
                            {
                                SendPageAndTimer(0);
                            }
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// A pageId outside the list sends null to clear the display. Passing fSendTimer false
        /// shows the page without scheduling a next tick.
        /// </summary>
        private void SendPageAndTimer(int pageId, bool fSendTimer = true)
        {
            if (Pages.Count == 1)
            {
                m_Owner.SendPage(Pages[0]);
                m_Owner.LoopStatus.Value = LoopStatus.Finished;
                m_Owner.CurrentPageId.Value = 0;
                m_Owner.LoopProgress.Value = 0;
                return;
            }


            if ((pageId < 0) || (pageId >= Pages.Count))
            {
                m_Owner.CurrentPageId.Value = 0;
                m_Owner.LoopProgress.Value = 0;
                m_Owner.LoopStatus.Value = LoopStatus.Finished;
                m_Owner.SendPage(null);
                fSendTimer = false;
            }
            else
            {

                m_Owner.SendPage(Pages[pageId]);
            }

            if (fSendTimer)
            {
                // Duration is read in seconds and converted to milliseconds for the timer. A page
                // with 0 falls back to PageDuration.
                var durationPage = Pages[pageId].Duration.Value;
                if (durationPage.Equals(0.0))
                {
                    durationPage = PageDuration;
                }

                DrcApp.Remove(OnPageTimer);
                DrcApp.Timer(OnPageTimer, 0, 0, null, (long)(durationPage * 1000), 0, DrcCmd.Timer);
                m_Owner.LoopStatus.Value = LoopStatus.Running;
            }
            else
            {
                m_Owner.LoopStatus.Value = LoopStatus.Finished;
            }

            // For a cleared display this overwrites the 0 set above, leaving -1 as the current
            // index.
            m_Owner.CurrentPageId.Value = pageId;

            // Integer percentage of pages shown, e.g. page index 1 of 4 gives 2*100/4 = 50. An
            // index of -1 gives 0.
            m_Owner.LoopProgress.Value = (pageId + 1) * 100 / Pages.Count;
        }

        #endregion
    }
}
