// Stand-in for UnityEngine.ParticleSystem (Unity engine), written from the calls in src/: an inert holder of its shape.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        readonly ShapeData shapeData = new ShapeData();

        public ShapeModule shape
        {
            get { return new ShapeModule(shapeData); }
        }

        internal sealed class ShapeData
        {
            public float radius = 1f;
        }

        // A view on the system's shape settings (setting through a copy changes the system).
        public struct ShapeModule
        {
            readonly ShapeData data;

            internal ShapeModule(ShapeData data)
            {
                this.data = data;
            }

            public float radius
            {
                get { return data.radius; }
                set { data.radius = value; }
            }
        }
    }
}
