/*
 * Pairs a score with a nickname.
 */
using UnityEngine;
using ixroRex;

namespace ixroRex
{
    public class TopData
    {
        public int score;
        public string nick;
    }
}
