/*
 * Difficulty levels, nested in GameAttributeComplexList, that set how many advantages and
 * disadvantages a game gets.
 */
using CommonLib;
using System.Windows;
using System.Windows.Forms;

namespace ProvisioningLib
{
    public partial class GameAttributeComplexList
    {
        public enum GameLevel
        {
            EASY,
            MEDIUM,
            HARD,
            EXPERT
        };
    }
}
