/*
 * Holds a single grid position as a row and a column.
 */
using UnityEngine;
using ixroRex;

namespace ixroRex
{
    public class MechanicData
    {
        public int row;
        public int col;
    }
}
