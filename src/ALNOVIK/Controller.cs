using UnityEngine;

namespace ALNOVIK
{
    /// <summary>
    /// Base of every scene and view controller. SceneManager calls OnActive(data) and then
    /// OnShown() once the controller's scene is in, OnHidden() when the scene goes, and
    /// OnFocus(true) when a view above this one has closed.
    /// </summary>
    public abstract class Controller : MonoBehaviour, IController
    {
        public abstract string SceneName();

        public virtual void OnActive(Data data)
        {
        }

        public virtual void OnShown()
        {
        }

        public virtual void OnHidden()
        {
        }

        public virtual void OnKeyBack()
        {
        }

        public virtual void OnFocus(bool isFocus)
        {
        }

        /// <summary>
        /// A controller that was already in the first scene (nobody asked SceneManager for it) is
        /// adopted here as the current scene.
        /// </summary>
        private void Start()
        {
            SceneManager.Adopt(this);
        }
    }
}
