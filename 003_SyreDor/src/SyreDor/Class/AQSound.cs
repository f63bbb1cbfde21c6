/*
 * Loads and plays the meet's sounds: a touch sound and a start sound held in WPF MediaPlayer
 * objects, and up to thirteen lane sounds held in SoundPlayer objects. All files come from the
 * Sounds folder under the current directory, with file names taken from the current meet's
 * SoundsParams. Init must run before any Play method: it queues both MediaPlayer loads on a
 * below-normal-priority task manager and starts the lane loads asynchronously. After a load, a
 * repeating timer plays the touch sound muted. PlayTouch and PlayStart queue PlaySound on the same
 * task manager, while PlayLane plays on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Reflection;
using System.Threading;
using System.Windows.Media;
using SyreDor.DataAccess;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Util3;

namespace SyreDor.Class
{
    public class AQSound
    {

        /// <summary>
        /// Lane sounds are indexed by lane number 0 to 12. The list stays null until Init runs, and
        /// if an exception interrupts the loop it keeps only the players added before that point.
        /// </summary>
        private List<SoundPlayer> m_NumberedSounds = null;
        private StTaskManager m_taskMgr = null;
        /// <summary>
        /// Created in LoadTask, so it is null until the queued load has run; PlaySound then matches
        /// neither player type and plays nothing unless it beeps.
        /// </summary>
        private MediaPlayer MTouchPlayer;
        private MediaPlayer MStartPlayer;

        public AQSound()
        {
            m_taskMgr = new StTaskManager(ThreadPriority.BelowNormal);

        }


        public void Init()
        {
            string name = "";
            try
            {
                name = Path.Combine(Directory.GetCurrentDirectory(), "Sounds", DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SoundsParams.SoundFileTouch);
                // A touch file name that still holds a {0} placeholder is not loaded, which leaves
                // MTouchPlayer null.
                if (name.Contains("{0}") == false)
                {
                    m_taskMgr.Task(LoadTask, 0, 0, name, this);
                }
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, $"{e.Message}Sound name:{name}");
            }
            string nameStart = "";
            try
            {

                nameStart = Path.Combine(Directory.GetCurrentDirectory(), "Sounds", DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SoundsParams.SoundFileStart);
                m_taskMgr.Task(LoadTask, 1, 0, nameStart, this);
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, $"{e.Message}Sound name:{nameStart}");
            }

            string MyString3 = "";
            string nameLane = "";
            try
            {
                m_NumberedSounds = new List<SoundPlayer>();
                for (int i = 0; i < 13; i++)
                {
                    // Each index i is substituted into the SoundFileLane pattern, so a pattern
                    // such as lane{0}.wav yields lane0.wav through lane12.wav.
                    MyString3 = string.Format(DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SoundsParams.SoundFileLane, i);
                    nameLane = Path.Combine(Directory.GetCurrentDirectory(), "Sounds", MyString3);
                    var player = new SoundPlayer(nameLane);
                    // LoadAsync returns at once. PlaySound checks IsLoadCompleted before PlaySync,
                    // but PlayLane calls Play without that check.
                    player.LoadAsync();
                    m_NumberedSounds.Add(player);
                }
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, $"{e.Message}Sound name:{nameLane}");
            }

        }

        void LoadTask(long cmd, long param, object data, object sender)
        {
            string soundPath = data as string;
            if (soundPath != null)
            {
                // cmd 0 loads the touch sound and cmd 1 the start sound, matching the values Init
                // passes. Both players start muted.
                if (cmd == 0)  // audio touch
                {
                    MTouchPlayer = new MediaPlayer();
                    MTouchPlayer.IsMuted = true;
                    MTouchPlayer.Open(new System.Uri(soundPath, UriKind.Absolute));
                }
                else if (cmd == 1)
                {
                    MStartPlayer = new MediaPlayer();
                    MStartPlayer.IsMuted = true;
                    MStartPlayer.Open(new System.Uri(soundPath, UriKind.Absolute));
                }
            }

            // Both loads reach this point, so the callback is removed before it is registered
            // again; PlaySilentTimer then keeps replaying the touch sound muted.
            DradeZa.Drc.DrcApp.Remove(PlaySilentTimer);
            DradeZa.Drc.DrcApp.Timer(PlaySilentTimer, 0, 0, null, 5000, 5000);
        }

        /// <summary>
        /// Plays the touch sound muted to avoid delay when playing it for the first time
        /// </summary>
        void PlaySilentTimer(long cmd, long param, object data, object sender)
        {
            // A p1 of 1 with a p2 of 0 skips the beep branch and selects the muted MediaPlayer
            // branch of PlaySound.
            m_taskMgr.Task(PlaySound, 1, 0, MTouchPlayer, this);
            return;
        }

        public void PlaySound(long p1, long p2, Object obj, Object sender)
        {
            // Two positive values are a frequency and a duration passed to Console.Beep, and no
            // sound file is played.
            if (p1 > 0 && p2 > 0)
            {
                Console.Beep((int)p1, (int)p2);
                return;
            }

            SoundPlayer player = obj as SoundPlayer;

            if (player == null)
            {
                MediaPlayer mPlayer = obj as MediaPlayer;
                if (mPlayer != null)
                {
                    // A positive p1 on its own plays muted, while zero plays audibly. Position is
                    // reset so that each call plays from the start.
                    if (p1 > 0)
                    {
                        mPlayer.IsMuted = true;
                    }
                    else
                    {
                        mPlayer.IsMuted = false;
                    }
                    mPlayer.Position = new TimeSpan(0, 0, 0);
                    mPlayer.Volume = 1;
                    mPlayer.Play();
                    Thread.Sleep(20);
                   
                }
            }
            else
            {
                if (player.IsLoadCompleted)
                {
                    // PlaySync blocks the calling thread until the clip ends; a clip that is still
                    // loading is skipped silently.
                    player.PlaySync();
                }
            }
        }

        public void PlayTouch(int lane)
        {
            SoundsParams soundparams = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SoundsParams;
            if (soundparams.PlaySoundOnTouch)
            {
                var beep = soundparams.SoundBeep;
                // SoundBeep chooses the branch in PlaySound: both items positive beeps instead of
                // playing the file, a positive first item with a zero second plays the file muted,
                // and both zero plays it audibly.
                m_taskMgr.Task(PlaySound, beep.Item1, beep.Item2, MTouchPlayer, this);
            }
        }
        public void PlayStart()
        {
            SoundsParams soundparams = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SoundsParams;
            if (soundparams.PlaySoundOnStart)
            {
                // Zero arguments always select the unmuted MediaPlayer branch.
                m_taskMgr.Task(PlaySound, 0, 0, MStartPlayer, this);
            }
        }

        public void PlayLane(int lane)
        {
            // Out-of-range lanes are ignored, and Play starts playback without waiting for it to
            // end.
            if (lane < m_NumberedSounds.Count && lane >= 0)
            {
                m_NumberedSounds[lane]?.Play();
            }
        }

    }
}
