/*
 * Stand-in for the engine's Sprite and Font assets (namespace UnityEngine): plain named objects.
 * A view makes one inline as {name="..."}, or refers to one in Resources as <path>.
 */
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite() { }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
