// Stand-in for the Polygon Arsenal demo's button script: PolygonFireProjectile only holds one.
namespace PolygonArsenal
{
    public class PolygonButtonScript : UnityEngine.MonoBehaviour { }
}
