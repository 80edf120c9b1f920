// Stand-in for the Unity engine: sound, materials, renderers, the animator and the UI. Nothing is
// drawn or heard; what a player would notice is printed instead.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays for the clip's length, or until Stop when looping.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake;
        bool playing;
        int startFrame;

        public bool isPlaying
        {
            get { return playing && (loop || (Engine.frame - startFrame) * Time.deltaTime < clip.length); }
        }

        internal void Begin()
        {
            playing = true;
            startFrame = Engine.frame;
        }

        public void Play()
        {
            Engine.Print("play " + clip.name);
            Begin();
        }

        public void Stop()
        {
            Stop(true);
        }

        internal void Stop(bool heard)
        {
            if (heard)
            {
                Engine.Print("stop " + clip.name);
            }
            playing = false;
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    // Nothing is drawn, so the line's ends go nowhere.
    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    // There is no animation here.
    public class Animator : Component
    {
        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value;

        public string text
        {
            get { return value; }
            set
            {
                this.value = value;
                Engine.Print("text " + gameObject.name + " " + value);
            }
        }
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;
    }
}
