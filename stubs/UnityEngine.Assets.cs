// Stand-in for the Unity engine (UnityEngine), which cannot be had here: its value types, and the assets
// and media components that the game's scripts use (textures, sprites, sounds, animators), keeping their state.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            // t is not clamped here, unlike Unity, whose Vector3.Lerp clamps t to 0..1.
            return a * (1 - t) + b * t;
        }

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    public class TextAsset : Object
    {
        public string text = "";
    }

    public enum TextureFormat
    {
        RGB24,
        RGBA32
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        // Takes a PNG: its size is read from the header; nothing is drawn here, so its pixels are not decoded.
        public bool LoadImage(byte[] bytes)
        {
            // Only PNG is accepted here, unlike Unity, whose LoadImage also reads JPG.
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G')
            {
                return false;
            }
            width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
            height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            return true;
        }

        // There is no screen here to read: the texture stays blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored here, unlike Unity, where the sprite shows only the
            // rect's part of the texture.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
    }

    // Plays nothing aloud: it keeps what it was told to play.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool loop;
        public AudioClip clip;
        public bool isPlaying;
        public List<AudioClip> playedOneShots = new List<AudioClip>();

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            playedOneShots.Add(clip);
        }
    }

    // Keeps the state its last trigger entered. The scene may give it one looping clip: while the state
    // `loopTrigger` plays, the clip's animation event calls `eventFunction` on the object every `eventInterval` seconds.
    public class Animator : MonoBehaviour
    {
        public string state = "";
        public string loopTrigger = "";
        public string eventFunction = "";
        public float eventInterval = 1f;
        float nextEventTime;

        internal bool IsLooping
        {
            get { return state == loopTrigger && eventFunction != ""; }
        }

        public void SetTrigger(string name)
        {
            state = name;
            nextEventTime = Time.time + eventInterval;
        }

        void Update()
        {
            if (IsLooping && Time.time >= nextEventTime)
            {
                nextEventTime += eventInterval;
                Engine.SendMessage(gameObject, eventFunction);
            }
        }
    }
}
