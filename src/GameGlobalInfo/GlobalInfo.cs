/*
 * Holds static game state that every scene reads and writes: the sound switch, the current game
 * state, the selected level, the per-type kill arrays, timer values and whether the player touches
 * ground. Static fields keep their values across scene loads but are not saved, except the maximum
 * level, which comes from PlayerPrefs.
 */
using UnityEngine;

namespace GameGlobalInfo
{
    public static class GlobalInfo
    {
        public enum enumGameState
        {
            Ingame = 0,
            LevelEnd = 1
        };

        public static bool hideBanner = false;

        public static bool isHeyzapFetch = false;
        public static bool isLeadbolt = true;

        public static bool soundFlag = true;

        public static enumGameState gameState = enumGameState.Ingame;

        public static int selLevelNo = 0;

        public static int[] swimmanKills = { 3, 5, 10, 0, 0 };
        public static int[] boatmanKills = { 2, 0, 0, 0, 0 };
        public static int[] yachtmanKills = { 0, 0, 3, 8, 0 };
        public static int[] beachmanKills = { 0, 3, 0, 0, 0 };
        public static int[] housemanKills = { 0, 0, 0, 0, 10 };

        public static float timeLimit = 15f;

        public static int initTimeLimit = 40;
        public static float currTimes = 0;

        /// <summary>
        /// PlayerPrefs returns 0 when "MaxLevel" has never been stored.
        /// </summary>
        public static int getMaxLevel()
        {
            return PlayerPrefs.GetInt("MaxLevel");
        }

        public static bool groundFlag = false;

        public static float shake = 0;

    }

}
