// Stand-in for Unity's asset objects: Texture, Texture2D, Sprite, Material, AudioClip, TextAsset.
// They are blank placeholders (no pixels, no sound) that carry the few values the game reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int _width, _height;
        public int width { get { return _width; } }
        public int height { get { return _height; } }
    }

    public class Texture2D : Texture
    {
        /// A blank texture, as big as a blank RectTransform.
        public Texture2D() : this(100, 100) { }
        public Texture2D(int width, int height) { _width = width; _height = height; }
    }

    public class Sprite : Object
    {
        readonly Texture2D _texture;
        public Sprite() : this(new Texture2D()) { }
        public Sprite(Texture2D texture) { _texture = texture; }
        public Texture2D texture { get { return _texture; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public Texture mainTexture;

        public Material() { }
        /// A copy of the source material's values.
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            foreach (KeyValuePair<string, int> kv in source.ints) ints[kv.Key] = kv.Value;
        }

        public void SetInt(string name, int value) { ints[name] = value; }
    }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _text = text ?? ""; }
        public string text { get { return _text; } }
        public override string ToString() { return _text; }
    }
}
