using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;

namespace SyreDor.Class
{
    /// <summary>
    /// View context over one Globals file (the shared one or a meet's copy): its reference tables,
    /// its pool configuration and its string-keyed parameter store.
    /// </summary>
    public class GlobalsContext : ADrcContext
    {
        public GlobalsContext()
        {
        }

        /// <summary>
        /// args[0] is the Globals file, args[1] the ID. Cached tables are dropped so they are bound
        /// again to the new file.
        /// </summary>
        public override void Initialize(params Object[] args)
        {
            GlobalsFT = args[0] as MvvmExtQuantumAQFT_GLOBALS;
            if (args.Length > 1)
                ID = args[1];

            m_PoolConfig = null;
            m_Distances = null;
            m_Styles = null;
            m_Categories = null;
            m_Rounds = null;
            m_Status = null;
            m_Params = null;
            m_Records = null;
            m_TimingParams = null;
            m_ConnectionParams = null;
            m_SoundsParams = null;

            UseMvvmNotification = true;
            NotifyPropertiesChanged();
        }

        public Boolean UseMvvmNotification { get; private set; }

        /// <summary>
        /// True for the context of the shared Globals file, which is never disposed with a meet.
        /// </summary>
        public bool IAmTheGlobalCtx { get; set; }

        private MvvmExtQuantumAQFT_GLOBALS GlobalsFT { get; set; }

        #region Content

        private MvvmExtCstPoolConfig m_PoolConfig;
        public MvvmExtCstPoolConfig PoolConfig
        {
            get
            {
                if (m_PoolConfig == null)
                {
                    m_PoolConfig = GlobalsFT.PoolConfigMvvm;
                    m_PoolConfig.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                }
                return m_PoolConfig;
            }
            set { m_PoolConfig = value; }
        }

        private MvvmExtCstDistanceObsMapBin m_Distances;
        public MvvmExtCstDistanceObsMapBin Distances
        {
            get
            {
                if (m_Distances == null)
                {
                    m_Distances = GlobalsFT.DistancesDefaultMvvm;
                    m_Distances.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                }
                return m_Distances;
            }
            set { m_Distances = value; }
        }

        private MvvmExtCstStyleObsMapBin m_Styles;
        public MvvmExtCstStyleObsMapBin Styles
        {
            get
            {
                if (m_Styles == null)
                {
                    m_Styles = GlobalsFT.StylesDefaultMvvm;
                    m_Styles.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                }
                return m_Styles;
            }
            set { m_Styles = value; }
        }

        private MvvmExtCstCategoryObsMapBin m_Categories;
        public MvvmExtCstCategoryObsMapBin Categories
        {
            get
            {
                if (m_Categories == null)
                {
                    m_Categories = GlobalsFT.CategoriesDefaultMvvm;
                    m_Categories.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                }
                return m_Categories;
            }
            set { m_Categories = value; }
        }

        private MvvmExtCstRoundObsMapBin m_Rounds;
        public MvvmExtCstRoundObsMapBin Rounds
        {
            get
            {
                if (m_Rounds == null)
                {
                    m_Rounds = GlobalsFT.RoundsDefaultMvvm;
                    m_Rounds.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                }
                return m_Rounds;
            }
            set { m_Rounds = value; }
        }

        private MvvmExtCstStatusObsMapBin m_Status;
        public MvvmExtCstStatusObsMapBin Status
        {
            get
            {
                if (m_Status == null)
                {
                    m_Status = GlobalsFT.StatusDefaultsMvvm;
                    m_Status.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                }
                return m_Status;
            }
            set { m_Status = value; }
        }

        private MvvmExtCstSetupParamObsMapString m_Params;
        /// <summary>
        /// The parameter store. In a meet's context an edit stays pending (IsDirty) until the store
        /// is saved or cancelled, as the timing, printer and race-parameter screens do, or the job
        /// that set it saves its parameter; in the shared context it is written at once.
        /// </summary>
        public MvvmExtCstSetupParamObsMapString Params
        {
            get
            {
                if (m_Params == null)
                {
                    m_Params = GlobalsFT.ParametersMvvm;
                    m_Params.SetDrcDataMode(DrcDataMode.AutoSync, true, true, IAmTheGlobalCtx);
                }
                return m_Params;
            }
            set { m_Params = value; }
        }

        private MvvmExtCstRecordEntryObsMapString m_Records;
        public MvvmExtCstRecordEntryObsMapString Records
        {
            get
            {
                if (m_Records == null)
                {
                    m_Records = GlobalsFT.RecordsMvvm;
                    m_Records.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                }
                return m_Records;
            }
            set { m_Records = value; }
        }

