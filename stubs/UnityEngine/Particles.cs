// Stand-in for the Unity engine (plain, written for this project): the particle system and the legacy particle emitter, animator and renderer; these hold their values and draw or play nothing.
namespace UnityEngine
{
    public enum ParticleRenderMode { Billboard, Stretch }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        public float time;
        public bool enableEmission = true;
        public float emissionRate = 10;
        public float startSize = 1;
        public Color startColor = Color.white;
        public float startLifetime = 5;

        bool playing = true;
        // The particles held; replaced, never changed in place, so an Instantiate copy shares
        // nothing with its original. Nothing ages or moves them.
        Particle[] particles = new Particle[0];

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        // Adds count particles at the object's position.
        public void Emit(int count)
        {
            if (count <= 0) return;
            Particle[] p = new Particle[particles.Length + count];
            particles.CopyTo(p, 0);
            for (int i = particles.Length; i < p.Length; i++) p[i].position = transform.position;
            particles = p;
        }

        // Copies the held particles into the array, as many as fit, and returns how many it copied.
        public int GetParticles(Particle[] into)
        {
            int n = System.Math.Min(into.Length, particles.Length);
            System.Array.Copy(particles, into, n);
            return n;
        }

        // The first size entries of the array become the particles held.
        public void SetParticles(Particle[] from, int size)
        {
            int n = System.Math.Max(0, System.Math.Min(size, from.Length));
            Particle[] p = new Particle[n];
            System.Array.Copy(from, p, n);
            particles = p;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public bool useWorldSpace = true;
        public float minSize = 0.1f;
        public float maxSize = 0.1f;
        public float minEnergy = 3;
        public float maxEnergy = 3;
        public float minEmission = 50;
        public float maxEmission = 50;
        public Vector3 worldVelocity;
        public Vector3 rndVelocity;

        public void Emit() { }
    }

    public class MeshParticleEmitter : ParticleEmitter { }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
        public Vector3 rndForce;
    }

    public class ParticleRenderer : Renderer
    {
        public ParticleRenderMode particleRenderMode = ParticleRenderMode.Billboard;
        public float lengthScale = 2;
        public int uvAnimationXTile = 1;
        public int uvAnimationYTile = 1;
        public float uvAnimationCycles = 1;
    }
}
