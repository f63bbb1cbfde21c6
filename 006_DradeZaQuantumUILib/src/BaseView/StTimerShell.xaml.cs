/*
 * The application's main window: it hosts either a menu view or a base view with docked and tabbed
 * child views, applies a color theme and turns key presses into shell-wide key events. Its
 * constructor fills the statics Shell, TimerOptions, NewTimer and TimerKeyManager. That
 * constructor must run before Keyboards refreshes keys or other code reads StTimerShell.Shell.
 * SetText stores a text and pushes it to its control, and most layout calls go to chronoBaseView.
 * A key press must pass TimerKeyManager.IsKeyValid before OnChronoKeyDown or OnChronoKeyUp is
 * raised, and the subscriber's HasBeenHandled decides whether WPF treats it as handled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DradeZa.Quantum.UILib;
using System.Windows.Input;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.UILib.BaseControl;
using DorroTra;
using DradeZa.Util3;


namespace DradeZa.Quantum.UILib.BaseView
{
	public partial class StTimerShell : Window
	{
        /// <summary>
        /// Each value picks the control SetText updates; GetText falls back to the value's name
        /// when nothing was set.
        /// </summary>
        public enum ShellTexts
        {
            MainMenuName,  
            WindowTitle,
            MainTitle,
            PrinterTitle,
            Home,
            LicenseText,
			LicenseColor,
            HomeMenuName,
            PrinterTab
        };

        public enum DictionaryColorEnum
		{
			StDictionary,
			OmegaDictionary,
			AltalioDictionary,
			SyrarexDictionary,
			WhiteMat
		} ;

		#region variables

		/// <summary>
		/// Static, so they load once per process and every shell shares the same ResourceDictionary
		/// objects.
		/// </summary>
		private static ResourceDictionary dictOmega;
		private static ResourceDictionary dictDradeZa;
		/// <summary>
		/// Key under which WpfMainWindow saves and restores this window's position and size.
		/// </summary>
		private readonly string constWindowPosName = "ChronoWindow";
		

		private StMenuView menuView;
		private StTimerBaseView chronoBaseView;
        private Dictionary<ShellTexts, string> m_shellTextsDict = new Dictionary<ShellTexts, string>();

        private bool SaveRestoreWindowPos { get; set; }
		private DictionaryColorEnum CurrentDictionary { get; set; }
		/// <summary>
		/// The single element shown in mainTimerGrid; AddView removes it before adding the next.
		/// </summary>
		public UIElement CurrentPresenter { get; set; }
		#endregion
		#region ChronoKeys

		/// <summary>
		/// Raised only for keys TimerKeyManager accepts; the accelerator manager subscribes here to
		/// dispatch "*" shortcuts.
		/// </summary>
		public static event ChronoKeyDownHandler OnChronoKeyDown = null;
		public static event ChronoKeyDownHandler OnChronoKeyUp = null;
		

		/// <summary>
		/// Keyboards clears and re-registers its whole key set here, so this must be created before
		/// accelerators are generated.
		/// </summary>
		static public TimerKeyboardMgr TimerKeyManager
		{
			get;
			internal set;
		}

		#endregion

		public static TimerSpecificOptions TimerOptions
		{
			get;
			internal set;
		}

		public static Quantum.Core.QuantumTimer NewTimer
		{
			get;
			private set;
		}
		 
		public static StTimerShell Shell
		{
			get;
			private set;
		}

        public static StPrinter Print
        {
            get;
            set;
        }

        /// <summary>
        /// Chains to the full constructor with a 1024x768 window and the fullscreen question.
        /// </summary>
        public StTimerShell(string mainMenuName, UILib.Class.StMenu menuDefinition)
            : this(mainMenuName, menuDefinition, new Size(1024, 768), true)
        {
        }


        public static Size DefaultWindowSize
		{
			get;
			set;
		}


		public static bool OnlyQuitWithMenu
		{
			get;
			set;
		}

		public static bool AskBeforeQuit
		{
			get;
			set;
		}

        /// <summary>
        /// The fullscreen question comes before InitializeComponent; yes gives a borderless
        /// maximized window, otherwise defaultWindowSize applies. menuView and chronoBaseView are
        /// created last, so SetText keys that touch chronoBaseView need this constructor to have
        /// finished.
        /// </summary>
        public StTimerShell(string mainMenuName, Class.StMenu menuDefinition, Size defaultWindowSize, bool askForFullScreen, bool saveWindowPos = false)
        {
            bool fullScreen = false;
			
            if (askForFullScreen)
			{
				fullScreen = MessageBox.Show("Fullscreen Mode ?", "Display", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
			}
			 
			SaveRestoreWindowPos = saveWindowPos;
			InitializeComponent();
			OnlyQuitWithMenu = false;
			AskBeforeQuit = true;
			if (fullScreen)
			{
				this.WindowStyle = WindowStyle.None;
				this.WindowState = WindowState.Maximized;
			}
			else
			{
				this.Width = defaultWindowSize.Width;
				this.Height = defaultWindowSize.Height;
			}

            // menuView is still null here, so this only records the text in m_shellTextsDict.
            SetText(ShellTexts.MainMenuName, mainMenuName);
            StTimerShell.Shell = this;
			
			StTimerShell.TimerOptions = Quantum.UILib.Class.XmlOptions.ReadOptions<Quantum.UILib.Class.TimerSpecificOptions>(Quantum.UILib.Class.XmlOptions.FileNameExtension.Generic);
     
            StTimerShell.NewTimer = new Quantum.Core.QuantumTimer("DradeZa.Quantum.UILib", DradeZa.Quantum.Core.TfConnectionType.Tcp, 5, true);
			StTimerShell.NewTimer.GetNbCommErrors();

			StTimerShell.TimerKeyManager = new TimerKeyboardMgr();

			LoadColorDictionary();
			//Add Menu View
			if (menuDefinition != null)
			{
				this.menuView = new StMenuView(menuDefinition);
			}
			chronoBaseView = new StTimerBaseView();
			
			DisplayMenuScreen();
		}

        /// <summary>
        /// Records the text, then updates the one control tied to the key; menu keys change nothing
        /// visible when there is no menu view.
        /// </summary>
        public void SetText(ShellTexts key, string tx)
        {
            if (m_shellTextsDict.ContainsKey(key))
            {
                m_shellTextsDict[key] = tx;
            }
            else
            {
                m_shellTextsDict.Add(key, tx);
            }

            if (key == ShellTexts.MainMenuName)
            {
                if (menuView != null)
                {
                    (menuView as StMenuView).titleBox.Text = tx;
                }
            }
            else if (key == ShellTexts.WindowTitle)
            {
                ChangeWindowTitle(tx);
            }
            else if (key == ShellTexts.MainTitle)
            {
                ChangeMainTitle(tx);
            }
            else if (key == ShellTexts.PrinterTitle)
            {
                ChangePrinterTitle(tx);
            }
            else if (key == ShellTexts.HomeMenuName)
            {
                chronoBaseView.leaveScreen.Content = tx;
            }
            else if (key == ShellTexts.PrinterTab)
            {
                chronoBaseView.BaseView_PrinterTab_TX.Text = tx;
            }
            else if (key == ShellTexts.Home)
            {
                if (menuView != null)
                {
                    (menuView as StMenuView).Name = tx;
                }
            }
            else if (key == ShellTexts.LicenseText)
            {
                if (menuView != null)
                {
                    // An empty license text hides the whole license grid rather than showing a
                    // blank block.
                    if (string.IsNullOrEmpty(tx))
                    {
                        (menuView as StMenuView).LicenseGrid.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        (menuView as StMenuView).LicenseGrid.Visibility = Visibility.Visible;
                        (menuView as StMenuView).LicenseBlock.Text = tx;
                    }
                }
            }
			else if (key == ShellTexts.LicenseColor)
			{
				if (menuView != null)
				{
					// Empty falls back to Yellow; otherwise any BrushConverter string such as Red
					// or #FF00FF00 works, and an unrecognized one throws out of SetText.
					if (string.IsNullOrEmpty(tx))
					{
						var conv = new BrushConverter();
						var brush = (Brush)conv.ConvertFromString("Yellow");
						(menuView as StMenuView).LicenseBlock.Background = brush;
					}
					else
					{
						var conv = new BrushConverter();
						var brush = (Brush)conv.ConvertFromString(tx);
						(menuView as StMenuView).LicenseBlock.Background = brush;
					}					
				}
			}
		}

        /// <summary>
        /// Returns the stored text, or the enum name with underscores as spaces, e.g. "PrinterTab"
        /// when nothing was set for it.
        /// </summary>
        public string GetText(ShellTexts key)
        {
            if (m_shellTextsDict.ContainsKey(key))
            {
                return m_shellTextsDict[key];
            }

            return key.ToString().Replace('_',' ');  // we replace under score by blank space so is is looking nice , but should not be used as this
        }

        /// <summary>
        /// Builds a fresh menu view and shows it in place of the current presenter.
        /// </summary>
        public void RefreshMenuView(UILib.Class.StMenu menuDefinition)
        {
            this.menuView = new StMenuView(menuDefinition);
			
			DisplayMenuScreen();
		}
         
        #region public Methodes
        public void ChangeMainTitle(string titleView)
		{
            chronoBaseView.MainTitle = titleView;
		}

		public void ChangeWindowTitle(string titleView)
		{
			this.Title = titleView;
		}

		public void ChangePrinterTitle(string title)
		{
            chronoBaseView.PrinterTitle = title;
		}


		public void DisplayMenuScreen()
		{	//Show Menu if exists
			if (this.menuView != null)
			{
				this.AddView(this.menuView);
			}

		}

		public void ExpandPrinter(bool Expand)
		{
            chronoBaseView.ExpandPrinter = Expand;
		}

		public bool IsPrinterExpanded()
		{
            return chronoBaseView.ExpandPrinter;
		}

		public void ShowPrinter(bool Show)
		{
            chronoBaseView.ShowPrinter = Show;
		}

		public bool IsPrinterExpanderVisible()
		{
            return chronoBaseView.ShowPrinter;
		}


		/// <summary>
		/// AddView removes and re-adds the base view even when it is already the current presenter.
		/// </summary>
		public void DisplayChronoScreen(StUserControl viewToDisplay, string screenTitle)
		{

            chronoBaseView.ChangeDockMainView(screenTitle, viewToDisplay);
			//Add View to the user presenter part
			this.AddView(chronoBaseView);
		}

		public void AddDockView(StUserControl viewToDisplay, Dock DockPlace)
		{
            chronoBaseView.AddDockView(viewToDisplay, DockPlace);
			//Add View to the user presenter part
			this.AddView(chronoBaseView);
		}
		
		public void AddTabView(StUserControl viewToDisplay, string name, string tabText = null, int index = -1)
		{
            chronoBaseView.AddTab(viewToDisplay, name, tabText, index);
		}

		public void RemoveTabView(string name)
		{
            chronoBaseView.RemoveTab(name);
		}
	
		public void SelectTabView(UserControl ctrl)
		{
            chronoBaseView.SelectTabView(ctrl);
		}

		public void SelectTabView(string tabViewName)
		{
            chronoBaseView.SelectTabView(tabViewName);
		}

		public string GetSelectedTabViewName()
		{
            return chronoBaseView.GetSelectedTabViewName();
		}

		public void ChangeTabViewText(string tabViewName, string newText)
		{
            chronoBaseView.ChangeTabText(tabViewName, newText);
		}

		public void RemoveDockView(int index, Dock dockPlace)
		{
            chronoBaseView.RemoveDockView(index, dockPlace);
		}

		public void RemoveAllDocks()
		{
            chronoBaseView.RemoveAllDocks();
		} 



		#endregion
		/// <summary>
		/// Keeps one child at row 0, column 0 of mainTimerGrid and gives it keyboard focus so its
		/// key handlers get input.
		/// </summary>
		private void AddView(UIElement element)
		{
			if (CurrentPresenter != null)
			{
				mainTimerGrid.Children.Remove(CurrentPresenter);
			}

			Grid.SetRow(element, 0);
			Grid.SetColumn(element, 0);
			mainTimerGrid.Children.Add(element);

			CurrentPresenter = element;

			element.Focusable = true;
			Keyboard.Focus(element);
		}

		//Add DictionaryColors
		private void LoadColorDictionary()
		{
		
			// Always starts on the St theme, which SwitchTheme maps to Colors_ST.xaml.
			CurrentDictionary = DictionaryColorEnum.StDictionary;

			//We only want to load the skins once:
			if (dictOmega == null) 
			{
				dictOmega = new ResourceDictionary();
				dictOmega.Source = new Uri("/DradeZa.Quantum.UILib;component/Dictionaries/Colors_Omega.xaml", UriKind.Relative);

				dictDradeZa = new ResourceDictionary();
				dictDradeZa.Source = new Uri("/DradeZa.Quantum.UILib;component/Dictionaries/Colors_ST.xaml", UriKind.Relative);
			}
		
			SwitchTheme(CurrentDictionary);
		}

		/// <summary>
		/// Removes the first merged dictionary whose Source contains Colors_ and appends the new
		/// one; the break is needed because removing while the foreach enumerates would throw.
		/// </summary>
		private void ChangeDictionary(ResourceDictionary newSkin)
		{
			// Our standard pattern: remove first, then add. That way it's unloaded.
			Collection<ResourceDictionary> mergedDictionaries = Application.Current.Resources.MergedDictionaries;
			foreach (ResourceDictionary dictionary in mergedDictionaries)
			{
				if (dictionary.Source.OriginalString.Contains("Colors_"))
				{
					mergedDictionaries.Remove(dictionary);

					break;
				}
			}

			mergedDictionaries.Add(newSkin);
		}

		/// <summary>
		/// Values other than StDictionary and OmegaDictionary leave both the theme and
		/// CurrentDictionary unchanged.
		/// </summary>
		public void SwitchTheme(DictionaryColorEnum newColorTheme)
		{
			switch (newColorTheme)
			{
                case DictionaryColorEnum.StDictionary:
                    ChangeDictionary(dictDradeZa);
                    CurrentDictionary = DictionaryColorEnum.StDictionary;
                    break;


				case DictionaryColorEnum.OmegaDictionary:
					ChangeDictionary(dictOmega);
					CurrentDictionary = DictionaryColorEnum.OmegaDictionary;
					break;
			}
		}


		/// <summary>
		/// After content is rendered, restores the saved position if enabled and registers this
		/// window with WpfMainWindow.
		/// </summary>
		protected override void OnContentRendered(EventArgs e)
		{
			if (SaveRestoreWindowPos)
			{
				WpfMainWindow.RestoreWindowPosSize(constWindowPosName, this);
			}

			WpfMainWindow.SetMainWindow(this);

		}

		#region Event Handler

		/// <summary>
		/// OnlyQuitWithMenu cancels every close. Otherwise a No answer to the prompt cancels. Any
		/// other path stops NewTimer, saves the position if enabled and shuts the application down;
		/// without the prompt dontClose stays false and the close goes ahead.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool dontClose = OnlyQuitWithMenu;
			if (OnlyQuitWithMenu == false)
			{
				//ask before closing UI
				if (AskBeforeQuit)
				{
					dontClose = MessageBox.Show("Do you want quit the application ?", "Quit", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No;
				}

				if (dontClose == false)
				{
					if (NewTimer != null)
					{
						NewTimer.Stop();
					}

					if (SaveRestoreWindowPos)
					{
						WpfMainWindow.SaveWindowPosSize(constWindowPosName, this);
					}

					WpfMainWindow.EndMainWindow();

					Application.Current.Shutdown();
				}
			}
			e.Cancel = dontClose;
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);
		}

		/// <summary>
		/// Does nothing without subscribers; the combination must pass IsKeyValid on the manager
		/// that Keyboards fills with AddKey and EnableKey, and a subscriber's HasBeenHandled stops
		/// WPF routing.
		/// </summary>
		public void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (OnChronoKeyDown != null)
			{
				Key key = e.Key;
				if (key == Key.System)
				{
					key = e.SystemKey;
				}

				KeyStructure CurrentKeys = new KeyStructure(Keyboard.Modifiers, key);
				if (StTimerShell.TimerKeyManager.IsKeyValid(CurrentKeys) == true)
				{
					OnChronoKeyDown(this, CurrentKeys);
					if (CurrentKeys.HasBeenHandled)
					{
						//Handled, we don't tell WPF 
						e.Handled = true;
					}
				}
			}
		}
        

		/// <summary>
		/// Same filtering for key release, raised through OnChronoKeyUp.
		/// </summary>
		private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (OnChronoKeyUp != null)
			{
				Key key = e.Key;
				if (key == Key.System)
				{
					key = e.SystemKey;
				}

				KeyStructure CurrentKeys = new KeyStructure(Keyboard.Modifiers, key);
				if (StTimerShell.TimerKeyManager.IsKeyValid(CurrentKeys) == true)
				{
					OnChronoKeyUp(this, CurrentKeys);
					if (CurrentKeys.HasBeenHandled == true)
					{
						e.Handled = true;
					}
				}
			}
		}

		#endregion

    }
}