        /// <summary>
        /// Category names in the order of the category table, rebuilt when a category was added
        /// or removed.
        /// </summary>
        public ObservableCollection<string> CategoriesList
        {
            get
            {
                if (GlobalsFT.CategoriesList.Count != Categories.Count)
                    GlobalsFT.PopulateCategoriesList();
                return GlobalsFT.CategoriesList;
            }
        }

        private TimingParams m_TimingParams;
        public TimingParams TimingParams { get { return m_TimingParams ?? (m_TimingParams = new TimingParams(this)); } }

        private ConnectionParams m_ConnectionParams;
        public ConnectionParams ConnectionParams { get { return m_ConnectionParams ?? (m_ConnectionParams = new ConnectionParams(this)); } }

        private SoundsParams m_SoundsParams;
        public SoundsParams SoundsParams { get { return m_SoundsParams ?? (m_SoundsParams = new SoundsParams(this)); } }
        #endregion

        #region Parameters

        /// <summary>
        /// Returns the stored text of a parameter; a missing parameter is stored with defaultValue
        /// at once (it is no pending edit), and defaultValue is returned.
        /// </summary>
        public string GetParameter(string prmName, string defaultValue)
        {
            MvvmExtCstSetupParam prm;
            if (Params.TryGetValue(prmName, out prm) && prm != null)
                return prm.Value.Value;
            bool pending = Params.IsDirty;
            SetParameter(prmName, defaultValue);
            Params[prmName].Save();
            Params.IsDirty = pending;
            return defaultValue;
        }

        public bool GetParameter(string prmName, bool defaultValue)
        {
            bool val;
            return bool.TryParse(GetParameter(prmName, defaultValue.ToString()), out val) ? val : defaultValue;
        }

        public int GetParameter(string prmName, int defaultValue)
        {
            int val;
            return int.TryParse(GetParameter(prmName, defaultValue.ToString(CultureInfo.InvariantCulture)), NumberStyles.Integer, CultureInfo.InvariantCulture, out val) ? val : defaultValue;
        }

        public double GetParameter(string prmName, double defaultValue)
        {
            double val;
            return double.TryParse(GetParameter(prmName, defaultValue.ToString(CultureInfo.InvariantCulture)), NumberStyles.Float, CultureInfo.InvariantCulture, out val) ? val : defaultValue;
        }

        /// <summary>
        /// Stores the text of a parameter, creating it on first use; see Params for when it is saved.
        /// </summary>
        public void SetParameter(string prmName, string value)
        {
            MvvmExtCstSetupParam prm;
            if (!Params.TryGetValue(prmName, out prm) || prm == null)
            {
                prm = Params.CreateItem(prmName);
                prm.Name.Value = prmName;
                prm.DefaultValue.Value = value;
            }
            prm.Value.Value = value;
        }
        #endregion

        #region Lookups

