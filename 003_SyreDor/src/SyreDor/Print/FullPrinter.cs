/*
 * Builds a fixed-layout WPF document for one heat and sends it to an XPS file, a PC printer, or
 * both. Print chooses the mode: a start list when the heat is idle or waiting for start, a summary
 * when a Ctrl key is held, and otherwise final results followed by lap times. FillDocument then
 * fills page one from the logo, label, title, start-text and results-grid builders, and adds more
 * pages while the shared row counter m_iOutputtedLapsRows is below the lap or summary row count.
 * The builders pass vertical offsets to each other through fields: the title sets the offset the
 * start text builds on, and the start text sets the offset the results grid builds on, so they
 * must run in FillDocument's order. Margins, fonts and shading come from FullPrinterParams and are
 * converted once in the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Shapes;
using DradeZa.Drc;
using SyreDor.Class;
using System.Diagnostics;
using SyreDor.Views;
using System.Reflection;
using DradeZa.Drc.Data.QuantumAQ;
using System.Windows.Input;
using DradeZa.Quantum.UILib.BaseView;
using System.IO;
using DradeZa.Quantum.Translation;
using SyreDor.ExtensionMethod;

namespace SyreDor.Print
{
	/// <summary>
	/// Holds all state for one printout. The row counter, the cached lap rows and the cached
	/// summary rows are filled during FillDocument, and nothing in this class resets them
	/// afterwards.
	/// </summary>
	public class FullPrinter
	{
		/// <summary>
		/// Rows of the lap-times table. The first GetLapsResultsGrid call fills this list with one
		/// row per heat lap, plus an extra relay-change row after each relay lap flagged as a
		/// swimmer change. An empty list tells that method it is drawing the first page.
		/// </summary>
		private List<PrintLapInfo> PrintLapInfoList = new List<PrintLapInfo>();
		/// <summary>
		/// Lanes of the race summary. The first GetSummaryResultsGrid call loads this list, and an
		/// empty list marks that call as the first summary page.
		/// </summary>
		private List<MvvmExtCstCompOneLane> PrintSummaryInfoList = new List<MvvmExtCstCompOneLane>();

		/// <summary>
		/// The heat being printed. Every grid reads its lanes, laps, titles and pool configuration
		/// from this object.
		/// </summary>
		private MvvmExtCstCompOneHeat HeatForPrint { get; set; }
		public SyreDor.Class.FullPrinterParams prm { get; set; }

		#region Printing variables
		/// <summary>
		/// Page size in the same units as the margins, which GetAllParams converts at 96 per inch.
		/// All centring, row-fit and column-width calculations use these two values.
		/// </summary>
		double m_dPageWidth = 792.960;
		double m_dPageHeight = 1122.24;
		/// <summary>
		/// Top of the race title, set by GetRaceTitle. GetStartText adds to it, so the title must
		/// be built first.
		/// </summary>
		double m_dTitleOffset;
		double m_dStartTextOffset;
		/// <summary>
		/// Top of the final results grid. GetFinalResultsGrid derives the lap grid's start position
		/// from it.
		/// </summary>
		double m_dFinalResultsOffset;
		/// <summary>
		/// Top of the next laps or summary grid. On continuation pages it is reset to just below
		/// the top margin.
		/// </summary>
		double m_dLapsResultsOffset;
		double m_dPageMarginLeft;// in dpi
		double m_dPageMarginRight;// in dpi
		double m_dPageMarginTop;// in dpi
		double m_dPageMarginBottom;// in dpi
		/// <summary>
		/// Row height factor. A row is this many times the font size tall, so a 10 pt finish font
		/// gives rows 16 units high.
		/// </summary>
		double m_dParagraphSpacing = 1.6;
		double m_dPageFontSizeFinish;
		double m_dPageFontSizeLaps;
		/// <summary>
		/// Number of whole rows that fit between the grid top and the bottom margin. It is stored
		/// truncated to an integer.
		/// </summary>
		double m_dRemainingArea;
		/// <summary>
		/// Rows already placed on earlier pages. The laps grid and the summary grid share this
		/// counter, and FillDocument keeps adding pages until it reaches the list count.
		/// </summary>
		int m_iOutputtedLapsRows;
		/// <summary>
		/// Widest summary name as measured by GDI+. It is clamped to the range 100–250 before it is
		/// added to the rule width.
		/// </summary>
		double summarynameWidth = 0;
		double summarytimeSpacer = 0;
		double summarywidthRatio = 5;

		/// <summary>
		/// Total page count shown as "page/total". It is only final after FillDocument has built
		/// every page, which is why page numbers are added last.
		/// </summary>
		int m_iPagesNumber;
		/// <summary>
		/// Set by GetRaceTitle as a side effect. Print later uses it for the XPS file name and the
		/// print job name, so FillDocument must run before either.
		/// </summary>
		string m_sRaceName;
		string m_sStartTime = "";

		string m_sPrintDatum;

		Color m_cAlternateColorShading = Colors.Gray;
		bool m_bAlternate;
		double m_dAlternateOpacity;
		/// <summary>
		/// Decides where the header logo sits and whether the "Official Results" label moves to the
		/// right margin.
		/// </summary>
		PrintHeaderAlignment m_eHeadearAlign = PrintHeaderAlignment.Centered;

		#endregion

		#region Printjob variables
		/// <summary>
		/// True for a summary printout. It selects the summary grid and the summary title, and it
		/// decides which list the paging loop checks.
		/// </summary>
		bool m_fSummary;
		/// <summary>
		/// True when the heat has not started. It selects lane order, the start-list columns and
		/// the start-list label, and it stops the laps grid from being drawn.
		/// </summary>
		bool m_fStartList;
		#endregion

		#region Methods
		/// <summary>
		/// Pass-through to the meet-wide globals held by the data access singleton.
		/// </summary>
		public SyreDor.Class.GlobalsContext CurrentMeetGlobalsCtx { get { return DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; } }

		/// <summary>
		/// Reads the parameters before converting them, then stamps the print time. The print time
		/// is therefore fixed when the printer is created, not when Print is called.
		/// </summary>
		public FullPrinter(MvvmExtCstCompOneHeat heat)
		{
			HeatForPrint = heat;
			prm = new SyreDor.Class.FullPrinterParams();
			GetAllParams();
			SetPrintDatum();
		}

		/// <summary>
		/// Converts each margin from millimetres to layout units as mm / 25.4 × 96; for example, 20
		/// mm becomes 0.787 in, which becomes about 75.6 units. Font sizes are copied as they are.
		/// </summary>
		private void GetAllParams()
		{
			double temp = prm.Margin_left_mm;
			temp = temp / 25.4; // convert to inches
			temp = temp * 96; // in DPI
			m_dPageMarginLeft = temp;

			temp = prm.Margin_right_mm;
			temp = temp / 25.4; // convert to inches
			temp = temp * 96; // in DPI
			m_dPageMarginRight = temp;

			temp = prm.Margin_bottom_mm;
			temp = temp / 25.4; // convert to inches
			temp = temp * 96; // in DPI
			m_dPageMarginBottom = temp;

			temp = prm.Margin_top_mm;
			temp = temp / 25.4; // convert to inches
			temp = temp * 96; // in DPI
			m_dPageMarginTop = temp;

			m_dPageFontSizeFinish = prm.Font_Finish_size_pts;
			m_dPageFontSizeLaps = prm.Font_Lap_size_pts;

			string sHeaderAlignment = prm.Header_horizontal_alignment;
			// Enum.Parse throws when the text is not a PrintHeaderAlignment name. Nothing here
			// catches it, so such a value makes the constructor fail.
			m_eHeadearAlign = (PrintHeaderAlignment)Enum.Parse(typeof(PrintHeaderAlignment), sHeaderAlignment);;

			m_bAlternate = prm.Alternate_Laps_rows_bool;
			string sColor = prm.Alternate_Laps_shading_Color;
			ColorConverter cc = new ColorConverter();
			// ConvertFromString accepts colour names or hex strings such as "#FF808080". Any other
			// text throws, and that exception also leaves the constructor.
			m_cAlternateColorShading = (Color)ColorConverter.ConvertFromString(sColor);
			// The parameter is given on a 1–100 scale and divided by 100 to get a WPF opacity; for
			// example, 40 becomes 0.4.
			m_dAlternateOpacity = prm.Alternate_Laps_opacity_1_100;
			m_dAlternateOpacity /= 100;
		}

		/// <summary>
		/// Formats the start time shown in the start text. It must be called before Print to appear
		/// on the page. On failure the error is logged and the previous value (empty by default) is
		/// kept.
		/// </summary>
		public void SetStartTime(StTime startTime)
		{
			try
			{
				m_sStartTime = string.Format("{0:hh:mm:ss.dcmd}", startTime);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Takes the current time at day-millisecond precision and formats it with the default
		/// DateTime.ToString culture. It is printed bottom-left on every page.
		/// </summary>
		private void SetPrintDatum()
		{
			StTime st = new StTime(StPrecision.DayMilli);
			st.Now();
			m_sPrintDatum = st.As24HoursDay.ToDateTime().ToString();
		}

		/// <summary>
		/// Picks the mode, builds the document once, and writes that same document to XPS and then
		/// to the printer. Any exception is logged rather than thrown.
		/// </summary>
		public void Print()
		{
			PrintDialog pDialog = new PrintDialog();
			try
			{
				// With both outputs disabled nothing is built, so m_sRaceName stays unset.
				if (!prm.EnablePCPrinter && !prm.EnableXPS)
				{
					return;
				}

				// The Ctrl state is read at the moment Print runs, so holding either Ctrl key
				// while starting the print asks for the summary.
				m_fSummary = Keyboard.IsKeyDown(Key.LeftCtrl);
				m_fSummary = m_fSummary || Keyboard.IsKeyDown(Key.RightCtrl);

				m_fStartList = false;
				// A heat that has not started always prints as a start list, and this overrides a
				// held Ctrl key.
				if ((HeatForPrint.ExtHeatStatus.Value == RacesStatus.Idle) || (HeatForPrint.ExtHeatStatus.Value == RacesStatus.WaitingForStart))
				{
					m_fSummary = false; // It's not possible to print summary and start list at the same time
					m_fStartList = true;
				}

				// Building the pages also sets m_sRaceName, which the XPS file name and the job
				// name below depend on.
				FixedDocument fixedDoc = new FixedDocument();
				FillDocument(fixedDoc);

				//print to xps
				try
				{
					if (prm.EnableXPS && !string.IsNullOrEmpty(prm.XPSFolder))
					{
						// Makes a file name from the race title by replacing every character that
						// is invalid in file names with '_'; for example, "100m Free 1/2" becomes
						// "100m Free 1_2.xps".
						string eventName = m_sRaceName;
						string invalids = new string(System.IO.Path.GetInvalidFileNameChars());
						foreach (char c in invalids)
						{
							eventName = eventName.Replace(c, '_');
						}

						string fileName = System.IO.Path.Combine(prm.XPSFolder, eventName + ".xps");

						// Deletes any earlier file of the same name so the package is created from
						// scratch instead of being opened and extended.
						if (File.Exists(fileName))
						{
							File.Delete(fileName);
						}

						// XPS errors are caught by this inner handler, so a failed file write
						// still lets the printer output run.
						using (XpsDocument doc = new XpsDocument(fileName, FileAccess.ReadWrite))
						{
							XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);
							writer.Write(fixedDoc.DocumentPaginator);
							doc.Close();
						}
					}
				}
				catch (Exception ex)
				{
					Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				}

				if (!prm.EnablePCPrinter)
				{
					return;
				}

				//print to normal printer
				if ((prm.UsePrintPreview))
				{
					PrintPreview pp = new PrintPreview();
					pp.Document = fixedDoc;
					if (pp.ShowDialog() == false)
					{
						return;
					}
				}
				else if (!prm.UseDefaultPCPrinter)
				{
					if (pDialog.ShowDialog() != true)
					{
						return;
					}
				}

				m_dPageWidth = pDialog.PrintableAreaWidth;
				m_dPageHeight = pDialog.PrintableAreaHeight;

				// The race name becomes the spooler job name.
				pDialog.PrintDocument(fixedDoc.DocumentPaginator, m_sRaceName);
			}
			catch (System.Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Returns an Image even when there is no file or the file cannot be loaded, so
		/// FillDocument can always add it. The image is scaled to fit inside the bottom margin,
		/// leaving 10 units of space.
		/// </summary>
		private UIElement GetLogoFooter()
		{
			Image footerImg = new Image();
			try
			{
				BitmapImage bmi = new BitmapImage();
				bmi.BeginInit();

				string fullPath = prm.FooterFile;

				if (string.IsNullOrEmpty(fullPath))
				{
					return footerImg;
				}

				// A path that Uri cannot parse, such as a relative path, throws here. The outer
				// handler logs it and returns the empty image.
				bmi.UriSource = new Uri(fullPath);

				try
				{
					// A file that cannot be decoded is caught silently here, and no log entry is
					// written.
					bmi.EndInit();
				}
				catch
				{
					return footerImg;
				}

				footerImg.Source = bmi;
				footerImg.Stretch = Stretch.Uniform;
				double ratio = 1;
				// Shrinks an image that is too tall for the margin; for example, with a 75.6
				// bottom margin and a 100-high image, the limit is 65.6 and the ratio is 0.656.
				if (footerImg.Source.Height > m_dPageMarginBottom - 10)
				{
					ratio = (m_dPageMarginBottom - 10) / footerImg.Source.Height;
					footerImg.MaxHeight = (m_dPageMarginBottom - 10);
				}
				// Centres the image using its scaled width, because Stretch.Uniform with MaxHeight
				// shrinks the width by the same ratio.
				FixedPage.SetLeft(footerImg, (m_dPageWidth - footerImg.Source.Width * ratio) / 2);
				FixedPage.SetBottom(footerImg, 10);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				return footerImg;
			}

			return footerImg;
		}

		/// <summary>
		/// Same loading and scaling as the footer logo, but it fits the image into the top margin
		/// and places it according to the header alignment setting.
		/// </summary>
		private UIElement GetLogoHeader()
		{
			Image headerImg = new Image();
			try
			{
				BitmapImage bmi = new BitmapImage();
				bmi.BeginInit();

				string fullPath = prm.HeaderFile;

				if (string.IsNullOrEmpty(fullPath))
				{
					return headerImg;
				}

				bmi.UriSource = new Uri(fullPath);

				try
				{
					bmi.EndInit();
				}
				catch
				{
					return headerImg;
				}

				headerImg.Source = bmi;
				headerImg.Stretch = Stretch.Uniform;
				double ratio = 1;
				if (headerImg.Source.Height > m_dPageMarginTop - 10)
				{
					ratio = (m_dPageMarginTop - 10) / headerImg.Source.Height;
					headerImg.MaxHeight = (m_dPageMarginTop - 10);
				}

				// Centred uses the scaled width as in the footer. Right pins the image to the
				// right margin. Any other value, including Left, pins it to the left margin.
				if (m_eHeadearAlign.Equals(PrintHeaderAlignment.Centered))
				{
					FixedPage.SetLeft(headerImg, (m_dPageWidth - headerImg.Source.Width * ratio) / 2);
				}
				else if (m_eHeadearAlign.Equals(PrintHeaderAlignment.Right))
				{
					FixedPage.SetRight(headerImg, m_dPageMarginRight);
				}
				else
				{
					FixedPage.SetLeft(headerImg, m_dPageMarginLeft);
				}

				FixedPage.SetTop(headerImg, 10);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				return headerImg;
			}

			return headerImg;
		}

		/// <summary>
		/// Chooses the label text in this order: start list, then summary, then official results.
		/// Print never sets both the summary and start-list flags at once.
		/// </summary>
		private UIElement GetOfficialTextLabel()
		{
			TextBlock officialTextLabel = new TextBlock();
			officialTextLabel.FontFamily = new System.Windows.Media.FontFamily("Arial");
			officialTextLabel.FontSize = m_dPageFontSizeFinish * 1.5;
			string sOfficial = TranslateProvider.GetTranslation("PRT_Official_TX", "Official Results");
			if (m_fSummary == true)
			{
				sOfficial = TranslateProvider.GetTranslation("PRT_OfficialSummary_TX", "Official Summary Results");
			}
			if (m_fStartList == true)
			{
				sOfficial = TranslateProvider.GetTranslation("PRT_Start_TX", "Start list");
			}
			officialTextLabel.Inlines.Add(new Bold(new Run(sOfficial)));
			officialTextLabel.HorizontalAlignment = HorizontalAlignment.Left;
			// The label starts at the left margin. Only the Left alignment moves it to the right
			// margin, so the label and the logo do not overlap.
			FixedPage.SetLeft(officialTextLabel, m_dPageMarginLeft);

			// if text is centered, we don't have anything left to do
			if (!m_eHeadearAlign.Equals(PrintHeaderAlignment.Centered))
			{
				// if text is left align, just right align text block
				if (m_eHeadearAlign.Equals(PrintHeaderAlignment.Left))
				{
					officialTextLabel.HorizontalAlignment = HorizontalAlignment.Right;
					FixedPage.SetRight(officialTextLabel, m_dPageMarginRight);
				}
			}

			// Fixed distance from the top edge, independent of the margin settings.
			FixedPage.SetTop(officialTextLabel, 40);

			return officialTextLabel;
		}

		/// <summary>
		/// Bottom-left stamp of the print time, 20 units above the page edge.
		/// </summary>
		private UIElement GetPrintTime()
		{
			TextBlock timeTextLabel = new TextBlock();
			SetFontFaceNumbers(timeTextLabel);

			timeTextLabel.Text = m_sPrintDatum;
			FixedPage.SetLeft(timeTextLabel, m_dPageMarginLeft);
			FixedPage.SetBottom(timeTextLabel, 20);
			return timeTextLabel;
		}

		/// <summary>
		/// Writes text such as "2/3". It reads m_iPagesNumber when called, so it only shows the
		/// right total after all pages exist.
		/// </summary>
		private UIElement GetPageNb(int page)
		{
			TextBlock timeTextLabel = new TextBlock();

			SetFontFaceNumbers(timeTextLabel);

			timeTextLabel.Text = page.ToString() + "/" + m_iPagesNumber;
			FixedPage.SetRight(timeTextLabel, m_dPageMarginRight);
			FixedPage.SetBottom(timeTextLabel, 20);
			return timeTextLabel;
		}

		/// <summary>
		/// Builds the title and also stores m_sRaceName and m_dTitleOffset for later steps. The
		/// summary uses a separate title kind. The top is the top margin plus 2 × 1.6 × the font;
		/// for example, 75.6 + 32 = 107.6 with a 10 pt font.
		/// </summary>
		private UIElement GetRaceTitle()
		{
			TextBlock raceTitle = new TextBlock();
			try
			{
				raceTitle.FontFamily = new System.Windows.Media.FontFamily("Arial");
				raceTitle.FontSize = m_dPageFontSizeFinish * 2;
				raceTitle.HorizontalAlignment = HorizontalAlignment.Center;

				if (m_fSummary == true)
				{
					m_sRaceName = HeatForPrint.GetTitle(HeatTitle.PrtSummaryTitle);
				}
				else
				{
					m_sRaceName = HeatForPrint.GetTitle(HeatTitle.PrtTitle);
				}

				raceTitle.Text = m_sRaceName;
				FixedPage.SetLeft(raceTitle, m_dPageMarginLeft);
				m_dTitleOffset = m_dPageMarginTop + 2 * m_dParagraphSpacing * m_dPageFontSizeFinish;
				FixedPage.SetTop(raceTitle, m_dTitleOffset);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
			return raceTitle;
		}

		private UIElement GetStartText()
		{
			TextBlock txt = new TextBlock();
			try
			{
				SetFontFaceText(txt);
				string sStarttxt = "";

				// The IsPry parameter is compared as text, so only exactly "True" or "False" adds
				// a prefix. Any other value, including none, adds nothing.
				if (HeatForPrint.GetParam(HeatParams.IsPry.ToString()) == "True")
				{
					sStarttxt += "Pry - ";
				}

				if (HeatForPrint.GetParam(HeatParams.IsPry.ToString()) == "False")
				{
					sStarttxt += "Sdy - ";
				}

				sStarttxt += TranslateProvider.GetTranslation("PRT_StartTime_TX", "Started");

				sStarttxt += ": " + m_sStartTime;

				// The race number is added only when the heat has a sequence number parameter.
				string sHeatSeqNb = HeatForPrint.GetParam(HeatParams.HeatSeqNb.ToString());
				if (!string.IsNullOrEmpty(sHeatSeqNb))
				{
					sStarttxt += TranslateProvider.GetTranslation("PRT_RaceNb_TX", "RaceNb:");
					sStarttxt += sHeatSeqNb;
				}

				txt.Text = sStarttxt;
				FixedPage.SetLeft(txt, m_dPageMarginLeft);
				m_dStartTextOffset = m_dTitleOffset + 3 * m_dParagraphSpacing * m_dPageFontSizeFinish;
				FixedPage.SetTop(txt, m_dStartTextOffset);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
			return txt;
		}

		/// <summary>
		/// Builds the main table: a header row, a rule, and one row per lane. In the results layout
		/// it has nine columns; in the start-list layout it has six. It first measures the longest
		/// name to size the time column. It also sets the offset where the lap grid starts.
		/// </summary>
		private UIElement GetFinalResultsGrid()
		{
			// e.g. create Style for setting Grid and Cell backgrounds
			Style geometryBackgroundStyle = new Style();

			// Add style data to resource manager
			geometryBackgroundStyle.Resources.Add(typeof(Grid), System.Windows.Media.Colors.LightSteelBlue);

			Grid grid1 = new Grid { Style = geometryBackgroundStyle, ShowGridLines = false };
			grid1.HorizontalAlignment = HorizontalAlignment.Left;

			double lanenbWidth = 0;
			// Measures every lane's displayed name, with the team name winning over the competitor
			// name as in column 5. GDI+ measures it at the finish font size. A lane that fails is
			// logged and skipped.
			foreach (MvvmExtCstCompOneLane s in HeatForPrint.LaneResults.ToList())
			{
				try
				{
					if (s == null)
						continue;
					// Refreshes the competitor data before the name is read, so the measurement
					// uses current names.
					s.UpdateCompetitorData(-1);
					string chosenone = s.CompetitorName.Value;
					if (!string.IsNullOrEmpty(s.TeamName.Value))
					{
						chosenone = s.TeamName.Value;
					}
					System.Windows.Forms.Form f = new System.Windows.Forms.Form();
					var g = f.CreateGraphics();
					var font = new System.Drawing.Font("Arial", (float)m_dPageFontSizeFinish);
					var size = g.MeasureString(chosenone, font);
					if (size.Width > lanenbWidth)
						lanenbWidth = size.Width;
				}
				catch (Exception ex)
				{
					Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				}
			}

			// Computes the time-column multiplier as (usable width − longest name − 19.5 × font) /
			// (10 × font), clamped to 1–2. For example: 792.96 − 2 × 75.6 = 641.76; minus (150 +
			// 195) gives 296.76; divided by 100 gives 2.97, which is clamped to 2.
			double lanenbspacer = m_dPageWidth - m_dPageMarginLeft - m_dPageMarginRight;
			lanenbspacer -= (lanenbWidth + m_dPageFontSizeFinish * 19.5);

			lanenbspacer /= (2 * m_dPageFontSizeFinish * 5);
			if ((lanenbspacer > 2.0) || (lanenbspacer < 1.0))
			{
				if (lanenbspacer > 2)
				{
					lanenbspacer = 2;
				}
				else
				{
					lanenbspacer = 1;
				}
			}
			// When the multiplier hits the lower clamp of 1, the headers switch to their short
			// translation keys.
			bool bShorter = lanenbspacer == 1;

			// Definition of columns
			if (m_fStartList)
			{
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.75 * m_dPageFontSizeFinish), Name = "Lane" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 10 * m_dPageFontSizeFinish, MaxWidth = 25 * m_dPageFontSizeFinish, Name = "Name" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 * m_dPageFontSizeFinish), Name = "Empty" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7.5 * m_dPageFontSizeFinish), Name = "Nation" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5 * m_dPageFontSizeFinish), Name = "CompID" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lanenbspacer * 5 * m_dPageFontSizeFinish), Name = "Time" });
			}
			else
			{
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.75 * m_dPageFontSizeFinish), Name = "Rank" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.75 * m_dPageFontSizeFinish), Name = "Lane" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lanenbspacer * 5 * m_dPageFontSizeFinish), Name = "Time" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), Name = "BackupTime" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 * m_dPageFontSizeFinish), Name = "Empty" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 10 * m_dPageFontSizeFinish, MaxWidth = 25 * m_dPageFontSizeFinish, Name = "Name" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 * m_dPageFontSizeFinish), Name = "Empty" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7.5 * m_dPageFontSizeFinish), Name = "Nation" });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5 * m_dPageFontSizeFinish), Name = "CompID" });
			}

			// Global declarations of rows
			grid1.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(m_dParagraphSpacing * m_dPageFontSizeFinish) });

			try
			{
				//create headers
				for (int ii = 0; ii < grid1.ColumnDefinitions.Count; ii++)
				{
					try
					{
						FillHeaders(grid1, bShorter, ii);

					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					}
				}

				//top line
				double outlineWidth = ((3.5 + 2 * lanenbspacer) * 5 + 2) * m_dPageFontSizeFinish;
				// The rule width adds up the fixed columns as ((3.5 + 2 × multiplier) × 5 + 2) ×
				// font, then the name width clamped to 100–250, then 2 units per column boundary.
				// For example, with multiplier 2 and font 10: 395 + 150 + 20 = 565.
				if (lanenbWidth < 100 || lanenbWidth > 250)
				{
					if (lanenbWidth < 100)
					{
						lanenbWidth = 100;
					}
					else
					{
						lanenbWidth = 250;
					}
				}
				outlineWidth += lanenbWidth;
				outlineWidth += 2 * (grid1.ColumnDefinitions.Count + 1);
				var rectangle = new Rectangle
				{
					Height = 0.1 * m_dPageFontSizeFinish,
					Width = outlineWidth,
					Stroke = Brushes.Black,
					Fill = Brushes.Black
				};

				Grid.SetColumnSpan(rectangle, grid1.ColumnDefinitions.Count);
				Grid.SetRow(rectangle, 0);
				Grid.SetColumn(rectangle, 0);
				rectangle.HorizontalAlignment = HorizontalAlignment.Left;
				rectangle.VerticalAlignment = VerticalAlignment.Bottom;
				grid1.Children.Add(rectangle);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}

			// Results are ordered by final rank, with disqualified lanes included. The start list
			// is ordered by lane number.
			IEnumerable<MvvmExtCstCompOneLane> lanesList = HeatForPrint.GetLanesInOrder(LaneSort.FinalRankWithDSQs);
			if (m_fStartList == true)
			{
				lanesList = HeatForPrint.GetLanesInOrder(LaneSort.ByLane);
			}
			// Data rows start at 1 because row 0 holds the headers.
			int iLaneCount = 1;
			foreach (MvvmExtCstCompOneLane singleLane in lanesList)
			{
				if (singleLane == null)
				{
					continue;
				}

				// The start list leaves out lanes with no competitor. Results keep them.
				if (string.IsNullOrEmpty(singleLane.CompetitorName.Value) && m_fStartList)
				{
					continue;
				}

				// add lane per line
				grid1.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(m_dParagraphSpacing * m_dPageFontSizeFinish) });
				// Refreshes the status strings so that StatusDescAbbrev is current before the rank
				// column reads it.
				singleLane.UpdateStatusStrings();
				for (int ii = 0; ii < grid1.ColumnDefinitions.Count; ii++)
				{
					// In the start list, column 2 maps to −1 and falls through the switch, leaving
					// an empty spacer cell.
					int iColId = ConvertColumnId(ii);
					TextBlock txt = new TextBlock(new Run(""));
					SetFontFaceNumbers(txt);

					// The last lap holds the finish rank and finish times. It is null for a lane
					// that has no laps.
					MvvmExtCstCompOneLap lapLast = singleLane.Laps.LastOrDefault();
					try
					{
						switch (iColId)
						{
							// A lane with rank 0 shows an empty cell, or its status abbreviation
							// when that status is not "OK". The summary flag chooses the summary
							// rank over the last lap's rank.
							case 0:
								if (lapLast != null)
								{
									if (m_fSummary == true)
									{
										txt.Text = string.Format("{0}", singleLane.SummaryRank.Value);
									}
									else
									{
										txt.Text = string.Format("{0}", lapLast.Rank.Value);
									}
								}

								if (txt.Text == "0")
								{
									txt.Text = "";
									if (singleLane.StatusDescAbbrev.Value != null && singleLane.StatusDescAbbrev.Value.Equals("OK") == false)
									{
										txt.Text = singleLane.StatusDescAbbrev.Value;
									}
								}

								txt.FontWeight = FontWeights.Bold;
								break;
							case 1:
								txt.Text = string.Format("{0}", singleLane.Lane.Value);
								txt.HorizontalAlignment = HorizontalAlignment.Center;
								break;
							case 2:
								// The start list prints a dotted line where a time can be written
								// by hand. Results show the official net time only for competitors
								// whose status is OK.
								if (m_fStartList)
								{
									txt.Text = ".................";
								}
								else
								{
									if (singleLane.Laps.Count > 0 && lapLast.OfficialTimePulse != null && lapLast.OfficialTimePulse.NetTime.Value != null && lapLast.GetLaneParent().GetCompetitorStatus() == CompetitorStatus.OK)
									{
										txt.Text = lapLast.OfficialTimePulse.NetTime.Value.AQFormated();
									}
									// A time that formats the same as zero at hundredth precision
									// is shown as blank instead.
									if (txt.Text.Equals(new StTime(StPrecision.DayHundredth, 0L).AQFormated()))
									{
										txt.Text = "";
									}

									txt.FontWeight = FontWeights.Bold;
								}
								break;
							case 3:
								// Shows the backup net time. When the finish side has more than
								// one board and button times are enabled, the text becomes the
								// button times in parentheses, such as "(1:02.34/1:02.35)", and a
								// missing pulse shows as "-.--".
								if (singleLane.Laps.Count > 0 && lapLast.BackupTimesPulse != null &&
									lapLast.BackupTimesPulse.NetTime.Value != null &&
									lapLast.GetLaneParent().GetCompetitorStatus() == CompetitorStatus.OK)
								{
									txt.Text = lapLast.BackupTimesPulse.NetTime.Value.AQFormated().Trim();
									int iBoardCount = HeatForPrint.PoolConfig.GetNbBx(HeatForPrint.LapsInfo.GetFinishLapInfo().Side);
									HASide finishSide = HeatForPrint.LapsInfo.GetFinishLapInfo().Side;
									if ((iBoardCount > 1) && prm.IncludeButtonTime)
									{
										List<string> slbList = new List<string>();
										if (HeatForPrint.PoolConfig.IsB1(finishSide))
										{
											if (lapLast.B1Pulse != null)
											{
												slbList.Add(lapLast.B1Pulse.NetTime.Value.AQFormated().Trim());
											}
											else
											{
												slbList.Add("-.--");
											}
										}
										if (HeatForPrint.PoolConfig.IsB2(finishSide))
										{
											if (lapLast.B2Pulse != null)
											{
												slbList.Add(lapLast.B2Pulse.NetTime.Value.AQFormated().Trim());
											}
											else
											{
												slbList.Add("-.--");
											}
										}
										if (HeatForPrint.PoolConfig.IsB3(finishSide))
										{
											if (lapLast.B3Pulse != null)
											{
												slbList.Add(lapLast.B3Pulse.NetTime.Value.AQFormated().Trim());
											}
											else
											{
												slbList.Add("-.--");
											}
										}

										// Only two or three collected button times change the
										// text. With a single one, the backup time stays.
										if (slbList.Count == 2)
										{
											txt.Text = String.Format("({1}/{2})", txt.Text, slbList[0], slbList[1]);
										}
										else if (slbList.Count == 3)
										{
											txt.Text = String.Format("({1}/{2}/{3})", txt.Text, slbList[0], slbList[1], slbList[2]);
										}
									}
								}
								if (txt.Text.Equals(new StTime(StPrecision.DayHundredth, 0L).AQFormated()))
								{
									txt.Text = "";
								}

								break;
							// The team name replaces the competitor name when both are present.
							case 5:
								if (!string.IsNullOrEmpty(singleLane.CompetitorName.Value))
								{
									txt.Text = singleLane.CompetitorName.Value;
								}

								if (!string.IsNullOrEmpty(singleLane.TeamName.Value))
								{
									txt.Text = singleLane.TeamName.Value;
								}

								SetFontFaceText(txt);
								break;
							case 7:
								if (singleLane.CompetitorNation.Value != null)
								{
									txt.Text = singleLane.CompetitorNation.Value;
								}
								SetFontFaceText(txt);
								break;
							case 8:
								// Shows the first competitor id. An id of zero or less is blanked.
								if (singleLane.CompetitorId.Count > 0 && singleLane.CompetitorId.First() != null)
								{
									txt.Text = singleLane.CompetitorId.First().CompetitorId.Value.ToString();
									if (singleLane.CompetitorId.First().CompetitorId.Value <= 0)
									{
										txt.Text = "";
									}
								}
								SetFontFaceText(txt);
								break;
						}
						// Each cell goes into the current data row at its grid position ii, not at
						// the mapped id, so start-list cells line up with the start-list columns.
						Grid.SetRow(txt, iLaneCount);
						Grid.SetColumn(txt, ii);
						grid1.Children.Add(txt);
					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, iColId, ex.Message, EventLogEntryType.Error);
					}
				}
				iLaneCount++;
			}

			// The grid sits 2 × 1.6 × font below the start text. The lap grid starts (4 + rows) ×
			// 1.6 × font below the grid's top; for example, 8 lanes plus the header make 9 rows,
			// which gives 13 × 16 = 208 with a 10 pt font.
			FixedPage.SetLeft(grid1, m_dPageMarginLeft);
			m_dFinalResultsOffset = m_dStartTextOffset + 2 * m_dParagraphSpacing * m_dPageFontSizeFinish;
			FixedPage.SetTop(grid1, m_dFinalResultsOffset);
			m_dLapsResultsOffset = m_dFinalResultsOffset + (4 + grid1.RowDefinitions.Count) * m_dParagraphSpacing * m_dPageFontSizeFinish;
			return grid1;
		}

		/// <summary>
		/// In results mode, the position is returned as it is. In start-list mode the positions map
		/// to lane 1, name 5, spacer −1, nation 7, id 8 and time 2, and any position not mapped
		/// returns −1.
		/// </summary>
		private int ConvertColumnId(int ii)
		{
			if (m_fStartList == false)
			{
				return ii;
			}

			switch (ii)
			{
				case 0:
					return 1;
				case 1:
					return 5;
				case 3:
					return 7;
				case 4:
					return 8;
				case 5:
					return 2;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Writes one translated header for grid position ii. A −1 id adds nothing. bShorter picks
		/// the short translation keys for the columns that have one.
		/// </summary>
		private void FillHeaders(Grid grid1, bool bShorter, int ii)
		{
			int iColId = ConvertColumnId(ii);
			if (iColId < 0)
				return;
			TextBlock txt = new TextBlock(new Run(""));
			SetFontFaceNumbers(txt);
			string txtString;

			switch (iColId)
			{
				case 0:
					txtString = TranslateProvider.GetTranslation(bShorter ? "PRT_Rank_short_TX" : "PRT_Rank_TX", "Rank");
					txt.FontWeight = FontWeights.Bold;
					break;
				case 1:
					txtString = TranslateProvider.GetTranslation(bShorter ? "PRT_Lane_short_TX" : "PRT_Lane_TX", "Lane");
					txt.HorizontalAlignment = HorizontalAlignment.Center;
					break;
				case 2:
					txtString = TranslateProvider.GetTranslation("PRT_OfficialTime_TX", "Time");
					txt.FontWeight = FontWeights.Bold;
					break;
				case 3:
					txtString = TranslateProvider.GetTranslation(bShorter ? "PRT_BackupTime_short_TX" : "PRT_BackupTime_TX", "B.Time");
					SetFontFaceText(txt);
					txt.FontWeight = FontWeights.ExtraLight;
					break;
				case 5:
					txtString = TranslateProvider.GetTranslation("PRT_Name_TX", "Name");
					SetFontFaceText(txt);
					break;
				case 7:
					txtString = TranslateProvider.GetTranslation(bShorter ? "PRT_Nation_short_TX" : "PRT_Nation_TX", "Nat.");
					SetFontFaceText(txt);
					break;
				case 8:
					txtString = TranslateProvider.GetTranslation(bShorter ? "PRT_CompID_short_TX" : "PRT_CompID_TX", "Comp. Id.");
					SetFontFaceText(txt);
					break;
				default:
					txtString = "";
					break;
			}
			txt.Text = txtString;

			Grid.SetColumn(txt, ii);
			Grid.SetRow(txt, 0);
			grid1.Children.Add(txt);
		}

		/// <summary>
		/// Builds one page of the lap-times table, with lanes as columns and laps as rows. It draws
		/// as many rows as fit, starting at m_iOutputtedLapsRows, and advances that counter. It
		/// returns an empty grid once every row has been placed.
		/// </summary>
		private UIElement GetLapsResultsGrid()
		{
			Grid grid2 = new Grid { ShowGridLines = false };
			grid2.HorizontalAlignment = HorizontalAlignment.Left;
			bool bOutputHeader = false;
			double laneWidthRatio = 5;
			double rectangleWidth = 0;
			// Remembers where this page starts before the counter is advanced further down.
			int iFirstLapRow = m_iOutputtedLapsRows;
			// An empty list means this is the first page. The list is built from the heat laps and
			// the header row is drawn on this page only.
			if (PrintLapInfoList.Count == 0)
			{
				PrintLapInfo oneLap = new PrintLapInfo();
				foreach (OneLapInfo t in HeatForPrint.LapsInfo.LapList)
				{
					oneLap = new PrintLapInfo();
					// Lap 0 of a relay becomes a reaction-time row.
					if (t.Lap == 0 && t.IsRelay)
					{
						oneLap.IsReactionTime = true;
					}

					oneLap.heatLap = t.Lap;
					PrintLapInfoList.Add(oneLap);

					// A relay swimmer change adds a second row for the same lap, which later shows
					// the platform time.
					if (t.IsRelaySwimmerChange && t.IsRelay)
					{
						oneLap = new PrintLapInfo();
						oneLap.IsRelay = true;
						oneLap.heatLap = t.Lap;
						PrintLapInfoList.Add(oneLap);
					}
				}

				bOutputHeader = true;
			}
			else
			{
				// Continuation pages start just below the top margin and have no header row.
				m_dLapsResultsOffset = m_dPageMarginTop + 2 * m_dParagraphSpacing * m_dPageFontSizeFinish;
				if (m_iOutputtedLapsRows >= PrintLapInfoList.Count)
				{
					return grid2;
				}
			}

			// Rows that fit are (page height − bottom margin − top of grid) / (1.6 × lap font),
			// truncated. For example, (1122.24 − 75.6 − 400) / 12.8 = 50.5, so 50 rows.
			m_dRemainingArea = m_dPageHeight - m_dPageMarginBottom - m_dLapsResultsOffset;
			m_dRemainingArea /= m_dParagraphSpacing * m_dPageFontSizeLaps;
			m_dRemainingArea = (int)m_dRemainingArea;

			int iDisplayedLaps;
			if (PrintLapInfoList.Count - m_iOutputtedLapsRows > (int)m_dRemainingArea)
			{
				iDisplayedLaps = (int)m_dRemainingArea;
			}
			else
			{
				iDisplayedLaps = PrintLapInfoList.Count - m_iOutputtedLapsRows;
			}
			// Lane column width in multiples of the lap font: usable width / (lanes + 1) / font,
			// truncated, and never below 5. For example, 641.76 / 9 / 8 = 8.9, which gives 8.
			double laneWidthspacer = m_dPageWidth - m_dPageMarginLeft - m_dPageMarginRight;
			laneWidthspacer /= (HeatForPrint.LaneResults.Values.Count + 1);
			laneWidthspacer /= m_dPageFontSizeLaps;
			laneWidthspacer = (int)laneWidthspacer;
			if (laneWidthspacer > laneWidthRatio)
			{
				laneWidthRatio = laneWidthspacer;
			}

			bool bUsingAbbreviations = laneWidthRatio > 4.9;

			// Column 0 holds the lap distance. Its width depends on whether abbreviations are in
			// use.
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength((bUsingAbbreviations ? 3 : 5) * m_dPageFontSizeLaps) });

			if (bOutputHeader == true)
			{
				try
				{
					grid2.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(m_dParagraphSpacing * m_dPageFontSizeLaps) });
					string sDistance = TranslateProvider.GetTranslation(bUsingAbbreviations ? "PRT_Distance_short_TX" : "PRT_Distance_TX", "Rank");

					TextBlock txt = new TextBlock(new Run(sDistance));
					SetFontFaceLapsNumbers(txt);

					Grid.SetColumn(txt, 0);
					Grid.SetRow(txt, 0);
					grid2.Children.Add(txt);
				}
				catch (Exception ex)
				{
					Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				}
			}
			// Adds one column per lane, each the same width.
			foreach (MvvmExtCstCompOneLane t in HeatForPrint.LaneResults.Values)
			{
				grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(laneWidthRatio * m_dPageFontSizeLaps) });
			}

			// Reserves the data rows and advances the shared counter before any cell is filled, so
			// a cell that fails later still counts as placed.
			for (int ii = 0; ii < iDisplayedLaps; ii++)
			{
				grid2.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(m_dParagraphSpacing * m_dPageFontSizeLaps) });
				m_iOutputtedLapsRows++;
			}

			try
			{
				// The rule and shading width is the first column plus all lane columns, plus 2
				// units per column boundary.
				rectangleWidth = ((bUsingAbbreviations ? 3 : 5) + laneWidthRatio * HeatForPrint.LaneResults.Values.Count) * m_dPageFontSizeLaps;
				rectangleWidth += 2 * (grid2.ColumnDefinitions.Count + 1);

				if (bOutputHeader == true)
				{
					var rectangle = new Rectangle
					{
						Height = 0.1 * m_dPageFontSizeFinish,
						Width = rectangleWidth,
						Stroke = Brushes.Black,
						Fill = Brushes.Black
					};

					Grid.SetColumnSpan(rectangle, grid2.ColumnDefinitions.Count);
					Grid.SetRow(rectangle, 0);
					Grid.SetColumn(rectangle, 0);
					rectangle.HorizontalAlignment = HorizontalAlignment.Left;
					rectangle.VerticalAlignment = VerticalAlignment.Bottom;
					grid2.Children.Add(rectangle);
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
			// Lanes are sorted by lane number. A lane's column is its position in this order plus
			// 1.
			IOrderedEnumerable<MvvmExtCstCompOneLane> oelList = from singleLane in HeatForPrint.LaneResults orderby singleLane.Lane.Value select singleLane;
			int iLaneCount = 0;

			if (bOutputHeader == true)
			{
				foreach (MvvmExtCstCompOneLane singleLane in oelList)
				{
					try
					{
						string laneNb = TranslateProvider.GetTranslation(bUsingAbbreviations ? "PRT_Lane_short_TX" : "PRT_Lane_TX", "Lane");
						TextBlock txt = new TextBlock(new Run(""));
						txt.Text = string.Format("{0} {1}", laneNb, singleLane.Lane.Value);

						SetFontFaceLapsNumbers(txt);
						// Writes a header only when a column exists for that lane position.
						if (grid2.ColumnDefinitions.Count > iLaneCount + 1)
						{
							Grid.SetColumn(txt, iLaneCount + 1);
							Grid.SetRow(txt, 0);
							grid2.Children.Add(txt);
						}
						iLaneCount++;
					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					}
				}
			}

			// this is the grid itself
			for (int ii = 0; ii < iDisplayedLaps; ii++)
			{
				try
				{
					// Shades every second data row on the page. The row index is shifted by one
					// when this page has a header.
					if (m_bAlternate && ii % 2 != 0)
					{
						var rectangle = new Rectangle
						{
							Height = m_dParagraphSpacing * m_dPageFontSizeLaps,
							Width = rectangleWidth,
							Stroke = Brushes.Transparent,
							StrokeThickness = 0,
							Fill = new SolidColorBrush(m_cAlternateColorShading),
							Opacity = m_dAlternateOpacity
						};

						Grid.SetColumnSpan(rectangle, grid2.ColumnDefinitions.Count);
						if (grid2.RowDefinitions.Count > ii + (bOutputHeader != false ? 1 : 0))
						{
							Grid.SetRow(rectangle, ii + (bOutputHeader != false ? 1 : 0));
							Grid.SetColumn(rectangle, 0);
							rectangle.HorizontalAlignment = HorizontalAlignment.Left;
							rectangle.VerticalAlignment = VerticalAlignment.Bottom;
							grid2.Children.Add(rectangle);
						}
					}

					// Now time for output

					PrintLapInfo Lapinfo = PrintLapInfoList[iFirstLapRow + ii];
					// Header rows get no label. The first column shows "-->" for a reaction-time
					// row, "<->" for a relay-change row, and otherwise the lap distance looked up
					// from the heat's lap info.
					if (!Lapinfo.IsHeader)
					{
						if (Lapinfo.IsReactionTime)
						{
							TextBlock Distancetext = new TextBlock(new Run(""));
							Distancetext.Text = "-->";
							SetFontFaceLapsNumbers(Distancetext);
							Grid.SetColumn(Distancetext, 0);

							if (grid2.RowDefinitions.Count > ii + (bOutputHeader != false ? 1 : 0))
							{
								Grid.SetRow(Distancetext, ii + (bOutputHeader != false ? 1 : 0));
								grid2.Children.Add(Distancetext);
							}
						}
						else if (Lapinfo.IsRelay)
						{
							TextBlock Distancetext = new TextBlock(new Run(""));
							Distancetext.Text = "<->";
							SetFontFaceLapsNumbers(Distancetext);
							Grid.SetColumn(Distancetext, 0);

							if (grid2.RowDefinitions.Count > ii + (bOutputHeader != false ? 1 : 0))
							{
								Grid.SetRow(Distancetext, ii + (bOutputHeader != false ? 1 : 0));
								grid2.Children.Add(Distancetext);
							}
						}
						else
						{
							TextBlock lapdistancetxt = new TextBlock(new Run(""));
							OneLapInfo MyInfo = HeatForPrint.LapsInfo.GetLapInfo(Lapinfo.heatLap);
							lapdistancetxt.Text = (MyInfo.Distance).ToString();
							SetFontFaceLapsNumbers(lapdistancetxt);
							if (grid2.RowDefinitions.Count > ii + (bOutputHeader != false ? 1 : 0))
							{
								Grid.SetRow(lapdistancetxt, ii + (bOutputHeader != false ? 1 : 0));
								Grid.SetColumn(lapdistancetxt, 0);
								grid2.Children.Add(lapdistancetxt);
							}
						}
					}
				}
				catch (Exception ex)
				{
					Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				}
			}

			// Restarts the column counter for the time cells. Lanes that are null do not advance
			// it.
			iLaneCount = 0;
			foreach (MvvmExtCstCompOneLane singleLane in oelList)
			{
				if (singleLane != null)
				{
					try
					{
						for (int ii = 0; ii < iDisplayedLaps; ii++)
						{
							try
							{
								PrintLapInfo TPrintLapInfo = PrintLapInfoList[iFirstLapRow + ii];

								// Relay and reaction rows show the platform time in delta format.
								// Other rows show the official time, prefixed "(B)" when the
								// contact came from button B1, B2 or B3.
								if (TPrintLapInfo.IsRelay || TPrintLapInfo.IsReactionTime)
								{
									TextBlock timetxt = new TextBlock(new Run(""));

									MvvmExtCstCompOneLap lapTime = singleLane.GetLap(TPrintLapInfo.heatLap);
									if (lapTime.PlatformTimePulse != null && lapTime.PlatformTimePulse.NetTime.Value != null && lapTime.GetLaneParent().GetCompetitorStatus() == CompetitorStatus.OK)
									{
										timetxt.Text = lapTime.PlatformTimePulse.NetTime.Value.AQDeltaFormated();
									}
									else
									{
										timetxt.Text = "";
									}

									SetFontFaceLapsNumbers(timetxt);
									// The guard checks the lane's index in LaneResults, while the
									// column comes from its place in lane order.
									if (grid2.ColumnDefinitions.Count > (HeatForPrint.LaneResults.Values.IndexOf(singleLane) + 1))
									{
										Grid.SetColumn(timetxt, iLaneCount + 1);
										Grid.SetRow(timetxt, ii + (bOutputHeader != false ? 1 : 0));
										grid2.Children.Add(timetxt);
									}
								}
								else
								{
									TextBlock timetxt = new TextBlock(new Run(""));
									MvvmExtCstCompOneLap lapTime = singleLane.GetLap(TPrintLapInfo.heatLap);
									if (lapTime.OfficialTimePulse != null && lapTime.OfficialTimePulse.NetTime.Value != null && lapTime.GetLaneParent().GetCompetitorStatus() == CompetitorStatus.OK)
									{
										timetxt.Text = lapTime.OfficialTimePulse.NetTime.Value.AQFormated().Trim();
										Contact contactType = lapTime.OfficialTimePulse.ContactType.Value;
										if ((contactType == Contact.B1) || (contactType == Contact.B2) || (contactType == Contact.B3))
										{
											timetxt.Text = "(B)" + timetxt.Text;
										}
									}

									// Zero times are blanked, as in the final results grid.
									if (timetxt.Text.Equals(new StTime(StPrecision.DayHundredth, 0L).AQFormated()))
									{
										timetxt.Text = "";
									}

									SetFontFaceLapsNumbers(timetxt);
									if (grid2.ColumnDefinitions.Count > (HeatForPrint.LaneResults.Values.IndexOf(singleLane) + 1))
									{
										Grid.SetColumn(timetxt, iLaneCount + 1);
										Grid.SetRow(timetxt, ii + (bOutputHeader != false ? 1 : 0));
										grid2.Children.Add(timetxt);
									}
								}
							}
							catch (Exception ex)
							{
								Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, singleLane.Lane.Value, ex.Message, EventLogEntryType.Error);
							}
						}
					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					}
					iLaneCount++;
				}
			}

			// A thin grey vertical rule on the right edge of the distance column. It is as tall as
			// the data rows on this page.
			var rectangle2 = new Rectangle
			{
				Width = 0.05 * m_dPageFontSizeFinish,
				Height = m_dParagraphSpacing * m_dPageFontSizeLaps * iDisplayedLaps,
				Stroke = Brushes.DarkGray,
				Fill = Brushes.DarkGray
			};

			Grid.SetRowSpan(rectangle2, grid2.RowDefinitions.Count);
			Grid.SetRow(rectangle2, 0);
			Grid.SetColumn(rectangle2, 0);
			rectangle2.HorizontalAlignment = HorizontalAlignment.Right;
			rectangle2.VerticalAlignment = VerticalAlignment.Top;
			grid2.Children.Add(rectangle2);

			FixedPage.SetLeft(grid2, m_dPageMarginLeft);
			FixedPage.SetTop(grid2, m_dLapsResultsOffset);

			return grid2;
		}

		/// <summary>
		/// Sets the base cell style: bottom aligned, left aligned, Arial at the finish font size.
		/// SetFontFaceNumbers adds right alignment on top of it, and SetFontFaceLapsNumbers then
		/// switches to the lap font size.
		/// </summary>
		private void SetFontFaceText(TextBlock t)
		{
			try
			{
				t.VerticalAlignment = VerticalAlignment.Bottom;
				t.TextAlignment = TextAlignment.Left;
				t.Margin = new Thickness(1, 2, 1, 2);
				t.FontFamily = new System.Windows.Media.FontFamily("Arial");
				t.FontSize = m_dPageFontSizeFinish;
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private void SetFontFaceNumbers(TextBlock t)
		{
			try
			{
				SetFontFaceText(t);
				t.TextAlignment = TextAlignment.Right;
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private void SetFontFaceLapsNumbers(TextBlock t)
		{
			try
			{
				SetFontFaceNumbers(t);
				t.FontSize = m_dPageFontSizeLaps;
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Builds page one and then the continuation pages, and finally numbers all pages. The
		/// order of the page-one builders matters because each reads offsets that the previous one
		/// stored. The page size is set from the current page fields.
		/// </summary>
		private void FillDocument(FixedDocument fixedDoc)
		{
			try
			{
				fixedDoc.DocumentPaginator.PageSize = new Size(m_dPageWidth, m_dPageHeight);
				FixedPage fp1 = new FixedPage();
				PageContent pagecontent1 = new PageContent();
				pagecontent1.Child = fp1;
				fixedDoc.Pages.Add(pagecontent1);
				fp1.Children.Add(GetLogoFooter());
				fp1.Children.Add(GetLogoHeader());
				fp1.Children.Add(GetOfficialTextLabel());
				fp1.Children.Add(GetPrintTime());
				fp1.Children.Add(GetRaceTitle());
				fp1.Children.Add(GetStartText());
				// The summary replaces both the final results grid and the lap grid. The start
				// list shows only the final results grid.
				if (m_fSummary == false)
				{
					fp1.Children.Add(GetFinalResultsGrid());
					if (m_fStartList == false)
					{
						fp1.Children.Add(GetLapsResultsGrid());
					}
				}
				else
				{
					fp1.Children.Add(GetSummaryResultsGrid());
				}
				// The count starts at one for this page and grows as continuation pages are added.
				m_iPagesNumber = 1;
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}

			//FilOut Laptimes
			// No summary print needed
			if (m_fSummary == false)
			{
				// Each pass adds a page whose lap grid continues from m_iOutputtedLapsRows. For a
				// start list the lap list stays empty, so no extra page is added.
				while (m_iOutputtedLapsRows < PrintLapInfoList.Count)
				{
					try
					{
						FixedPage fp2 = new FixedPage();
						PageContent pagecontent2 = new PageContent();
						pagecontent2.Child = fp2;
						fp2.Children.Add(GetLogoFooter());
						fp2.Children.Add(GetLogoHeader());
						fp2.Children.Add(GetOfficialTextLabel());
						fp2.Children.Add(GetPrintTime());
						fp2.Children.Add(GetLapsResultsGrid());
						fixedDoc.Pages.Add(pagecontent2);
						m_iPagesNumber++;
					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					}
				}
			}
			else
			{
				// Summary pages page through the summary list with the same shared counter.
				while (m_iOutputtedLapsRows < PrintSummaryInfoList.Count)
				{
					try
					{
						FixedPage fp2 = new FixedPage();
						PageContent pagecontent2 = new PageContent();
						pagecontent2.Child = fp2;
						fp2.Children.Add(GetLogoFooter());
						fp2.Children.Add(GetLogoHeader());
						fp2.Children.Add(GetOfficialTextLabel());
						fp2.Children.Add(GetPrintTime());
						fp2.Children.Add(GetSummaryResultsGrid());
						fixedDoc.Pages.Add(pagecontent2);
						m_iPagesNumber++;
					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					}
				}
			}

			//Number pages
			for (int ii = 0; ii < fixedDoc.Pages.Count; ii++)
			{
				// Numbering runs last, so every page shows the final total, such as "1/3".
				fixedDoc.Pages[ii].Child.Children.Add(GetPageNb(ii + 1));
			}
		}

		/// <summary>
		/// Builds one page of the race summary: a header row, rules, and as many lanes as fit,
		/// starting at m_iOutputtedLapsRows. The first call loads the summary from the race and
		/// measures the names. Later calls continue near the top of the page.
		/// </summary>
		private UIElement GetSummaryResultsGrid()
		{
			Grid grid2 = new Grid { ShowGridLines = false };
			grid2.HorizontalAlignment = HorizontalAlignment.Left;
			// Resetting the multiplier to 1 makes the summary time column exactly 5 × font wide.
			summarytimeSpacer = 1;
			bool bOutputHeader = false;
			double rectangleWidth = 0;
			int iFirstSummaryRow = m_iOutputtedLapsRows;

			if (PrintSummaryInfoList.Count == 0)
			{
				PrintSummaryInfoList = HeatForPrint.GetRaceParent().SummaryList().ToList();

				summarynameWidth = 0;
				foreach (MvvmExtCstCompOneLane s in PrintSummaryInfoList)
				{
					try
					{
						if (s == null)
							continue;
						// Refreshes each entry before measuring its name, with the team name
						// winning, as in the name column.
						s.UpdateCompetitorData(-1);
						string chosenone = s.CompetitorName.Value;
						if (!string.IsNullOrEmpty(s.TeamName.Value))
						{
							chosenone = s.TeamName.Value;
						}
						System.Windows.Forms.Form f = new System.Windows.Forms.Form();
						var g = f.CreateGraphics();
						var font = new System.Drawing.Font("Arial", (float)m_dPageFontSizeFinish);
						var size = g.MeasureString(chosenone, font);
						if (size.Width > summarynameWidth)
							summarynameWidth = size.Width;
					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					}
				}

				bOutputHeader = true;
				// The first page places the summary directly below the start text, where the final
				// results grid would otherwise go.
				m_dLapsResultsOffset = m_dStartTextOffset + 2 * m_dParagraphSpacing * m_dPageFontSizeFinish;
			}
			else
			{
				m_dLapsResultsOffset = m_dPageMarginTop + 2 * m_dParagraphSpacing * m_dPageFontSizeFinish;
				if (m_iOutputtedLapsRows >= PrintSummaryInfoList.Count)
				{
					return grid2;
				}
			}

			m_dRemainingArea = m_dPageHeight - m_dPageMarginBottom - m_dLapsResultsOffset;
			m_dRemainingArea /= m_dParagraphSpacing * m_dPageFontSizeLaps;
			m_dRemainingArea = (int)m_dRemainingArea;

			int iDisplayedLaps;
			if (PrintSummaryInfoList.Count - m_iOutputtedLapsRows > (int)m_dRemainingArea)
			{
				iDisplayedLaps = (int)m_dRemainingArea;
			}
			else
			{
				iDisplayedLaps = PrintSummaryInfoList.Count - m_iOutputtedLapsRows;
			}

			bool bUsingAbbreviations = summarywidthRatio > 4.9;

			// Column widths use the fixed ratio 5. With a 10 pt font: rank and heat/lane are 37.5
			// each, time is 50, nation and id are 50 each, and the name is 100–250.
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.75 * summarywidthRatio * m_dPageFontSizeFinish), Name = "Rank" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.75 * summarywidthRatio * m_dPageFontSizeFinish), Name = "Lane" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(summarytimeSpacer * summarywidthRatio * m_dPageFontSizeFinish), Name = "Time" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), Name = "BackupTime" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 * m_dPageFontSizeFinish), Name = "Empty" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 2 * summarywidthRatio * m_dPageFontSizeFinish, MaxWidth = 5 * summarywidthRatio * m_dPageFontSizeFinish, Name = "Name" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 * m_dPageFontSizeFinish), Name = "Empty" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 * summarywidthRatio * m_dPageFontSizeFinish), Name = "Nation" });
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 * summarywidthRatio * m_dPageFontSizeFinish), Name = "CompID" });

			// Global declarations of rows
			grid2.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(m_dParagraphSpacing * m_dPageFontSizeFinish) });

			try
			{
				//create headers
				for (int ii = 0; ii < grid2.ColumnDefinitions.Count; ii++)
				{
					try
					{
						TextBlock txt = new TextBlock(new Run(""));
						SetFontFaceNumbers(txt);
						string txtString;

						switch (ii)
						{
							case 0:
								txtString = TranslateProvider.GetTranslation(bUsingAbbreviations ? "PRT_Rank_short_TX" : "PRT_Rank_TX", "Rank");
								txt.FontWeight = FontWeights.Bold;
								break;
							case 1:
								// This column shows the heat and lane together, so it has its own
								// header keys.
								txtString = TranslateProvider.GetTranslation(bUsingAbbreviations ? "PRT_HeatLane_short_TX" : "PRT_HeatLane_TX", "Ht/Ln");
								break;
							case 2:
								txtString = TranslateProvider.GetTranslation("PRT_OfficialTime_TX", "Time");
								txt.FontWeight = FontWeights.Bold;
								break;
							case 3:
								txtString = "";
								SetFontFaceText(txt);
								txt.FontWeight = FontWeights.ExtraLight;
								break;
							case 5:
								txtString = TranslateProvider.GetTranslation("PRT_Name_TX", "Name");
								SetFontFaceText(txt);
								break;
							case 7:
								txtString = TranslateProvider.GetTranslation(bUsingAbbreviations ? "PRT_Nation_short_TX" : "PRT_Nation_TX", "Nat.");
								SetFontFaceText(txt);
								break;
							case 8:
								txtString = TranslateProvider.GetTranslation(bUsingAbbreviations ? "PRT_CompID_short_TX" : "PRT_CompID_TX", "Comp. Id.");
								SetFontFaceText(txt);
								break;
							default:
								txtString = "";
								break;
						}
						txt.Text = txtString;

						Grid.SetColumn(txt, ii);
						Grid.SetRow(txt, 0);
						grid2.Children.Add(txt);

					}
					catch (Exception ex)
					{
						Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					}
				}

				//top line
				rectangleWidth = (3.5 + 2 * summarytimeSpacer) * summarywidthRatio;
				rectangleWidth += 2;
				rectangleWidth *= m_dPageFontSizeFinish;
				// The top rule is ((3.5 + 2) × 5 + 2) × font, plus the name width clamped to
				// 100–250, plus 2 units per boundary. For example, with a 10 pt font: 295 + 150 +
				// 20 = 465.
				if (summarynameWidth < 100 || summarynameWidth > 250)
				{
					if (summarynameWidth < 100)
					{
						summarynameWidth = 100;
					}
					else
					{
						summarynameWidth = 250;
					}
				}
				rectangleWidth += summarynameWidth;
				rectangleWidth += 2 * (grid2.ColumnDefinitions.Count + 1);
				var rectangle = new Rectangle
				{
					Height = 0.1 * m_dPageFontSizeFinish,
					Width = rectangleWidth,
					Stroke = Brushes.Black,
					Fill = Brushes.Black
				};

				Grid.SetColumnSpan(rectangle, grid2.ColumnDefinitions.Count);
				Grid.SetRow(rectangle, 0);
				Grid.SetColumn(rectangle, 0);
				rectangle.HorizontalAlignment = HorizontalAlignment.Left;
				rectangle.VerticalAlignment = VerticalAlignment.Bottom;
				grid2.Children.Add(rectangle);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}

			// Reserves the data rows at the lap-font height and advances the shared counter, as
			// the laps grid does.
			for (int ii = 0; ii < iDisplayedLaps; ii++)
			{
				grid2.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(m_dParagraphSpacing * m_dPageFontSizeLaps) });
				m_iOutputtedLapsRows++;
			}

			try
			{
				rectangleWidth = ((bUsingAbbreviations ? 3 : 5) + summarywidthRatio * HeatForPrint.LaneResults.Values.Count) * m_dPageFontSizeLaps;
				rectangleWidth += 2 * (grid2.ColumnDefinitions.Count + 1);

				if (bOutputHeader == true)
				{
					var rectangle = new Rectangle
					{
						Height = 0.1 * m_dPageFontSizeFinish,
						Width = rectangleWidth,
						Stroke = Brushes.Black,
						Fill = Brushes.Black
					};

					Grid.SetColumnSpan(rectangle, grid2.ColumnDefinitions.Count);
					Grid.SetRow(rectangle, 0);
					Grid.SetColumn(rectangle, 0);
					rectangle.HorizontalAlignment = HorizontalAlignment.Left;
					rectangle.VerticalAlignment = VerticalAlignment.Bottom;
					grid2.Children.Add(rectangle);
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}

			// A null entry is skipped without using a row, so later rows move up.
			int RowNb = 1;

			try
			{
				for (int currentRow = 0; currentRow < iDisplayedLaps; currentRow++)
				{
					// Entries are read by their absolute position in the summary list, starting at
					// this page's first row.
					MvvmExtCstCompOneLane singleLane = PrintSummaryInfoList.ElementAt(iFirstSummaryRow + currentRow);
					if (singleLane != null)
					{
						try
						{
							singleLane.UpdateStatusStrings();
							for (int ii = 0; ii < grid2.ColumnDefinitions.Count; ii++)
							{
								TextBlock txt = new TextBlock(new Run(""));
								SetFontFaceNumbers(txt);
								MvvmExtCstCompOneLap lapLast = singleLane.Laps.LastOrDefault();
								try
								{
									switch (ii)
									{
										case 0:
											if (lapLast != null)
											{
												if (m_fSummary == true)
												{
													txt.Text = string.Format("{0}", singleLane.SummaryRank.Value);
												}
												else
												{
													txt.Text = string.Format("{0}", lapLast.Rank.Value);
												}
											}

											if (txt.Text == "0")
											{
												txt.Text = "";
												if (singleLane.StatusDescAbbrev.Value != null && singleLane.StatusDescAbbrev.Value.Equals("OK") == false)
												{
													txt.Text = singleLane.StatusDescAbbrev.Value;
												}
											}

											txt.FontWeight = FontWeights.Bold;
											break;
										case 1:
											// Shows the heat text, then the lane; for example,
											// heat "3" and lane 5 give "3 / 5".
											txt.Text = string.Format("{1} / {0}", singleLane.Lane.Value, singleLane.GetHeatParent().HeatStr);
											break;
										case 2:
											// Unlike the final results grid, the official time
											// here is shown without checking the competitor
											// status.
											if (singleLane.Laps.Count > 0 && lapLast.OfficialTimePulse != null && lapLast.OfficialTimePulse.NetTime.Value != null)
											{
												txt.Text = lapLast.OfficialTimePulse.NetTime.Value.AQFormated();
											}
											if (txt.Text.Equals(new StTime(StPrecision.DayHundredth, 0L).AQFormated()))
											{
												txt.Text = "";
											}

											txt.FontWeight = FontWeights.Bold;
											break;
										case 3:
											if (txt.Text.Equals(new StTime(StPrecision.DayHundredth, 0L).AQFormated()))
											{
												txt.Text = "";
											}

											break;
										case 5:
											if (singleLane.CompetitorName.Value != null)
											{
												txt.Text = singleLane.CompetitorName.Value;
											}

											if (!string.IsNullOrEmpty(singleLane.TeamName.Value))
											{
												txt.Text = singleLane.TeamName.Value;
											}

											SetFontFaceText(txt);
											break;
										case 7:
											if (singleLane.CompetitorNation.Value != null)
											{
												txt.Text = singleLane.CompetitorNation.Value;
											}
											SetFontFaceText(txt);
											break;
										case 8:
											if (singleLane.CompetitorId.Count > 0 && singleLane.CompetitorId.First() != null)
											{
												txt.Text = singleLane.CompetitorId.First().CompetitorId.Value.ToString();
												if (singleLane.CompetitorId.First().CompetitorId.Value <= 0)
												{
													txt.Text = "";
												}
											}
											SetFontFaceText(txt);
											break;
									}
									Grid.SetRow(txt, RowNb);
									Grid.SetColumn(txt, ii);
									grid2.Children.Add(txt);
								}
								catch (Exception ex)
								{
									Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, currentRow, ex.Message, EventLogEntryType.Error);
								}
							}
							RowNb++;
						}
						catch (Exception ex)
						{
							Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, singleLane.Lane.Value, ex.Message, EventLogEntryType.Error);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
			// Every summary page places its grid at the left margin and at the offset chosen above
			// for the first page or a continuation page.
			FixedPage.SetLeft(grid2, m_dPageMarginLeft);
			FixedPage.SetTop(grid2, m_dLapsResultsOffset);

			return grid2;
		}
		#endregion
	}
}
