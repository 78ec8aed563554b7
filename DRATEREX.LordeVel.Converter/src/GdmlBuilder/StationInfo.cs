/*
 * Holds the root ComponentInfo of a component tree together with its station and position numbers.
 */
namespace DRATEREX.GdmlBuilder.Assembly
{
    public class StationInfo
    {
        public StationInfo(ComponentInfo root, int station, int position)
        {
            Root = root;
            Station = station;
            Position = position;
        }

        public ComponentInfo Root { get; }

        public int Station { get; }

        public int Position { get; }
    }
}