        /// <summary>
        /// Key of the category whose abbreviation matches (case ignored); an unknown abbreviation
        /// gets a new category, an empty one 0.
        /// </summary>
        public int GetCategoryIdFromAbbrev(string abbrev)
        {
            foreach (MvvmExtCstCategory cat in Categories.Values)
            {
                if (string.Equals(cat.CategoryAbbrev.Value?.Trim(), abbrev?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return (int)Categories.GetKey(cat);
            }
            if (string.IsNullOrWhiteSpace(abbrev))
                return 0;
            ulong key = NextFreeKey(Categories.Keys);
            MvvmExtCstCategory created = Categories.CreateItem(key);
            created.CategoryAbbrev.Value = abbrev.Trim();
            created.Category.Value = abbrev.Trim();
            Categories.Save();
            return (int)key;
        }

        /// <summary>
        /// Key of the round whose short name matches (case ignored); an unknown short name gets a
        /// new round, an empty one 0.
        /// </summary>
        public int GetRoundIdFromAbbrev(string abbrev)
        {
            foreach (MvvmExtCstRound round in Rounds.Values)
            {
                if (string.Equals(round.ShortRoundName.Value?.Trim(), abbrev?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return (int)Rounds.GetKey(round);
            }
            if (string.IsNullOrWhiteSpace(abbrev))
                return 0;
            ulong key = NextFreeKey(Rounds.Keys);
            MvvmExtCstRound created = Rounds.CreateItem(key);
            created.ShortRoundName.Value = abbrev.Trim();
            created.RoundName.Value = abbrev.Trim();
            created.OneRoundName.Value = abbrev.Trim();
            Rounds.Save();
            return (int)key;
        }

        /// <summary>
        /// Key of the style whose abbreviation or name matches (case ignored); an unknown style
        /// gets a new entry, an empty one 0.
        /// </summary>
        public int GetStyleId(string style)
        {
            foreach (MvvmExtCstStyle st in Styles.Values)
            {
                if (string.Equals(st.StyleAbbrev.Value?.Trim(), style?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(st.Style.Value?.Trim(), style?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return (int)Styles.GetKey(st);
            }
            if (string.IsNullOrWhiteSpace(style))
                return 0;
            ulong key = NextFreeKey(Styles.Keys);
            MvvmExtCstStyle created = Styles.CreateItem(key);
            created.StyleAbbrev.Value = style.Trim();
            created.Style.Value = style.Trim();
            Styles.Save();
            return (int)key;
        }

        /// <summary>
        /// Key of the distance of that total length and number of relay swimmers; an unknown one
        /// gets a new entry ("400" or "4x100"), an empty length 0.
        /// </summary>
        public int GetDistanceId(string distance, string nbOfRelays)
        {
            int dist, relays;
            int.TryParse(distance, NumberStyles.Integer, CultureInfo.InvariantCulture, out dist);
            int.TryParse(nbOfRelays, NumberStyles.Integer, CultureInfo.InvariantCulture, out relays);
            relays = Math.Max(relays, 1);
            foreach (MvvmExtCstDistance d in Distances.Values)
            {
                if (d.Distance.Value == dist && Math.Max(d.NbOfRelays.Value, 1) == relays)
                    return (int)Distances.GetKey(d);
            }
            if (string.IsNullOrWhiteSpace(distance))
                return 0;
            ulong key = NextFreeKey(Distances.Keys);
            MvvmExtCstDistance created = Distances.CreateItem(key);
            created.Distance.Value = dist;
            created.NbOfRelays.Value = relays;
            created.DistanceStr.Value = relays > 1 ? relays.ToString(CultureInfo.InvariantCulture) + "x" + (dist / relays).ToString(CultureInfo.InvariantCulture) : dist.ToString(CultureInfo.InvariantCulture);
            Distances.Save();
            return (int)key;
        }

        /// <summary>
        /// A new entry's key: the table's count, as the importers number their entries, or the
        /// next key above it that no entry holds.
        /// </summary>
        private static ulong NextFreeKey(System.Collections.Generic.ICollection<ulong> keys)
        {
            ulong key = (ulong)keys.Count;
            while (keys.Contains(key))
                key++;
            return key;
        }

        /// <summary>
        /// Heat text: with useHeatNames, the round's own name for that heat when it has one,
        /// otherwise the heat number.
        /// </summary>
        public string GetRoundTextFromHeatId(int roundId, int heatId, bool useHeatNames = false)
        {
            MvvmExtCstRound round;
            MvvmExtCstString heatName;
            if (useHeatNames && roundId >= 0 && heatId >= 0 && Rounds.TryGetValue((ulong)roundId, out round) && round != null &&
                round.TextMap.TryGetValue((ulong)heatId, out heatName) && heatName != null && !string.IsNullOrWhiteSpace(heatName.str.Value))
                return heatName.str.Value.Trim();
            return heatId.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Precision

        /// <summary>
        /// The meet's result precision (TimingParams.Precision "1/10" to "1/10000").
        /// </summary>
        public StPrecision GetRoundPrecisionEnum()
        {
            switch (TimingParams.Precision)
            {
                case "1/10": return StPrecision.DeciSec;
                case "1/1000": return StPrecision.Ms;
                case "1/10000": return StPrecision.Us100;
                default: return StPrecision.Cs;
            }
        }

        private string PrecisionDigits()
        {
            switch (TimingParams.Precision)
            {
                case "1/10": return "d";
                case "1/1000": return "dcm";
                case "1/10000": return "dcmd";
                default: return "dc";
            }
        }

        /// <summary>
        /// Format of a result time at the meet's precision, e.g. "~hh:mm:ss.dc" at "1/100".
        /// </summary>
        public string GetPrecisionString()
        {
            return "~hh:mm:ss." + PrecisionDigits();
        }

        /// <summary>
        /// Format of a time difference at the meet's precision, e.g. "s.dc" at "1/100".
        /// </summary>
        public string GetDeltaPrecisionString()
        {
            return "s." + PrecisionDigits();
        }
        #endregion

        protected override void OnDispose()
        {
            m_PoolConfig = null;
            m_Distances = null;
            m_Styles = null;
            m_Categories = null;
            m_Rounds = null;
            m_Status = null;
            m_Params = null;
            m_Records = null;
            GlobalsFT = null;
            base.OnDispose();
        }

        private void NotifyPropertiesChanged()
        {
            OnPropertyChanged("PoolConfig");
            OnPropertyChanged("Params");
        }
    }
}
