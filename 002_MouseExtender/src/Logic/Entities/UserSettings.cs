using System;
using System.Collections.Generic;
using System.Linq;
using MouseExtender.Logic.Enums;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using MouseExtender.Logic.Common;
using System.IO;

namespace MouseExtender.Logic.Entities
{
	/// <summary>
	/// Serialized with DataContractSerializer; members marked IsRequired = false may be absent in
	/// older files and are filled in by SetParametersDefaultsIfValueNotSpecified.
	/// </summary>
	[DataContractAttribute]
	public class UserSettings
	{
		private List<LauncherItem> _launcherItems;
		private List<TabInfo> _tabInfoList;
		private DateTime? _updateTime = null;
        private RestartOptions? _shutdownAction = null;
		private bool? _forceAction = null;
		private TimeSpan? _actionSpan = null;
		private TimerScalePeriod? _actionSpanScale = null;
		/// <summary>
		/// MiddleButton is the default, and None read from a file is turned back into it when
		/// defaults are applied.
		/// </summary>
		private MouseExtenderButton _mouseKeys = MouseExtenderButton.MiddleButton;

        /// <summary>
        /// Occures when setting has been changed
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Deafult settings
        /// </summary>
		public UserSettings()
		{
			IconSize = IconSize.Icon32x32;
			ItemsInRow = 5;
			ExcludedPrograms = new ObservableCollection<ExcludedProgram>();
			ShowSystemButtonsBar = true;
        }

        /// <summary>
        /// list of links and other items showed on the panel
        /// </summary>
        [DataMember]
        public List<LauncherItem> LauncherItems
        {
            // The getter creates an empty list when none is set, so callers never get null,
            // including after deserialization, which skips the constructor.
            get
            {
                if (_launcherItems == null)
                    _launcherItems = new List<LauncherItem>();
                return _launcherItems;
            }
            set
            {
                // Setting the whole list raises Changed, but changing the list in place does not;
                // callers such as TabsUC call SettingChanged themselves.
                _launcherItems = value;
                this.SettingChanged();
            }
        }

		[DataMember(IsRequired = false)]
		public List<TabInfo> TabInfoList
		{
			// Same lazy empty list as LauncherItems, so files without tabs load with an empty
			// list.
			get
			{
				if (_tabInfoList == null)
					_tabInfoList = new List<TabInfo>();
				return _tabInfoList;
			}
			set
			{
				_tabInfoList = value;
				this.SettingChanged();
			}
		}

        /// <summary>
        /// Represents icon size of items (32x32 or 16x16)
        /// </summary>
        [DataMember]
        public IconSize IconSize { get; set; }

        /// <summary>
        /// how many item displays in one row
        /// </summary>
        [DataMember]
        public int ItemsInRow { get; set; }

        /// <summary>
        /// List of programs to be excluded from MouseExtender.
        /// MouseExtender isn't active when user works withp rogram which contains in this list.
        /// </summary>
        [DataMember(IsRequired = false)]
		public ObservableCollection<ExcludedProgram> ExcludedPrograms { get; set; }

        [DataMember]
        public bool ShowSystemButtonsBar { get; set; }

        /// <summary>
        /// Hide panel when middle button is pressed panel is opened
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool HideOnMiddleClickWhenOpened { get; set; }//hide on middle click when opened

        /// <summary>
        /// If true, panel will be shown even after any item has been clicked.
        /// </summary>
        [DataMember]
		public bool DontHidePanel { get; set; }//don't hide panel when user make an action

		[DataMember]
		public bool IsDisable { get; set; }

        /// <summary>
        /// Indicates how hide close button.
        /// </summary>
		[DataMember]
		public bool HideCloseButton { get; set; }

		/// <summary>
		/// Period of time to check updates
		/// </summary>
		[DataMember(IsRequired = false)]
		public Nullable<CheckUpdatesPeriod> CheckUpdatesPeriod { get; set; }

		/// <summary>
		/// last time when updates were checked
		/// </summary>
		[DataMember(IsRequired = false)]
		public Nullable<DateTime> LastUpdatesCheck
		{
			get { return _updateTime; }
			// Raises Changed on every assignment, even when the value is the same, unlike the
			// timer setters below.
			set
			{
				_updateTime = value;
				SettingChanged();
			}
		}

