/*
 * Particle effect whose lifetime and sorting come from its child particle systems, computed before
 * the base timer starts.
 */
using UnityEngine;

namespace MatchTreeEngine
{
    public class ParticleEffect : Effect
    {
        [SerializeField]
        protected bool enableParticleSystemOnStart;
        protected ParticleSystem[] particleSystems;

        public string sortingLayer;
        public int sortingOrder;

        protected override void Start()
        {
            lifetime = 0;

            particleSystems = GetComponentsInChildren<ParticleSystem>();

            foreach (var particleSystem in particleSystems)
            {
                particleSystem.GetComponent<Renderer>().sortingLayerName = sortingLayer;
                particleSystem.GetComponent<Renderer>().sortingOrder = sortingOrder;

                // Lifetime is the longest duration plus start lifetime, e.g. 1 s and 0.5 s give
                // 1.5 s; with no systems it stays 0.
                lifetime = Mathf.Max(particleSystem.duration + particleSystem.startLifetime, lifetime);

                if (enableParticleSystemOnStart)
                {
                    var emission = particleSystem.emission;
                    emission.enabled = true;
                }
            }

            // Called last so the timer reads the computed lifetime.
            base.Start();
        }

        public void SetAtlasAndColor(Sprite particleAtlas, Color particleColor)
        {
            GetComponent<Renderer>().material.SetTexture("_MainTex", particleAtlas.texture);

            // Only the first child's particle system is recolored; with no children nothing is.
            ParticleSystem particleSystem = transform.childCount == 0 ? null : transform.GetChild(0).GetComponent<ParticleSystem>();

            if(particleSystem != null)
                particleSystem.startColor = particleColor;
        }

    }
}
