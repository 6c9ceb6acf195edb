/*
 * Plays a two-phase reveal on one castle image through a shader material: first a hue sweep, then
 * a glow that rises to a peak and falls back. At the peak it swaps to the final sprite and plays a
 * sound. OnShowStart hands over the timings, the sound source and the material, then starts the
 * clock that Update advances each frame. SetMaterial pushes the computed values into the material
 * and detaches it once the run ends. Switch jumps straight to the final look, and ResetChunk
 * restores the starting one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleChunk : MonoBehaviour {
    
    private Image image;

    [SerializeField]
    private Sprite AfterReplace;

    [SerializeField]
    private Sprite BeforeReplace;

    /// <summary>
    /// Value written to the shader's _DiffusePower, paired with hueControl for _HueControl; 1 and 0
    /// are the resting values.
    /// </summary>
    private float diffuseControl = 1.0f;
    private float hueControl;

    private float amplitude = 5.0f;

    private Material castleMaterial;
    private AudioSource audioSource;

    /// <summary>
    /// Makes the sprite swap and the sound happen only once per run.
    /// </summary>
    private bool isReplaced;

    /// <summary>
    /// Length in seconds of the hue phase; durationI is the length of the glow phase, and
    /// hueControl reaches cycles at the end of the hue phase.
    /// </summary>
    private float durationH;
    private float durationI;
    private float cycles;

    private float time;

    private bool animating;

    private void Awake () {

        image = GetComponent<Image>();

    }

    /// <summary>
    /// Starts a run from time 0 and activates the object itself, so it can be called on an inactive
    /// chunk.
    /// </summary>
    public void OnShowStart (int stage, float durationH, float durationI, float amplitude, float cycles, AudioSource audioSource, Material castleMaterial) {

        if (image == null) { image = GetComponent<Image>(); }

        this.durationH = durationH;
        this.durationI = durationI;
        this.amplitude = amplitude;
        this.cycles = cycles;
        this.audioSource = audioSource;
        this.castleMaterial = castleMaterial;
        image.material = castleMaterial;
        gameObject.SetActive(true);
        time = 0;
        animating = true;
        isReplaced = false;
    }

    public void Switch () {

        // image can still be null here if this is called before Awake has run, since the object
        // may be inactive.
        if (image == null) { image = GetComponent<Image>(); }

        if (image.sprite != AfterReplace) {

            image.sprite = AfterReplace;

        }

        if (image.material != null) {

            image.material = null;

        }

    }

    public void ResetChunk () {

        if (image == null) { image = GetComponent<Image>(); }

        if (image.sprite != BeforeReplace) {

            image.sprite = BeforeReplace;

        }

        // Resets the shader inputs to their resting values, but only when the material had to be
        // reassigned.
        if (image.material != castleMaterial) {

            image.material = castleMaterial;
            image.material.SetFloat("_DiffusePower", 1.0f);
            image.material.SetFloat("_HueControl", 0.0f);
            diffuseControl = 1.0f;

        }

        if (animating) {

            animating = false;

        }

    }

    void Update () {

        if (animating) {

            // Once both phases have elapsed, the resting values are pushed one last time and
            // SetMaterial then removes the material.
            if (time > durationH + durationI) {

                animating = false;
                hueControl = 0;
                diffuseControl = 1.0f;
                SetMaterial();

            } else {

                if (time < durationH) {

                    // Rises linearly from 0 to cycles over the hue phase; with durationH 1 and
                    // cycles 2, time 0.5 gives 1.
                    hueControl = (time) / ((durationH / cycles));

                } else if (time > durationH && time < durationH + durationI) {

                    // animate glow here
                    float a = durationI / 2.0f; //normalized peak of glow time (if we conceive a pattern where max glow occurs in middle (sin wave)

                    float b = amplitude; // amplitude
                    float c = time - durationH; // normalized time
                    hueControl = 0.0f;
                    // Parabola through 1 at c = 0, amplitude at c = a and 1 again at c = 2a; with
                    // durationI 0.5 and amplitude 5, a = 0.25, and c = 0.25 gives (1 - 5) + 2 * 4
                    // + 1 = 5.
                    diffuseControl = ( ( (1.0f - b) / ( a * a) ) * (c * c ) ) + ( ((2 * (b - 1.0f)) / a) * c ) + 1.0f;

                    // Crossing the glow peak swaps in the final sprite and plays the sound.
                    if (c > a && !isReplaced) {

                        isReplaced = true;
                        image.sprite = AfterReplace;
                        audioSource.Play();

                    }

                }

                SetMaterial();
                // Time advances after the values are applied, so the first frame of a run uses
                // time 0.
                time += Time.deltaTime;

            }



        }

    }

    private void SetMaterial () {

        if (image == null) { image = GetComponent<Image>(); }

        if (image.material != null) {

            image.material.SetFloat("_DiffusePower", diffuseControl);
            image.material.SetFloat("_HueControl", hueControl);

        }

        // After the run ends, the Image goes back to drawing without the material.
        if (!animating) {

            image.material = null;
        }

    }

}
