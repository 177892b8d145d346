/*
 * Animates a gradient background and a planet mesh. The current top, bottom and planet colors live
 * in fields. Every frame, Update writes them into the two materials and turns the object one full
 * circle per secondsPerMotion. Start picks a first preset. TweenColors then tweens all three
 * colors to a new random preset, and when the bottom-color tween completes it calls TweenColors
 * again, so the loop never ends. In testMode it instead steps through the presets in order,
 * jumping to the next one once per second.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evmelin.Shaders
{
    public class FluidbackgroundController : MonoBehaviour
    {
        [System.Serializable]
        public class GradientSetup
        {
            public Color topColor;
            public Color bottomColor;
            public Color planetColor;
        }

        public bool testMode;
        public float secondsPerMotion;
        public GameObject meshPlanet;
        public List<GradientSetup> gradientSetups;

        Renderer planetRenderer;
        Renderer renderer;

        int currentSetupIndex;
        Color currentTopColor;
        Color currentBottomColor;
        Color currentPlanetColor;

        private void Awake()
        {
            renderer = gameObject.GetComponent<Renderer>();
            planetRenderer = meshPlanet.GetComponent<Renderer>();
        }

        private void Start()
        {
            // Test mode starts at preset 0 so the cycle is predictable. gradientSetups must not be
            // empty for the indexing below.
            currentSetupIndex = testMode ? 0 : UnityEngine.Random.Range(0, gradientSetups.Count);
            currentTopColor = gradientSetups[currentSetupIndex].topColor;
            currentBottomColor = gradientSetups[currentSetupIndex].bottomColor;
            currentPlanetColor = gradientSetups[currentSetupIndex].planetColor;
            TweenColors();
        }

        void TweenColors()
        {
            if (!testMode){
                // The random pick can be the current preset, and then that cycle tweens to the
                // same colors.
                currentSetupIndex = UnityEngine.Random.Range(0, gradientSetups.Count);
                LeanTween.value(gameObject, currentTopColor, gradientSetups[currentSetupIndex].topColor, secondsPerMotion).setOnUpdateColor((Color color) => {
                    currentTopColor = color;
                });
                LeanTween.value(gameObject, currentPlanetColor, gradientSetups[currentSetupIndex].planetColor, secondsPerMotion).setOnUpdateColor((Color color) => {
                    currentPlanetColor = color;
                });
                // Only this tween schedules the next cycle. All three tweens share one duration,
                // so they finish together.
                LeanTween.value(gameObject, currentBottomColor, gradientSetups[currentSetupIndex].bottomColor, secondsPerMotion).setOnComplete((object complete) => {
                    TweenColors();
                }).setOnUpdateColor((Color color) => {
                    currentBottomColor = color;
                });
            } else {
                // After the last preset the index wraps back to 0.
                currentSetupIndex++;
                if (currentSetupIndex >= gradientSetups.Count){
                    currentSetupIndex = 0;
                }
                currentTopColor = gradientSetups[currentSetupIndex].topColor;
                currentBottomColor = gradientSetups[currentSetupIndex].bottomColor;
                currentPlanetColor = gradientSetups[currentSetupIndex].planetColor;

                // Invoke looks the method up by its name string, so renaming TweenColors would
                // stop the test cycle.
                Invoke("TweenColors", 1f);
            }
        }

        private void Update()
        {
            // Reading Renderer.material gives this renderer its own material copy, so other
            // objects that use the shared material keep their colors.
            renderer.material.SetColor("_TopColor", currentTopColor);
            renderer.material.SetColor("_BottomColor", currentBottomColor);
            planetRenderer.material.SetColor("_Color", currentPlanetColor);
            // The object turns 360 degrees every secondsPerMotion seconds. With 10 seconds that is
            // 36 degrees per second.
            transform.localEulerAngles += new Vector3(0, 0, Time.deltaTime / secondsPerMotion * 360f);
        }
    }
}
