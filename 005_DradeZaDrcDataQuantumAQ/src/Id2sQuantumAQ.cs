using System;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// One PoolConfigOneLane record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstPoolConfigOneLane
	{
		int m_LeftModuleID { get; set; }
		int m_LaneID { get; set; }
		int m_RightModuleID { get; set; }
	}

	/// <summary>
	/// One OneContact record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstOneContact
	{
		bool m_Contact { get; set; }
	}

	/// <summary>
	/// One Category record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstCategory
	{
		string Category { get; set; }
		string CategoryAbbrev { get; set; }
	}

	/// <summary>
	/// One Competitor record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstCompetitor
	{
		string Name { get; set; }
		string SCBName1 { get; set; }
		string Nation { get; set; }
		string BirthYear { get; set; }
		int CategoryId { get; set; }
		int CompetitorId { get; set; }
		string Club { get; set; }
		string Handicap { get; set; }
	}

	/// <summary>
	/// One CompetitorsIds record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstCompetitorsIds
	{
		int CompetitorId { get; set; }
	}

	/// <summary>
	/// One CompOneHeat record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstCompOneHeat
	{
		IDrcMap<ulong, Id2sCstCompOneLane> LaneResults { get; }
		Id2sCstPoolConfig PoolConfig { get; }
		string HeatId { get; set; }
		int SortId { get; set; }
		int HeatStatus { get; set; }
		IDrcMap<string, Id2sCstString> Params { get; }
	}

	/// <summary>
	/// One CompOneLane record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstCompOneLane
	{
		IDrcArray<Id2sCstCompOneLap> Laps { get; }
		int CurrentLap { get; set; }
		IDrcMap<ulong, Id2sCstCompetitorsIds> CompetitorId { get; }
		int Lane { get; set; }
		int SortId { get; set; }
		int StatusId { get; set; }
		string LHandicap { get; set; }
	}

	/// <summary>
	/// One CompOneLap record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstCompOneLap
	{
		int Lap { get; set; }
		IDrcArray1D<uint> Time { get; }
		int Rank { get; set; }
		int SortId { get; set; }
	}

	/// <summary>
	/// One Distance record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstDistance
	{
		int Distance { get; set; }
		int NbOfRelays { get; set; }
		string DistanceStr { get; set; }
		string DistanceUnit { get; set; }
	}

	/// <summary>
	/// One IOSetupOneEntry record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstIOSetupOneEntry
	{
		string Name { get; set; }
		string IOType { get; set; }
		string IOComType { get; set; }
		string ComParam { get; set; }
		string PROFile { get; set; }
		string OUPFile { get; set; }
		int ActivateAtStartup { get; set; }
		IDrcMap<string, Id2sCstIOSetupParam> IOParams { get; }
		int LinkOn { get; set; }
	}

	/// <summary>
	/// One IOSetupParam record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstIOSetupParam
	{
		string IOType { get; set; }
		string Name { get; set; }
		string LanguageId { get; set; }
		string Value { get; set; }
		string DefaultValue { get; set; }
	}

	/// <summary>
	/// One PoolConfig record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstPoolConfig
	{
		int NbLanes { get; set; }
		int PoolLength { get; set; }
		IDrcMap<ulong, Id2sCstPoolConfigOneLane> Lanes { get; }
		IDrcMap<ulong, Id2sCstOneContact> LeftContacts { get; }
		IDrcMap<ulong, Id2sCstOneContact> RightContacts { get; }
		bool Ha1Left { get; set; }
		bool Ha2Left { get; set; }
		bool Ha1Right { get; set; }
		bool Ha2Right { get; set; }
		bool St1Left { get; set; }
		bool St2Left { get; set; }
		bool St1Right { get; set; }
		bool St2Right { get; set; }
		int StartContactCfg { get; set; }
		int StartFinishPlace { get; set; }
		int SamplingRate { get; set; }
	}

	/// <summary>
	/// One PoolEventsOnePulse record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstPoolEventsOnePulse
	{
		uint SeqID { get; set; }
		int Lap { get; set; }
		int InputID { get; set; }
		StTime TimeOfPulse { get; set; }
		bool Armed { get; set; }
		bool RealPulse { get; set; }
		bool TfTs { get; set; }
		int Status { get; set; }
		int LapInitial { get; set; }
	}

	/// <summary>
	/// One RecordEntry record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstRecordEntry
	{
		int idLen { get; set; }
		int IdStyle { get; set; }
		int idRec { get; set; }
		int idCat { get; set; }
		StTime Time { get; set; }
		IDrcArray<Id2sCstRecordLapTime> LapTimes { get; }
		IDrcArray<Id2sCstRecordLapDistance> LapDistances { get; }
		string Name { get; set; }
		string Place { get; set; }
		DateTime Date { get; set; }
	}

	/// <summary>
	/// One RecordLapDistance record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstRecordLapDistance
	{
		int LapDistance { get; set; }
	}

	/// <summary>
	/// One RecordLapTime record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstRecordLapTime
	{
		StTime LapTime { get; set; }
	}

	/// <summary>
	/// One Round record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstRound
	{
		string RoundName { get; set; }
		string OneRoundName { get; set; }
		string ShortRoundName { get; set; }
		IDrcArray1D<int> IdList { get; }
		int NBMaxRounds { get; set; }
		IDrcMap<ulong, Id2sCstString> TextMap { get; }
	}

	/// <summary>
	/// One ScheduleOneEntry record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstScheduleOneEntry
	{
		DateTime DateAndTime { get; set; }
		string RaceId { get; set; }
		int SortId { get; set; }
		int StyleId { get; set; }
		int CategoryId { get; set; }
		int DistanceId { get; set; }
		int RoundId { get; set; }
		IDrcMap<string, Id2sCstCompOneHeat> Heats { get; }
		string TitleScb { get; set; }
		string TitlePrint { get; set; }
		IDrcMap<string, Id2sCstString> Params { get; }
	}

	/// <summary>
	/// One SetupParam record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstSetupParam
	{
		string Name { get; set; }
		string LanguageId { get; set; }
		string Value { get; set; }
		string DefaultValue { get; set; }
	}

	/// <summary>
	/// One Status record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstStatus
	{
		string StatusDesc { get; set; }
		string StatusDescAbbrev { get; set; }
	}

	/// <summary>
	/// One String record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstString
	{
		string str { get; set; }
	}

	/// <summary>
	/// One Style record, as the D2 classes read and write it in the engine.
	/// </summary>
	public interface Id2sCstStyle
	{
		string Style { get; set; }
		string StyleAbbrev { get; set; }
	}

	/// <summary>
	/// A pool configuration held as a root of its file.
	/// </summary>
	public interface Id2oCstPoolConfig : Id2sCstPoolConfig, IDrcUpdatableObject
	{
	}
}
