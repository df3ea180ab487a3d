/*
 * Declares a controller contract that reports a scene name, and an enum of scene kinds.
 */
using UnityEngine.UI;
using UnityEngine;
using Util;

namespace ALNOVIK
{
    public interface IController
    {
        string SceneName();
    }

    public enum SceneType
    {
        DEFAULT,
        SCENE,
        SCENE_CLEAR_ALL,
        POPUP,
        VIEW,
        VIEW_FULL_SCREEN,
        LOADING,
        TAB,
    }
}
