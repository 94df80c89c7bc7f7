using System.Collections.Generic;
using System.Windows.Media;

namespace ZenmeVel.graphStructures
{
    public class Serie : List<PointInGraph>
    {
        public Serie() : base()
        { }

        public Serie(List<double> vals, Brush _color)
        {
            if (vals != null)
            {
                foreach (double v in vals)
                {
                    var val = (int)v;
                    PointInGraph point = new PointInGraph("", val, v, _color);
                    Add(point);
                }
            }
        }
    }
}
