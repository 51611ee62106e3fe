// Stand-in for UnityEngine.TextAsset (Unity engine), written from the calls in src/: a text or binary file's content.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        public TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
