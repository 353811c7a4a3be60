// Stand-in for the Unity engine (UnityEngine), written for this project: only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Component
    {
        // No sound device: a played sound is logged as "sound NAME VOLUME".
        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Debug.Log("sound " + clip?.name + " " + volumeScale.ToString(CultureInfo.InvariantCulture));
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class AsyncOperation
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Scenes are not loaded: only the names asked for are recorded.
        public static List<string> requestedScenes = new List<string>();

        public static AsyncOperation LoadSceneAsync(string name)
        {
            requestedScenes.Add(name);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}
