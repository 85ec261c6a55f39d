// Stand-in for the Unity engine: textures, which keep only their size (LoadImage reads it from PNG or JPEG data).
namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5, RGB24 = 3, ETC2_RGBA8 = 47, ETC_RGB4 = 34, DXT5 = 12 }

    public class Texture : Object
    {
        [SerializeField] protected int _width;
        [SerializeField] protected int _height;

        public int width => _width;
        public int height => _height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { _width = width; _height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// Apply does nothing here, unlike Unity, which uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Only width and height are read from the image header, and no pixels are decoded, unlike
        /// Unity.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                _width = BigEndian(data, 16, 4);
                _height = BigEndian(data, 20, 4);
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            int i = 2;
            while (i + 3 < data.Length)
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8)) { i += 2; continue; }
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    if (i + 8 >= data.Length) return false;
                    _height = BigEndian(data, i + 5, 2);
                    _width = BigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + BigEndian(data, i + 2, 2);
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | d[at + k];
            return v;
        }
    }
}
