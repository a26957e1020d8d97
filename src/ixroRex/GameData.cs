/*
 * Keeps the player's progress and shared settings in PlayerPrefs and hands out parsed levels.
 * LoadData and SaveData move the three progress fields to and from storage. WinLevel changes those
 * fields only in memory, so SaveData must follow it for the change to persist. Level layouts are
 * loaded once into a static cache shared by all instances. LevelData is a second level record
 * built from a LevelData2, with its own copy of the play-state methods.
 */
using System.Collections.Generic;
using UnityEngine;
using ixroRex;

namespace ixroRex
{
    public class GameData
    {
        /// <summary>
        /// GetIslandNumber groups levels into islands of this size.
        /// </summary>
        public static readonly int levelPerIsland = 10;
        public static string captionFacebook = "Bee Of King";
        public static string descriptionFacebook = "Let's relax with Bee Of King";
        public static string imageFacebook = string.Empty;
        public static string linkFacebook = "https://google.com";

        public static string facebookInviteFriendTitle = "Bee Of King";
        public static string facebookInviteFriendDescription = "Let's relax with Bee Of King";

        public static int playTestLevel = 1;

        //LevelData 
        public int lastUnlockMapNode = 1;
        public int currentPlayingMapNode = 1;
        public int highScore = 0;

        /// <summary>
        /// Each set writes straight to PlayerPrefs; reads return an empty string until a value has
        /// been saved.
        /// </summary>
        public static string loginedUserToken
        {
            get
            {
                return PlayerPrefs.GetString("_loginedUserToken___", string.Empty);
            }
            set
            {
                PlayerPrefs.SetString("_loginedUserToken___", value);
            }
        }

        public void LoadData()
        {
            // On first run the defaults apply: node 1 is unlocked and playing, and the high score
            // is 0.
            lastUnlockMapNode = PlayerPrefs.GetInt("___lastUnlockMapNode", 1);
            currentPlayingMapNode = PlayerPrefs.GetInt("___currentPlayingMapNode", 1);
            highScore = PlayerPrefs.GetInt("___HighScore", 0);
        }

        public void SaveData()
        {
            PlayerPrefs.SetInt("___lastUnlockMapNode", lastUnlockMapNode);
            PlayerPrefs.SetInt("___currentPlayingMapNode", currentPlayingMapNode);
            PlayerPrefs.SetInt("___HighScore", highScore);
        }

        /// <summary>
        /// Fills in nodeStatus, and also star for every node except the last unlocked one, whose
        /// star stays as the caller passed it. A saved star of 0 means the node was never won, so
        /// it is reported as not yet unlocked.
        /// </summary>
        public void GetCurrentMapNodeInfo(int mapNodeLevel, ref int star,ref EnumManager.NodeStatus nodeStatus)
        {
            if (mapNodeLevel == this.lastUnlockMapNode)
            {
                nodeStatus = EnumManager.NodeStatus.lastUnlock;
                return;
            }

            star = PlayerPrefs.GetInt("___mapNodeLevel_" + mapNodeLevel.ToString() + "_star", 0);

            if (star == 0)
            {
                nodeStatus = EnumManager.NodeStatus.notYetUnlock;
                return;
            }

            nodeStatus = EnumManager.NodeStatus.unlocked;
        }

        /// <summary>
        /// Maps moves left to stars: above 20 gives 3, 11 to 20 gives 2, and anything lower gives
        /// 1; for example, 15 gives 2.
        /// </summary>
        public int GetWinStar(int remainingPop)
        {
            int star = 1;

            if (remainingPop > 20)
            {
                star = 3;
            }
            else if (remainingPop > 10)
            {
                star = 2;
            }
            return star;
        }

        /// <summary>
        /// Stores this win's star count for the current node, replacing any earlier one, and
        /// unlocks the next node only when the newest unlocked node was the one won.
        /// </summary>
        public void WinLevel(int remainingPop)
        {
            int star = GetWinStar(remainingPop);
            PlayerPrefs.SetInt("___mapNodeLevel_" + currentPlayingMapNode.ToString() + "_star", star);
            if (currentPlayingMapNode == lastUnlockMapNode)
            {
                lastUnlockMapNode++;
            }
        }

        /// <summary>
        /// Ceiling division by levelPerIsland, never below 1: level 10 gives 1, level 11 gives 2,
        /// and level 0 gives 0, which is raised to 1.
        /// </summary>
        private int GetIslandNumber(int level)
        {
            int island = level / GameData.levelPerIsland;
            if ((level % GameData.levelPerIsland) != 0)
            {
                island += 1;
            }
            if (island < 1)
            {
                island = 1;
            }
            return island;
        }

