/*
 * Wraps a placed piece so board code can ask for its position and what it allows. row and col read
 * and write straight through to emotionScr, so both need it set; only DestroyMe checks it for
 * null. CanPop looks at the piece type, while CanExplore looks at both type and status.
 */
using UnityEngine;
using ixroRex;

namespace ixroRex
{
    public class Cell
    {
        public EmotionScr emotionScr;
        public int row
        {
            get { return emotionScr.row; }
            set { emotionScr.row = value; }
        }

        public int col
        {
            get { return emotionScr.col; }
            set { emotionScr.col = value; }
        }

        /// <summary>
        /// Compares only row and col, so two different cells at the same place count as equal.
        /// </summary>
        public bool IsSamePositionInList(Cell cell)
        {
            if (this.row == cell.row && this.col == cell.col)
            {
                return true;
            }
            return false;
        }

        public bool IsObstacle()
        {
            switch (emotionScr.emotionType)
            {
                case EnumManager.EmotionType.Obstacle_1:
                case EnumManager.EmotionType.Obstacle_2:
                case EnumManager.EmotionType.Obstacle_3:
                    return true;
            }
            return false;
        }

        public bool IsBottle()
        {
            switch (emotionScr.emotionType)
            {
                case EnumManager.EmotionType.Type_Bottle:
                    return true;

            }
            return false;
        }

        /// <summary>
        /// False for the three obstacle types and for bottles; every other type, including Null,
        /// may pop.
        /// </summary>
        public bool CanPop()
        {
            if (IsObstacle() == true)
            {
                return false;
            }

            if (IsBottle() == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs a real type and Normal status; a piece in any other status is refused even if it
        /// could pop.
        /// </summary>
        public bool CanExplore()
        {
            if (emotionScr.emotionType == EnumManager.EmotionType.Null)
            {
                return false;
            }

            if (emotionScr.emotionStatus != EnumManager.EmotionStatus.Normal)
            {
                return false;
            }

            return true;
        }

        public void DestroyMe()
        {
            if (emotionScr != null)
            {
                Utility.DestroyPrefab(emotionScr.gameObject);
            }
        }
    }
}
