using SyreDor.Print;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using System;
using System.IO;
using System.Linq;

namespace SyreDor.Class
{
    /// <summary>
    /// Full-page printer settings; each property reads or writes the current meet context, falling
    /// back to the default shown in the getter.
    /// </summary>
    public class FullPrinterParams
    {
        public GlobalsContext CurrentMeetGlobalsCtx { get { return (DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx); } }



        public FullPrinterParams()
        {
        }

        /// <summary>
        /// File full path for the image with Logo and competition information
        /// </summary>
        public string HeaderFile
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Logo_header_file.ToString(), "")); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Logo_header_file.ToString(), value.ToString()); }
        }

        /// <summary>
        /// File full path for the image with agencies Logo
        /// </summary>
        public string FooterFile
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Logo_footer_file.ToString(), "")); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Logo_footer_file.ToString(), value.ToString()); }
        }
        /// <summary>
        /// Bool enables the print to xps (file saving)
        /// </summary>
        public bool EnableXPS
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_XPSEnable.ToString(), false)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_XPSEnable.ToString(), value.ToString()); }
        }
        /// <summary>
        /// Bool enables printing to PC printer
        /// </summary>
        public bool EnablePCPrinter
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_EnablePCPrinter.ToString(), false)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_EnablePCPrinter.ToString(), value.ToString()); }
        }
        /// <summary>
        /// Bool enables buzz time printing to PC printer
        /// </summary>
        public bool IncludeButtonTime
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_IncludeButtonTime.ToString(), false)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_IncludeButtonTime.ToString(), value.ToString()); }
        }
        /// <summary>
        /// Bool to use default PC printer
        /// </summary>
        public bool UseDefaultPCPrinter
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_UseDefaultPCPrinter.ToString(), false)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_UseDefaultPCPrinter.ToString(), value.ToString()); }
        }
        /// <summary>
        /// Bool to use print preview before printing to PC printer
        /// </summary>
        public bool UsePrintPreview
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Preview.ToString(), false)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Preview.ToString(), value.ToString()); }
        }
        /// <summary>
        /// Bool to enable automatic printout to PC printer on official status
        /// </summary>
        public bool AutoPrintOnOfficial
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_AutoPrintOnOfficial.ToString(), false)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_AutoPrintOnOfficial.ToString(), value.ToString()); }
        }

        /// <summary>
        /// Name of the folder to save the printouts
        /// </summary>
        public string XPSFolder
        {
            get
            {
                // The meet manager view model must be registered; if it is missing, the fallback
                // path below throws.
                MeetManagerViewModel meetManagerVM = Misc.GetFromDictionnary("MeetManagerViewModel") as MeetManagerViewModel;
                string ret = CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_XPSFolder.ToString(), "");
                // check if folder exists
                if(!Directory.Exists(ret))
                {
                    ret = "";
                }
                // if for some reason the folder is not correct
                if (String.IsNullOrEmpty(ret) || ret.StartsWith(ViewModels.MeetManagerViewModel.MeetsDirectory))
                {
                    Meet currentMeets = meetManagerVM.MeetsList.FirstOrDefault(p => p.IsCurrentMeet.Value == true);
                    string meetPath = ".";
                    if (currentMeets != null)
                    {
                        meetPath = currentMeets.Path.Value;
                    }
                    string XPSPath = System.IO.Path.Combine(meetPath, "XPS");
                    Directory.CreateDirectory(XPSPath);
                    // The rebuilt path is saved back so later reads return it directly.
                    XPSFolder = XPSPath;
                    return XPSPath;
                }
                // The stored value is read again rather than reusing ret.
                return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_XPSFolder.ToString(), ""));
            }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_XPSFolder.ToString(), value); }
        }
        /// <summary>
        /// int margin left in mm, page printing
        /// </summary>
        public int Margin_left_mm
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Margin_left_mm.ToString(), 15)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Margin_left_mm.ToString(), value.ToString()); }
        }
        /// <summary>
        /// int margin right in mm, page printing
        /// </summary>
        public int Margin_right_mm
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Margin_right_mm.ToString(), 15)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Margin_right_mm.ToString(), value.ToString()); }
        }
        /// <summary>
        /// int margin bottom in mm, page printing
        /// </summary>
        public int Margin_bottom_mm
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Margin_bottom_mm.ToString(), 15)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Margin_bottom_mm.ToString(), value.ToString()); }
        }
        /// <summary>
        /// int margin top in mm, page printing
        /// </summary>
        public int Margin_top_mm
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Margin_top_mm.ToString(), 15)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Margin_top_mm.ToString(), value.ToString()); }
        }
        /// <summary>
        /// int Font size for finish rows ( run times, name, lane etc )
        /// </summary>
        public int Font_Finish_size_pts
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Font_Finish_size_pts.ToString(), 12)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Font_Finish_size_pts.ToString(), value.ToString()); }
        }
        /// <summary>
        /// int Font size for Lap rows ( run times for each lap )
        /// </summary>
        public int Font_Lap_size_pts
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Font_Laps_size_pts.ToString(), 10)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Font_Laps_size_pts.ToString(), value.ToString()); }
        }
        public string Header_horizontal_alignment
        {
            // Stored as the enum's name text; it defaults to the right alignment.
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Header_horizontal_alignment.ToString(), PrintHeaderAlignment.Right.ToString())); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Header_horizontal_alignment.ToString(), value.ToString()); }

        }
        public bool Alternate_Laps_rows_bool
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Alternate_Laps_rows_bool.ToString(), true)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Alternate_Laps_rows_bool.ToString(), value.ToString()); }
        }
        public string Alternate_Laps_shading_Color
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Alternate_Laps_shading_Color.ToString(), "Gray")); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Alternate_Laps_shading_Color.ToString(), value.ToString()); }
        }
        /// <summary>
        /// The name shows the range as 1 to 100; the setter does not enforce it.
        /// </summary>
        public int Alternate_Laps_opacity_1_100
        {
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRT_PARAMS.PRT_Alternate_Laps_opacity_1_100.ToString(), 10)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRT_PARAMS.PRT_Alternate_Laps_opacity_1_100.ToString(), value.ToString()); }
        }
    }
}
