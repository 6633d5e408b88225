/*
 * Keeps a grid of squares as a list of rows, each row a list of Square, indexed [row][column].
 * CreateBoard builds the grid, and GetSquare, GetAllUnits and Remove read or change it afterwards.
 * IsGameEnding checks the end conditions against Work's year and season and against BattleResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using static ProvisioningLib.Utility;

namespace ProvisioningLib
{
    public class GameBoard
    {
        /// <summary>
        /// Rows can end up with different lengths after Remove, so code reading a row should check
        /// that row's own Count, as GetSquare does.
        /// </summary>
        public List<List<Square>> Squares;

        public GameBoard()
        {
            Squares = new List<List<Square>>();
        }

        // copy constructor
        public GameBoard(GameBoard aFrom)
        {
            // Only the row lists are new; the Square objects are shared with the source board, so
            // changing a square's mUnit shows on both boards.
            Squares = new List<List<Square>>();

            // A null source, or a source with null Squares, gives an empty board.
            if (aFrom?.Squares != null)
            {
                foreach (List<Square> sqRow in aFrom.Squares)
                {
                    List<Square> s1 = new List<Square>();

                    foreach (Square sq1 in sqRow)
                    {
                        s1.Add(sq1);
                    }

                    Squares.Add(s1);
                }
            }
        }

        public void CreateBoard(int aNumRows, int aNumCols, AtlantisScenarioItem aScenario,
            Func<CommodityList, bool, Side, Unit.UnitType> aDetermineUnit)
        {
            // Throws away any existing grid; square (i, j) is created at row i and column j with
            // no unit.
            Squares = new List<List<Square>>();

            for (int i = 0; i < aNumRows; ++i)
            {
                List<Square> s1 = new List<Square>();
                Squares.Add(s1);

                for (int j = 0; j < aNumCols; ++j)
                {
                    s1.Add(new Square(i, j, null));
                }
            }

            // testing
            for (int i = 0; i < 3; ++i)
            {
                CommodityList cl = new CommodityList();
                // The callback gets an empty CommodityList and chooses the unit type; the same
                // list then goes into the Unit.
                Unit.UnitType unitType = aDetermineUnit(cl, true, Side.WHITE);

                // Puts a WHITE unit in column 0 of rows 0 to 2, at points (150,150), (300,300) and
                // (450,450); a board with fewer than 3 rows or no columns throws here.
                Squares[i][0].mUnit = new Unit(new Point((i + 1) * 150, (i + 1) * 150), new Point(0, 0), unitType,
                    Unit.Area.LOCAL, cl, Side.WHITE);
            }
        }

        /// <summary>
        /// Conditions are checked in list order and the first fulfilled one is returned; if none is
        /// fulfilled the result is NONE with a null reason.
        /// </summary>
        public bool IsGameEnding(List<GameEndType> aEndConditions, out GameEndType aEndType, out string reason)
        {
            foreach (GameEndType ge in aEndConditions)
            {
                if (FulfilledEndCondition(ge, out reason))
                {
                    aEndType = ge;
                    return true;
                }
            }

            reason = null;
            aEndType = GameEndType.NONE;

            return false;
        }

        public List<Unit> GetAllUnits()
        {
            List<Unit> res = new List<Unit>();
            foreach (List<Square> sqRow in Squares)
            {
                foreach (Square sq in sqRow)
                {
                    if (sq.mUnit != null)
                        res.Add(sq.mUnit);
                }
            }

            return res;
        }

        private bool FulfilledEndCondition(GameEndType geType, out string reason)
        {
            reason = null;

            switch (geType)
            {
                case GameEndType.SEASON_OVER:
                    if (IsFinalSeasonOver())
                    {
                        reason = "Season over.";
                        return true;
                    }

                    return false;

                // WAR_LOST never ends the game here.
                case GameEndType.WAR_LOST:
                    return false;

                case GameEndType.CAMPAIGN_WON:
                    if (BattleResult == TriState.SUCCESS)
                    {
                        reason = "We won the " + Work.mYear + " campaign!";
                        return true;
                    }

                    return false;

                case GameEndType.CAMPAIGN_INCONCLUSIVE:
                    if (BattleResult == TriState.FAIL)
                    {
                        reason = "The " + Work.mYear + " campaign ended inconclusively.";
                        return true;
                    }

                    return false;

                default:
                    return false;
            }
        }

        private bool IsFinalSeasonOver()
        {
            // In mAlternateYear the final season is 2; in any other year it is season 3.
            return Work.mYear == mAlternateYear ? Work.mSeason == 2 : Work.mSeason == 3;
        }

        /// <summary>
        /// Returns null instead of throwing when the row or column is out of range.
        /// </summary>
        public Square GetSquare(int sqRow, int sqCol)
        {
            if ((sqRow < 0) || (sqRow >= Squares.Count))
                return null;

            List<Square> colList = Squares[sqRow];

            if ((sqCol < 0) || (sqCol >= colList.Count))
                return null;

            return colList[sqCol];
        }

        public void Remove(Square aSq)
        {
            foreach (List<Square> sLst in Squares)
            {
                foreach (Square sq in sLst)
                {
                    if (sq == aSq)
                    {
                        sLst.Remove(aSq);
                        // Leaving the inner loop right after Remove is required, because changing
                        // a list while it is being enumerated throws; only the first match in each
                        // row is removed.
                        break;
                    }
                }
            }
        }
    }
}
