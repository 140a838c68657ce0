/*
 * Sets up a three-part particle effect from a level that must be set before Start runs. Start uses
 * the first three inherited particleSystems. It gives the first one burst per level and gives each
 * of the other two a pair of bursts sized from the per-level tables, then plays all three. A level
 * of 0 leaves the systems as the base class left them.
 */
using UnityEngine;

namespace MatchTreeEngine {
    public class WoodBlockerParticleEffect:ParticleEffect {
        private int level;
        private static readonly short[][] bigParticlesBurstValues = new short [][]{new short[]{2,5},new short[]{4,8},new short[]{10,15}};
        private static readonly short[][] smallParticlesBurstValues = new short[][]{new short[]{5,10},new short[]{10,15},new short[]{20,30}};
        private static readonly int[] bigParticlesMax = new int[]{25,20,20};
        private static readonly int[] smallParticlesMax = new int[]{150, 25, 50};
        private static readonly float[] rootBurstTimeKeys = new float[]{0, 0.12f, 0.06f};
        private static readonly float[] childBurstTimeKeys = new float[]{0, 0.12f};

        public WoodBlockerParticleEffect () {
        }

        public int Level { set => level = value; }

		protected override void Start () {
            base.Start ();
            // The three-entry tables are indexed with level - 1, so only levels 1 to 3 select a
            // row.
            if(level != 0) {
                SetRootParticleSystemData (particleSystems [0]);
                SetChildParticleSystemData (particleSystems [1],bigParticlesBurstValues [level - 1],bigParticlesMax [level - 1]);
                SetChildParticleSystemData (particleSystems [2],smallParticlesBurstValues [level - 1],smallParticlesMax [level - 1]);
            }
        }

        private void SetRootParticleSystemData (ParticleSystem ps){
            ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[level];
            for (int i = 0; i < bursts.Length; i++) {
                // Each root burst emits exactly one particle; at level 3 the bursts fire at 0,
                // 0.12 and 0.06 seconds.
                bursts [i] = new ParticleSystem.Burst (rootBurstTimeKeys [i], 1, 1);
            }
            var emission = ps.emission;
            emission.SetBursts (bursts);
            ps.Play ();
        }

        private void SetChildParticleSystemData (ParticleSystem ps, short[] particlesBurstValues, int maxParticles) {
            ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[2];
            for (int i = 0; i < 2; i++) {
                // Both bursts share one count range; at level 2 the big-particle system emits 4 to
                // 8 particles at 0 and again at 0.12 seconds, with at most 20 alive.
                bursts [i] = new ParticleSystem.Burst (childBurstTimeKeys[i], particlesBurstValues [0], particlesBurstValues [1]);
            }
            var main = ps.main;
            main.maxParticles = maxParticles;
            var emission = ps.emission;
            emission.SetBursts (bursts);
            ps.Play ();}}}
