using UnityEngine;

namespace ixroRex
{
    /// <summary>
    /// Edges of an area in world units; Width and Height are positive while right is past left and
    /// top above bottom.
    /// </summary>
    public class Rect2
    {
        public float left;
        public float right;
        public float top;
        public float bottom;

        public Rect2(float left, float right, float top, float bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public float Width
        {
            get { return right - left; }
        }

        public float Height
        {
            get { return top - bottom; }
        }
    }
}
