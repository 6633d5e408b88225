/*
 * Splits a unit list into runs of consecutive units that share a type, keeping only runs of two or
 * more. Each run records its units' positions in that list and is flagged as offense when its type
 * is TANK or ARTY. A grouping can map its type to a WPF brush, and ContainsIndex checks whether an
 * index already belongs to another grouping in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ProvisioningLib
{
    public class UnitGrouping
    {
        public Unit.UnitType GroupType;
        public List<int> UnitIndexes;
        public bool IsOffense;

        /// <summary>
        /// The default grouping has type ANY, no indexes and is not offense.
        /// </summary>
        public UnitGrouping()
        {
            GroupType = Unit.UnitType.ANY;
            UnitIndexes = new List<int>();
            IsOffense = false;
        }

        public UnitGrouping(Unit.UnitType aUType, List<int> aUnitIndexes, bool aIsOffense)
        {
            GroupType = aUType;
            UnitIndexes = new List<int>();
            // Copies the given indexes into a new list, so later changes to the caller's list
            // don't alter this grouping.
            UnitIndexes.AddRange(aUnitIndexes);
            IsOffense = aIsOffense;
        }

        public override string ToString()
        {
            return "GroupType=" + GroupType + ", UnitIndexes=[" + UnitIndexes.Count + "], IsOffense=" + IsOffense;
        }

        public static List<UnitGrouping> Load(List<Unit> aUnits)
        {
            List<UnitGrouping> retVal = new List<UnitGrouping>();
            UnitGrouping ug = null;
            for (int i = 0; i < aUnits.Count; i++)
            {
                Unit u = aUnits[i];
                // A new run starts at the first unit and whenever the type differs from the
                // previous unit, so types INF, INF, TANK, INF give runs [0,1], [2] and [3].
                if (ug == null || u.UType != ug.GroupType)
                {
                    if (ug != null)
                    {
                        retVal.Add(ug);
                    }
                    bool isOff = u.UType == Unit.UnitType.TANK || u.UType == Unit.UnitType.ARTY;
                    ug = new UnitGrouping(u.UType, new List<int>() { i }, isOff);
                }
                else
                {
                    ug.UnitIndexes.Add(i);
                }
            }

            // The loop only stores a run when the next one starts, so the last run is added here.
            if (ug != null && ug.UnitIndexes.Count > 0)
            {
                retVal.Add(ug);
            }

            // Walks backwards so RemoveAt never shifts entries not yet visited; in the example
            // only [0,1] survives.
            for (int i = retVal.Count - 1; i >= 0; i--)
            {
                if (retVal[i].UnitIndexes.Count < 2)
                {
                    retVal.RemoveAt(i);
                }
            }

            return retVal;
        }

        public Brush ToMediaBrush()
        {
            switch (GroupType)
            {
                case Unit.UnitType.ARTY:
                    return Brushes.Red;
                case Unit.UnitType.AIR:
                    return Brushes.Brown;
                case Unit.UnitType.INF:
                    return Brushes.Green;
                case Unit.UnitType.RECON:
                    return Brushes.Purple;
                case Unit.UnitType.TANK:
                    return Brushes.Blue;
                case Unit.UnitType.SPY:
                    return Brushes.Brown;
                case Unit.UnitType.SHIP:
                    return Brushes.Brown;
            }
            // Types with no case, such as ANY, fall back to pink.
            return Brushes.Pink;
        }

        public static bool ContainsIndex(int aIdx, UnitGrouping ug, List<UnitGrouping> aGroupings)
        {
            foreach (UnitGrouping oug in aGroupings)
            {
                // Skips ug itself so a grouping doesn't match its own indexes; when ug is null,
                // every grouping is checked.
                if (ug != null && oug == ug)
                {
                    continue;
                }
                // A negative index is never reported as contained.
                if ((aIdx >= 0) && oug.UnitIndexes.Contains(aIdx))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
