/*
 * Point type that adds no members to PointInGraph and behaves the same way.
 */
namespace ZenmeVel.graphStructures
{
    public class PointInGraphBar : PointInGraph
    {

    }
}