        /// <summary>
        /// Represent action which must be produced by timer (shirdown, restart etc.)
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<RestartOptions> ShutdownAction
        {
          get { return _shutdownAction; }
          set 
          {
            // Changed is raised only when the value actually changes, so applying defaults to
            // values already set stays silent.
            if (_shutdownAction != value)
            {
              _shutdownAction = value;
              SettingChanged();
            }
          }
        }

		[DataMember(IsRequired = false)]
		public Nullable<bool> ForceAction
		{
			get { return _forceAction; }
			set
			{
				if (_forceAction != value)
				{
					_forceAction = value;
					SettingChanged();
				}
			}
		}

        [DataMember(IsRequired = false)]
        public Nullable<TimerScalePeriod> ActionSpanScale
        {
            get { return _actionSpanScale; }
            set
            {
                if (_actionSpanScale != value)
                {
                    _actionSpanScale = value;
                    SettingChanged();
                }
            }
        }

        [DataMember(IsRequired = false)]
        public Nullable<TimeSpan> ActionSpan
        {
			get { return _actionSpan; }
            set
            {
				if (_actionSpan != value)
				{
					_actionSpan = value;
					SettingChanged();
				}
            }
        }

        /// <summary>
        /// Represent mouse buttons used to activate MouseExtender
        /// </summary>
        [DataMember(IsRequired = false)]
        public MouseExtenderButton MouseKeysCombination
        {
            get { return _mouseKeys; }
            // Unlike the timer settings, this setter does not raise Changed.
            set { _mouseKeys = value; }
        }

        /// <summary>
        /// Represnts UI culture if set manually. If not set, used default thread culture
        /// </summary>
        [DataMember(IsRequired = false)]
        public string UICulture { get; set; }

        /// <summary>
        /// Occurres when setting has been changed
        /// </summary>
        public void SettingChanged()
        {
            if (Changed != null)
            {
                // Handlers run synchronously on the calling thread before the setter returns.
                Changed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Adds executable to excluded programs
        /// </summary>
        public void AddExcludedProgram(string executablePath)
        {
            // Path and name are stored upper-cased so IsProgramExcluded can compare them ignoring
            // case.
            ExcludedPrograms.Add(new ExcludedProgram() { ExecutablePath = executablePath.ToUpper(), Name = Path.GetFileName(executablePath).ToUpper() });
        }

        /// <summary>
        /// Searches program in exclude list
        /// </summary>
        /// <param name="fileName">either name of file to search or path</param>
        /// <param name="isPath">indicates parameter type</param>
        /// <returns>if found - true, otherwise false</returns>
        public bool IsProgramExcluded(string fileName, bool isPath)
        {
            bool result = false;
            string fileNameUpper = fileName.ToUpper();
            // A path must match exactly, while a file name only needs to be a substring of a
            // stored name, so "NOTE" matches "NOTEPAD.EXE". An empty name matches any entry.
            if (ExcludedPrograms.Any(ep => isPath ? ep.ExecutablePath == fileNameUpper: ep.Name.Contains(fileNameUpper))){
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Automatically appends default values for timer settings when creating
        /// </summary>
        public void SetParametersDefaultsIfValueNotSpecified()
        {
            // Each default is set only when the value is null, so values loaded from the file are
            // kept; setting one raises Changed.
            if (ShutdownAction == null)
            {
                ShutdownAction = RestartOptions.ShutDown;
            }

            if (ForceAction == null)
            {
                ForceAction = true;
            }

            if (ActionSpan == null)
            {
                // The default span is 20 minutes.
                ActionSpan = TimeSpan.FromMinutes(20);
            }

            if (ActionSpanScale == null)
            {
                ActionSpanScale = TimerScalePeriod.Hour;
            }

            // Set through the field, so fixing this value raises no Changed.
            if (_mouseKeys == MouseExtenderButton.None)
            {
                _mouseKeys = MouseExtenderButton.MiddleButton;
            }

			if(CheckUpdatesPeriod == null)
			{
				CheckUpdatesPeriod = Enums.CheckUpdatesPeriod.Dayly;
			}

			if (ExcludedPrograms == null)
			{
				ExcludedPrograms = new ObservableCollection<ExcludedProgram>();
			}
        }
	}
}
