/*
 * A controller whose only behavior is naming its scene "Loading".
 */
namespace NewScenes
{
    public class Loading : ALNOVIK.Controller
    {
        public override string SceneName()
        {
            return "Loading";
        }
    }
}
