/*
 * A controller whose only behavior is naming its scene "Overlay".
 */
namespace NewScenes
{
    public class Overlay : ALNOVIK.Controller
    {
        public override string SceneName()
        {
            return "Overlay";
        }
    }
}
