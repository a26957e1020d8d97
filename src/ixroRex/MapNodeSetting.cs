/*
 * Plain data for a chapter map: its sprite, vertical position and number, plus a bounding box and
 * stage number for each node.
 */
using System.Collections.Generic;
using UnityEngine;
using ixroRex;

namespace ixroRex
{
    public class ChapterData
    {
        public string spriteName;
        public float posY;
        public int chapter;
        public List<ChapterNodeData> lstNodeData = new List<ChapterNodeData>();
    }

    public class ChapterNodeData
    {
        public float left;
        public float right;
        public float top;
        public float bottom;
        public int stage;
    }
}
