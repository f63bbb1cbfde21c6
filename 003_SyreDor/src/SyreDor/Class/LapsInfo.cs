/*
 * Builds and queries a table of lap entries for one heat from its race distance and pool
 * configuration. Entry 0 stands for the start, and each later entry is a lap end with its
 * cumulative distance, side, per-side number and relay flags. FillLapsList must run before any
 * query, either directly or through the heat constructor. It clears and rebuilds LapList, taking
 * the entry count from DetermineNbOfLaps, distances from GetDistanceFromLap and sides from
 * DetermineStartSide and DetermineLapSide, then numbers entries per side and marks relay leg
 * boundaries. The query methods find entries by index, distance, or side plus per-side number, and
 * return null or false when nothing matches.
 */
using SyreDor.DataAccess;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreDor.Class
{
    public class LapsInfo
    {
        private List<OneLapInfo> m_Laps; 

        #region Constructor

        public LapsInfo() { }

        public LapsInfo(MvvmExtCstCompOneHeat heat)
        {
            if (heat != null)
            {
                FillLapsList(heat);
            }
        }

        #endregion

        #region Properties

        public List<OneLapInfo> LapList => m_Laps ?? (m_Laps = new List<OneLapInfo>());

        /// <summary>
        /// Entry 0 is skipped, and FillLapsList clears the flag on the last entry, so only swimmer
        /// changes before the finish make this true.
        /// </summary>
        public bool IsRaceRelay
        {
            get
            {
                for (int i = 1; i < LapList.Count; i++)
                {
                    if (LapList[i].IsRelaySwimmerChange)
                        return true;
                }
                return false;
            }
        }
        #endregion

        #region Public Methods

        public OneLapInfo GetNextLapForMySide(HASide side, int currentSideLap)
        {
            // Matches on the per-side counter set by FillLapsList, so currentSideLap 2 on the Left
            // finds the third entry whose side is Left.
            return LapList.FirstOrDefault(p => p.Side == side && p.LapNbForSide == (currentSideLap + 1));
        }

        public OneLapInfo GetPrevLapForMySide(HASide side, int currentSideLap)
        {
            // The Lap != 0 filter keeps the start entry out of the result, since it also carries
            // LapNbForSide 0.
            return LapList.FirstOrDefault(p => p.Side == side && p.LapNbForSide == (currentSideLap - 1) && p.Lap != 0);
        }

        public OneLapInfo GetLapInfoFromDistance(int distance)
        {
            return LapList.FirstOrDefault(p => p.Distance == distance);
        }

        public OneLapInfo GetNextLap(int lap)
        {
            return GetLapInfo(lap + 1);
        }

        public OneLapInfo GetPrevLap(int lap)
        {
            // Lap 1 has no previous lap here, so the start entry at index 0 is never returned.
            if (lap <= 1)
                return null;

            return GetLapInfo(lap - 1);
        }

        public bool IsRelayPF(int lap)
        {
            var lapInfo = LapList.FirstOrDefault(p => p.Lap == lap);

            return lapInfo != null && lapInfo.IsRelay;
        }

        // Warning, lapForThisSide is the index of the swimmer being at this side (not necessarily the end of lap nb for this side).
        public bool IsRelayPF(HASide side, int lapForThisSide)
        {
            var lapInfo = LapList.FirstOrDefault(p => p.LapNbForSide == lapForThisSide && p.Side == side);

            return lapInfo?.IsRelay ?? false;
        }

        public bool IsRelaySwimmerChange(int lap)
        {
            var lapInfo = LapList.FirstOrDefault(p => p.Lap == lap);

            return lapInfo?.IsRelaySwimmerChange ?? false;
        }

        public int GetNbOfLaps(HASide side = HASide.None)
        {
            // With no side given, the count excludes the start entry; for example, five entries
            // give 4 laps.
            if (side == HASide.None)
                return LapList.Count - 1;
            else
                return LapList.Count(p => p.Side == side && p.Lap != 0);
        }

        public int GetNbOfRelays(HASide side)
        {
            // The final leg adds 1 because FillLapsList clears the swimmer-change flag on the last
            // entry. For 4 x 50 m in a 50 m pool, laps 1 to 3 are flagged, giving 3 + 1 = 4.
            if (side == HASide.None)
                return LapList.Count(p => p.IsRelaySwimmerChange && p.Lap != 0) + 1;
            else
                return LapList.Count(p => p.Side == side && p.IsRelaySwimmerChange && p.Lap != 0) + 1;
        }

        public OneLapInfo GetLastLapForSide(HASide side)
        {
            // This can return the start entry when no later entry has that side, and null when the
            // list is empty.
            return LapList.LastOrDefault(p => p.Side == side);
        }

        public OneLapInfo GetFinishLapInfo()
        {
            return LapList.LastOrDefault();
        }

        public OneLapInfo GetLapInfo(int lapIndex)
        {
            // Entries are appended in lap order, so the list index equals Lap; an index outside
            // the list returns null.
            if (lapIndex >= 0 && LapList.Count > lapIndex)
                return LapList[lapIndex];
            else
                return null;
        }

        public OneLapInfo GetLapInfo(HASide haside, int lapForThisSide)
        {
            return LapList.FirstOrDefault(p => p.LapNbForSide == lapForThisSide && p.Side == haside);
        }

        public int FillLapsList(MvvmExtCstCompOneHeat heat)
        {
            // A null heat leaves LapList unchanged.
            if (heat == null)
                return 0;

            // The distance definition is looked up in the current meet's distances by the parent
            // race's DistanceId.
            var distance = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances[(ulong)heat.GetRaceParent().DistanceId.Value];

            return FillLapsList(distance, heat.MyPoolConfig);
        }


        /// <summary>
        /// Converts a lap number into the cumulative distance at its end. With one harness, laps
        /// are counted every two lengths, offset by one length when the number of lengths is odd.
        /// For 150 m in a 50 m pool, lap 1 is 50 and lap 2 is 150. With two harnesses, every length
        /// counts, so lap 3 of a 50 m pool is 150.
        /// </summary>
        public int GetDistanceFromLap(MvvmExtCstDistance distance, MvvmExtCstPoolConfig poolConfig, int lap)
        {
            int dist = distance.Distance.Value;
            int poolLength = poolConfig.PoolLength.Value;

            #region - Vars -
            int nbOfHarmonExpected = dist / poolLength;

            bool isOnePoolHarnOnFinishWall = poolConfig.IsOneHarnessCfg && nbOfHarmonExpected % 2 == 0;
            #endregion

            if (isOnePoolHarnOnFinishWall)
            {
                return lap * poolLength * 2;
            }
            else if (poolConfig.IsOneHarnessCfg)
            {
                return ((lap - 1) * poolLength * 2) + poolLength;
            }
            else //2 harnesses
            {
                return lap * poolLength;
            }
        }

        /// <summary>
        /// The return value is always 0; the result is the rebuilt LapList.
        /// </summary>
        public int FillLapsList(MvvmExtCstDistance distance, MvvmExtCstPoolConfig poolConfig)
        {
            var nbOfLaps = DetermineNbOfLaps(distance, poolConfig);
            int relayNbCfg = distance.NbOfRelays.Value;
            LapList.Clear();
            // Entry 0 represents the start: distance 0, per-side number 0, and the start side.
            LapList.Add(new OneLapInfo());
            LapList[0].Distance = 0;
            LapList[0].LapNbForSide = 0;
            LapList[0].Side = DetermineStartSide(distance, poolConfig);
            LapList[0].IsRelay = poolConfig.IsPF(LapList[0].Side);

            for (int i = 1; i < nbOfLaps; i++)
            {
                var lapInfo = new OneLapInfo();

                lapInfo.Lap = i;
                lapInfo.Distance = GetDistanceFromLap(distance, poolConfig, i);
                lapInfo.Side = DetermineLapSide(distance, poolConfig, i);

                LapList.Add(lapInfo);
            }

            int lastMainLap = 0;
            int lastMainLapP = 0;
            // Left entries and all other entries keep separate counters. For 200 m in a 50 m pool,
            // starting Left with two harnesses, sides run Right, Left, Right, Left and the numbers
            // run 1, 1, 2, 2.
            for (int i = 1; i < LapList.Count; i++)
            {
                OneLapInfo lapInfo = LapList[i];

                if (lapInfo != null)
                {
                    if (lapInfo.Side == HASide.Left)
                    {
                        lastMainLap++;
                        lapInfo.LapNbForSide = lastMainLap;
                    }
                    else
                    {
                        lastMainLapP++;
                        lapInfo.LapNbForSide = lastMainLapP;
                    }
                }
            }

            // Fill Relays Part
            if (relayNbCfg > 1)
            {
                // Each leg is an equal share of the distance. An entry whose distance is a
                // multiple of the leg length ends a leg.
                int relayDistance = distance.Distance.Value / relayNbCfg;
                int relaySeq = 1;

                for (int i = 1; i < LapList.Count; i++)
                {
                    OneLapInfo lapInfo = LapList[i];

                    if (lapInfo != null)
                    {
                        // RelaySeq is assigned before the increment, so the entry that ends leg n
                        // still carries n. In 4 x 50 m, laps 1 to 4 get 1 to 4.
                        lapInfo.RelaySeq = relaySeq;

                        if (lapInfo.Distance % relayDistance == 0)
                        {
                            if (poolConfig.IsPF(lapInfo.Side))
                            {
                                lapInfo.IsRelay = true;
                            }

                            lapInfo.IsRelaySwimmerChange = true;

                            relaySeq++;
                        }
                    }
                }
            }

            // The finish entry never reports a relay or a swimmer change, even when its distance
            // ends the last leg.
            LapList.Last().IsFinish = true;
            LapList.Last().IsRelay = false;  //no reporting for last lap
            LapList.Last().IsRelaySwimmerChange = false;

            return 0;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A null race yields 0 entries.
        /// </summary>
        private int DetermineNbOfLaps(MvvmExtCstScheduleOneEntry race)
        {
            if (race == null)
                return 0;

            var distance = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances[(ulong)race.DistanceId.Value];

            return DetermineNbOfLaps(distance, race.MyPoolConfig);
        }

        /// <summary>
        /// Returns the entry count including the start entry, and never less than 2. With two
        /// harnesses, 200 m in a 50 m pool gives 4 + 1 = 5. With one harness, (200 + 50) / 50 / 2 =
        /// 2, plus 1 gives 3. A distance shorter than the counting unit still yields one lap plus
        /// the start.
        /// </summary>
        private int DetermineNbOfLaps(MvvmExtCstDistance dist, MvvmExtCstPoolConfig poolConfig)
        {
            int distLen = dist.Distance.Value;
            int poolLength = poolConfig.GetPoolLength();
            int nbOfLaps = 0;

            if (poolConfig.IsOneHarnessCfg)
                nbOfLaps = (distLen + poolLength) / poolLength / 2;
            else
                nbOfLaps = distLen / poolLength;

            if (nbOfLaps == 0)
                nbOfLaps++;

            nbOfLaps++;

            return nbOfLaps;
        }

        private HASide DetermineStartSide(MvvmExtCstDistance dist, MvvmExtCstPoolConfig poolConfig)
        {
            int nbOfLaps = DetermineNbOfLaps(dist, poolConfig);

            switch (poolConfig.GetStartFinishPlace())
            {
                case StartFinishPlaceEnum.AllStartLeft: return HASide.Left;
                case StartFinishPlaceEnum.AllStartRight: return HASide.Right;

                // One length finishes on the opposite wall, so it starts Right. A distance that is
                // a multiple of two lengths returns to its start wall, so it starts Left. For a 50
                // m pool, 100 m starts Left and 150 m starts Right.
                case StartFinishPlaceEnum.AllFinishesLeft:
                    if (dist.Distance.Value == poolConfig.GetPoolLength())
                        return HASide.Right;
                    else if ((dist.Distance.Value % (poolConfig.GetPoolLength() * 2)) == 0)
                        return HASide.Left;
                    else
                        return HASide.Right;

                case StartFinishPlaceEnum.AllFinishesRight:
                    if (dist.Distance.Value == poolConfig.GetPoolLength())
                        return HASide.Left;
                    else if ((dist.Distance.Value % (poolConfig.GetPoolLength() * 2)) == 0)
                        return HASide.Right;
                    else
                        return HASide.Left;

                // Any other placement gives None, and FillLapsList then numbers such entries with
                // the Right-side counter.
                default: return HASide.None;
            }
        }

        private HASide DetermineLapSide(MvvmExtCstScheduleOneEntry race, int lapIndex)
        {
            // A null race falls back to the Left side.
            if (race == null)
                return HASide.Left;

            var distance = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances[(ulong)race.DistanceId.Value];

            return DetermineLapSide(distance, race.MyPoolConfig, lapIndex);
        }

        // Lap start from 1
        private HASide DetermineLapSide(MvvmExtCstDistance dist, MvvmExtCstPoolConfig poolConfig, int lapIndex)
        {
            if (lapIndex == 0)
                return DetermineStartSide(dist, poolConfig);

            // With one harness, every lap after the start gets the configured harness side.
            if (poolConfig.IsOneHarnessCfg)
                return poolConfig.OneHarnessCfgSide;

            HASide startSide = DetermineStartSide(dist, poolConfig);

            // With two harnesses, sides alternate from the start side. Starting Left, lap 1 is
            // Right and lap 2 is Left.
            if (lapIndex % 2 == 0)
                return startSide;
            else
                return (startSide == HASide.Left) ? HASide.Right : HASide.Left;
        }
        #endregion
    }
    #region OneLapInfo

    public class OneLapInfo
    {
        /// <summary>
        /// The lap number, equal to the entry's index in LapList; 0 marks the start entry.
        /// </summary>
        public int Lap { get; set; }

        public HASide Side { get; set; } //Start Side of this Lap

        /// <summary>
        /// The position of this entry among the entries sharing its side, counted from 1; the start
        /// entry has 0.
        /// </summary>
        public int LapNbForSide { get; set; }

        /// <summary>
        /// Set only where poolConfig.IsPF holds for the entry's side: at the start, or where a
        /// relay leg ends before the finish.
        /// </summary>
        public bool IsRelay { get; set; }

        public bool IsRelaySwimmerChange { get; set; }

        public bool IsFinish { get; set; }

        /// <summary>
        /// The relay leg this entry belongs to, counted from 1; it stays 0 when the race has fewer
        /// than two relays.
        /// </summary>
        public int RelaySeq { get; set; }

        /// <summary>
        /// The cumulative distance at the end of this lap, 0 for the start entry.
        /// </summary>
        public int Distance { get; set; }
    }

    #endregion
}
