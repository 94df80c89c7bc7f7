/*
 * List of chart points that Bar draws in order.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace ZenmeVel.graphStructures
{
    public class Serie : List<PointInGraph>
    {
        public Serie() : base()
        { }

        /// <summary>
        /// Each value becomes a point with an empty label, X set to the value truncated to int and
        /// Y set to the value, e.g. 3.7 gives X 3 and Y 3.7; a null list leaves the Serie empty.
        /// </summary>
        public Serie(List<double> vals, Brush _color)
        {
            if (vals != null)
            {
                foreach (double v in vals)
                {
                    Add(new PointInGraph("", (int)v, v, _color));
                }
            }
        }
    }
}
