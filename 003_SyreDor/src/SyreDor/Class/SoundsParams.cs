/*
 * Stores the sound settings as text parameters in the shared GlobalsContext, keyed by the names of
 * the private enum members. Each property reads its value through GetParameter with a fallback
 * default and writes it back as text through SetParameter. The constructor reads the properties
 * once, so every getter except SoundBeep runs against the context right after it is attached.
 * Changing the start or touch sound file also calls AQSoundAccess.Instance.Init().
 */
using System;
using System.Globalization;

namespace SyreDor.Class
{
  public class SoundsParams
  {
    #region Public

    public SoundsParams(GlobalsContext parent)
    {
      // Ctx must be assigned before SetDefaultValues, because every getter it calls reads through
      // Ctx.
      Ctx = parent;
      SetDefaultValues();
    }

    #region Work Area

    public bool PlaySoundOnTouch
    {
      get { return Ctx.GetParameter(SoundParamsEnum.SND_PlaySoundOnTouch.ToString(), true); }
      // Booleans are stored with the invariant culture, so they are written as "True" or "False"
      // whatever the machine's culture is.
      set { Ctx.SetParameter(SoundParamsEnum.SND_PlaySoundOnTouch.ToString(), value.ToString(CultureInfo.InvariantCulture)); }
    }

    public bool PlaySoundOnStart
    {
      get { return Ctx.GetParameter(SoundParamsEnum.SND_PlaySoundOnStart.ToString(), true); }
      set { Ctx.SetParameter(SoundParamsEnum.SND_PlaySoundOnStart.ToString(), value.ToString(CultureInfo.InvariantCulture)); }
    }

    public string SoundFileStart
    {
      get { return Ctx.GetParameter(SoundParamsEnum.SND_StartFile.ToString(), "START.wav"); }
      // After the new name is stored, the sound access is initialised again; the lane setter does
      // not do this.
      set { Ctx.SetParameter(SoundParamsEnum.SND_StartFile.ToString(), value); AQSoundAccess.Instance.Init(); }

    }
    public string SoundFileTouch
    {
      get { return Ctx.GetParameter(SoundParamsEnum.SND_TouchFile.ToString(), "TOUCH.wav"); }
      set { Ctx.SetParameter(SoundParamsEnum.SND_TouchFile.ToString(), value); AQSoundAccess.Instance.Init(); }

    }
    public string SoundFileLane
    {
      // The default name contains a composite-format placeholder.
      get { return Ctx.GetParameter(SoundParamsEnum.SND_LaneFile.ToString(), "LANE{0}.wav"); }
      set { Ctx.SetParameter(SoundParamsEnum.SND_LaneFile.ToString(), value); }

    }
    public Tuple<int, int> SoundBeep
    {
      get
      {
        // The value is kept as two integers joined by a single space; for example "3 250" gives
        // (3, 250).
        string[] sp = Ctx.GetParameter(SoundParamsEnum.SND_Beep.ToString(), "0 0").Split(' ');
        // A value with no space gives one part, so both numbers fall back to zero.
        if (sp.Length < 2) return new Tuple<int, int>(0, 0);

        int v0, v1;
        // A part that fails TryParse becomes 0, so "abc 5" gives (0, 5); parts after the second
        // are ignored.
        int.TryParse(sp[0], out v0);
        int.TryParse(sp[1], out v1);
        return new Tuple<int, int>(v0, v1);
      }
      set
      {
        Ctx.SetParameter(SoundParamsEnum.SND_Beep.ToString(), $"{value.Item1} {value.Item2}");
      }
    }

    #endregion // Work Area

    #endregion Public

    #region Private / Protected
    /// <summary>
    /// Each member's ToString() is the stored key, so renaming a member changes the key and loses
    /// any value stored under the old name.
    /// </summary>
    enum SoundParamsEnum
    {
      SND_PlaySoundOnTouch,
      SND_PlaySoundOnStart,
      SND_StartFile,
      SND_TouchFile,
      SND_LaneFile,
      SND_Beep
    }

    GlobalsContext Ctx { get; set; }
    void SetDefaultValues()
    {
      // The values are discarded; only the getter calls against the context matter here.
      object defStart = PlaySoundOnTouch;
      defStart = PlaySoundOnStart;
      defStart = SoundFileStart;
      defStart = SoundFileTouch;
      defStart = SoundFileLane;
    }
    #endregion Private / Protected
  }
}