        /// <summary>
        /// Static, so every GameData instance shares one cache keyed by level number.
        /// </summary>
        private static Dictionary<int, LevelData2> _levelData;
        /// <summary>
        /// Parses a level file on its first request and returns the same object afterwards, so
        /// progress stored on it carries over between requests until Restart is called.
        /// </summary>
        public LevelData2 GetLevelData(int iLevel)
        {
            if (_levelData == null)
            {
                _levelData = new Dictionary<int, LevelData2>();
            }
            if (_levelData.ContainsKey(iLevel) == false)
            {
                var lv = new LevelData2();
                // The level number as a string is the resource name, so 12 loads
                // Levels/LevelDefination/12.
                lv.LoadLevel(iLevel + string.Empty);
                lv.level = iLevel;
                _levelData.Add(iLevel, lv);
            }
            return _levelData[iLevel];
        }

        /// <summary>
        /// Builds a LevelData from a parsed LevelData2, copying size, tiles, moves and boss health,
        /// and keeps a link back to the source.
        /// </summary>
        private LevelData LoadALevel(int level)
        {
            var levelData = new LevelData2();
            levelData.LoadLevel(playTestLevel + "");

            var lv = new LevelData();
            lv.totalCol = levelData.totalCol;
            lv.totalRow = levelData.totalRow;
            lv.avalibleTiles = levelData.validTile;
            lv.bossHp = levelData.bossHp;
            lv.currentBossHp = levelData.bossHp;
            lv.gamePlayType = EnumManager.GamePlayType.Type03;
            lv.isBossLevel = levelData.bossHp > 0;
            lv.level = level;
            lv.mechanics = string.Empty;
            lv.remainMoves = levelData.totalMove;
            lv.totalMoves = levelData.totalMove;
            // ToRequireTile returns new targets, so progress on this LevelData is kept apart from
            // the LevelData2's own.
            lv.requireTile = levelData.ToRequireTile();
            lv.levelData2 = levelData;
            return lv;
        }

        /// <summary>
        /// Returns the cached level for currentPlayingMapNode.
        /// </summary>
        public LevelData2 currentLevelData
        {
            get
            {
                return GetLevelData(currentPlayingMapNode);
            }
        }

    }

    /// <summary>
    /// Play-state record for a level: Restart copies the totals into remainMoves and currentBossHp,
    /// and targets are RequireTile objects.
    /// </summary>
    public class LevelData
    {
        public LevelData2 levelData2;
        public int level;
        public EnumManager.GamePlayType gamePlayType;
        public int totalMoves;
        public int remainMoves;
        public string mechanics;
        public string background;
        public int bossHp;
        public int currentBossHp;
        public bool isBossLevel;

        public List<EnumManager.EmotionType> avalibleTiles = new List<EnumManager.EmotionType>();
        public List<RequireTile> requireTile = new List<RequireTile>();// thu thập theo level
        public int totalRow = 8;
        public int totalCol = 8;

        public void Restart()
        {
            this.currentBossHp = this.bossHp;
            this.remainMoves = this.totalMoves;
            for (int i = 0; i < this.requireTile.Count; i++)
            {
                this.requireTile[i].collectedTile = 0;
            }
        }

        public RequireTile GetRequireTile(EnumManager.EmotionType type)
        {
            for (int i = 0; i < this.requireTile.Count; i++)
            {
                if (this.requireTile[i].tileType == type)
                {
                    return this.requireTile[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Clamps the collected count at the goal, the same way LevelData2.CollectTile does.
        /// </summary>
        public void CollectTile(EnumManager.EmotionType type, int number)
        {
            RequireTile rTile = this.GetRequireTile(type);
            rTile.collectedTile += number;
            if (rTile.collectedTile > rTile.requireTile)
            {
                rTile.collectedTile = rTile.requireTile;
            }
        }

        /// <summary>
        /// True when every target is done; an empty list counts as complete.
        /// </summary>
        public bool isLevelComplted
        {
            get
            {
                for (int i = 0; i < this.requireTile.Count; i++)
                {
                    if (this.requireTile[i].remain > 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void HitBoss(int dam)
        {
            this.currentBossHp -= dam;
            if (currentBossHp < 0)
            {
                currentBossHp = 0;
            }
        }

        /// <summary>
        /// True at zero health, the floor that HitBoss clamps to.
        /// </summary>
        public bool isBoosDeath
        {
            get
            {
                return currentBossHp < 1;
            }
        }
    }
}
