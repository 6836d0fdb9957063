/*
 * Plays sounds as particles appear and vanish by tracking each particle's random seed from frame
 * to frame. The component's Update drives each ParticleSound once per frame. Each one reads its
 * system's live particles, counts a seed absent from the previous frame as a birth and a previous
 * seed left unmatched as a death, then swaps its two seed sets.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NorneFen.FX
{
    [System.Serializable]
    public class SoundConfig
    {
        public AudioClip audioClip;
        public float interval;
    }

    public class ParticleSystemSound : MonoBehaviour
    {
        [System.Serializable]
        public class ParticleSound
        {
            public ParticleSystem particleSystem;
            public AudioClip[] audioBirth;
            public AudioClip[] audioDeath;
            public Vector2 volume = new Vector2(1.0f, 1.0f);
            public Vector2 pitch = new Vector2(1.0f, 1.0f);

            [System.NonSerialized]
            private ParticleSystem.Particle[] mParticles = null;
            [System.NonSerialized]
            private HashSet<uint>[] mRandomSeeds = new HashSet<uint>[2];
            [System.NonSerialized]
            private int mSeedIndex = 0;

            private bool mIsPlaying = false;
            public bool isPlaying { get { return mIsPlaying; } }

            /// <summary>
            /// Each access picks a random clip, so an empty array would throw, which is why the
            /// callers check Length first.
            /// </summary>
            private AudioClip mAudioBirth { get { return audioBirth[Random.Range(0, audioBirth.Length)]; } }
            private AudioClip mAudioDeath { get { return audioDeath[Random.Range(0, audioDeath.Length)]; } }
            /// <summary>
            /// Volume and pitch are drawn uniformly between the x and y of their vectors.
            /// </summary>
            private float mVolume { get { return Random.Range(volume.x, volume.y); } }
            private float mPitch { get { return Random.Range(pitch.x, pitch.y); } }

            public void Update()
            {
                if (!particleSystem) { return; }

                // The array's two sets start out null, so they are created on first use.
                if (mRandomSeeds[0] == null)
                {
                    mRandomSeeds[0] = new HashSet<uint>();
                    mRandomSeeds[1] = new HashSet<uint>();
                }

                // After the system stops, one more pass runs to catch the final deaths; later
                // frames only empty the sets.
                if (!particleSystem.isPlaying)
                {
                    if (!mIsPlaying)
                    {
                        mRandomSeeds[0].Clear();
                        mRandomSeeds[1].Clear();
                        return;
                    }
                    mIsPlaying = false;
                }

                int count = particleSystem.particleCount;
                // The buffer only grows, so it may be longer than count, and only the first count
                // slots are read.
                if ((mParticles == null) || (mParticles.Length < count))
                {
                    mParticles = new ParticleSystem.Particle[count];
                }
                particleSystem.GetParticles(mParticles);

                int nextIndex = (mSeedIndex + 1) % 2;

                for (int i = 0; i < count; ++i)
                {
                    ParticleSystem.Particle particle = mParticles[i];

                    // A matched seed is removed, so what remains afterwards in this set are the
                    // particles that vanished.
                    if (!mRandomSeeds[mSeedIndex].Contains(particle.randomSeed))
                    {
                        if (audioBirth.Length > 0)
                        {
                            SoundManager.instance.PlaySound(mAudioBirth, SoundType.FX, mVolume, mPitch);
                        }
                    }
                    else
                    {
                        mRandomSeeds[mSeedIndex].Remove(particle.randomSeed);
                    }
                    mRandomSeeds[nextIndex].Add(particle.randomSeed);
                }

                if (audioDeath.Length > 0)
                {
                    // One death sound plays per leftover seed: if 3 of last frame's 10 seeds are
                    // missing now, it plays 3 times.
                    for (int i = 0; i < mRandomSeeds[mSeedIndex].Count; ++i)
                    {
                        SoundManager.instance.PlaySound(mAudioDeath, SoundType.FX, mVolume, mPitch);
                    }
                }

                mRandomSeeds[mSeedIndex].Clear();
                // The set just filled becomes next frame's previous set, and the emptied one is
                // reused.
                mSeedIndex = nextIndex;
                mIsPlaying = particleSystem.isPlaying;
            }
        }

        public ParticleSound[] sounds = new ParticleSound[0];

        void Update()
        {
            for(int i=0; i<sounds.Length; ++i)
            {
                sounds[i].Update();
            }
        }
    }
}
