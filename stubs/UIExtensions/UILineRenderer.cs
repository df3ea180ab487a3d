// Stand-in for Unity UI Extensions' UILineRenderer (UnityEngine.UI.Extensions): a UI line through
// its Points; only the members this project calls. Nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MonoBehaviour
    {
        public Vector2[] Points;
    }
}
