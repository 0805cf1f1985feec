// Stand-ins for two asset-store packages that no registry serves: Anima2D (the bone that weapons hang
// on) and Exploder2D (the sprite explosion). Plain stand-ins: a bone is a plain component, and an
// explosion is only counted.
namespace Anima2D
{
    public class Bone2D : UnityEngine.MonoBehaviour { }
}

namespace Exploder2D
{
    public class Exploder2DObject : UnityEngine.MonoBehaviour
    {
        public float Radius = 1f;
        /// <summary>How many explosions were set off.</summary>
        public int Explosions;
        public void Explode() { Explosions++; }
    }

    public class Exploder2DSingleton : UnityEngine.MonoBehaviour
    {
        public static Exploder2DObject Exploder2DInstance;
        void Awake() { Exploder2DInstance = GetComponent<Exploder2DObject>(); }
    }
}

namespace Exploder2D.Utils
{
    public static class Exploder2DUtils
    {
        public static UnityEngine.Vector3 GetCentroid(UnityEngine.GameObject go) { return go.transform.position; }
    }
}
