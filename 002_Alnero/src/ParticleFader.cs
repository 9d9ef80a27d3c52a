/*
 * Fades a group of particle systems and objects in when it starts and out on request, by rewriting
 * only the alpha of their material colours each frame. Start makes everything transparent and
 * begins the fade-in. Update then raises alpha from 0 to 1 over m_Duration seconds and goes idle.
 * A call to FadeOut restarts the timer, and Update lowers alpha from 1 to 0, then destroys the
 * whole GameObject.
 */
using System;
using UnityEngine;

    public class ParticleFader : MonoBehaviour
    {
        /// <summary>
        /// FADE_IN and FADE_OUT advance m_Timer each frame; IDLE leaves every colour untouched.
        /// </summary>
        private enum eFadeState
        {
            FADE_IN,
            FADE_OUT,
            IDLE
        }

        /// <summary>
        /// Length of either fade in seconds; it divides the timer, so it must be positive.
        /// </summary>
        public float m_Duration = 0.3f;
        public ParticleSystem[] m_ParticleSystems;
        public GameObject[] m_ObjMaterials;
        /// <summary>
        /// Indexed in parallel with m_ParticleSystems, so both arrays have the same length.
        /// </summary>
        private Color[] m_StartColors;
        private ParticleFader.eFadeState m_State;
        private float m_Timer;

        private void Start()
        {
            this.m_State = ParticleFader.eFadeState.FADE_IN;
            this.m_Timer = 0f;
            this.m_StartColors = new Color[this.m_ParticleSystems.Length];
            int index = 0;
            foreach (ParticleSystem system in this.m_ParticleSystems)
            {
                // Particle materials are faded through "_TintColor"; only its RGB is kept and
                // alpha is forced to 0.
                this.m_StartColors[index] = system.renderer.material.GetColor("_TintColor");
                system.renderer.material.SetColor("_TintColor", new Color(this.m_StartColors[index].r, this.m_StartColors[index].g, this.m_StartColors[index].b, 0f));
                index++;
            }
            foreach (GameObject obj in this.m_ObjMaterials)
            {
                // Objects whose material has no "_Color" property are skipped here and in every
                // later fade.
                if (obj.renderer.material.HasProperty("_Color"))
                {
                    Color color = obj.renderer.material.color;
                    obj.renderer.material.color = new Color(color.r, color.g, color.b, 0f);
                }
            }
        }

        private void Update()
        {
            float alpha;
            int index;
            switch (this.m_State)
            {
                case ParticleFader.eFadeState.FADE_IN:
                    this.m_Timer += Time.deltaTime;
                    // Clamping the timer makes the last fade-in frame write alpha exactly 1 rather
                    // than overshoot.
                    if (this.m_Timer > this.m_Duration)
                    {
                        this.m_State = ParticleFader.eFadeState.IDLE;
                        this.m_Timer = this.m_Duration;
                    }
                    // With m_Duration 0.3, a timer of 0.15 gives alpha 0.5.
                    alpha = this.m_Timer / this.m_Duration;
                    index = 0;
                    foreach (ParticleSystem system in this.m_ParticleSystems)
                    {
                        // The current colour is read back each frame, so only its RGB carries
                        // forward and any outside change to RGB is kept.
                        this.m_StartColors[index] = system.renderer.material.GetColor("_TintColor");
                        system.renderer.material.SetColor("_TintColor", new Color(this.m_StartColors[index].r, this.m_StartColors[index].g, this.m_StartColors[index].b, alpha));
                        index++;
                    }
                    foreach (GameObject obj in this.m_ObjMaterials)
                    {
                        if (obj.renderer.material.HasProperty("_Color"))
                        {
                            Color color = obj.renderer.material.color;
                            obj.renderer.material.color = new Color(color.r, color.g, color.b, alpha);
                        }
                    }
                    break;

                case ParticleFader.eFadeState.IDLE:
                    return;

                case ParticleFader.eFadeState.FADE_OUT:
                    this.m_Timer += Time.deltaTime;
                    if (this.m_Timer > this.m_Duration)
                    {
                        this.m_State = ParticleFader.eFadeState.IDLE;
                        this.m_Timer = this.m_Duration;
                        // Destruction takes effect after this frame, so the alpha-0 write below
                        // still runs.
                        UnityEngine.Object.Destroy(base.gameObject);
                    }
                    // Mirror of the fade-in: a timer of 0.15 out of 0.3 gives alpha 0.5, and the
                    // clamped final frame gives 0.
                    alpha = 1f - (this.m_Timer / this.m_Duration);
                    index = 0;
                    foreach (ParticleSystem system in this.m_ParticleSystems)
                    {
                        this.m_StartColors[index] = system.renderer.material.GetColor("_TintColor");
                        system.renderer.material.SetColor("_TintColor", new Color(this.m_StartColors[index].r, this.m_StartColors[index].g, this.m_StartColors[index].b, alpha));
                        index++;
                    }
                    foreach (GameObject obj in this.m_ObjMaterials)
                    {
                        if (obj.renderer.material.HasProperty("_Color"))
                        {
                            Color color = obj.renderer.material.color;
                            obj.renderer.material.color = new Color(color.r, color.g, color.b, alpha);
                        }
                    }
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Can be called mid fade-in; the timer restarts, so alpha jumps to about 1 before
        /// descending.
        /// </summary>
        public void FadeOut()
        {
            this.m_State = ParticleFader.eFadeState.FADE_OUT;
            this.m_Timer = 0f;
        }
    }
