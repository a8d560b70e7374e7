/*
 * Fades a full-screen texture to or from black through OnGUI, and enables an Image on the same
 * object as an input blocker while a fade runs. The OnFade methods and ForceBlack set the color,
 * alpha, direction and speed. OnGUI moves the alpha on repaint events. When IsFadeOver reports the
 * target reached, it disables the blocker and clears ItIsFading. Callers reach the instance
 * through GetFaderComponent, which looks it up by tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    public Texture FaderTexture;
    [HideInInspector]
    public bool ItIsFading;

    public float Speed = 0.33f;

    private float SpeedToUse = 0.33f;
    private float Direction = -1f;
    private float CurrentAlphaValue = 1f;
    private Image InputBlockerImageComponent = null;
    private Color FadeColor = Color.white;
    private Color CurrentColor;

    public void Awake()
    {
        // The object must carry an Image, and the blocker starts disabled.
        InputBlockerImageComponent = this.GetComponent<Image>();
        InputBlockerImageComponent.enabled = false;
    }

    public void OnGUI()
    {
        // OnGUI runs for several events a frame; the fade advances once, on the repaint.
        if (ItIsFading && Event.current.type == EventType.Repaint)
        {
            CurrentAlphaValue += Direction * SpeedToUse * Time.deltaTime;
            CurrentAlphaValue = Mathf.Clamp(CurrentAlphaValue, 0f, 1f);
            CurrentColor = new Color(FadeColor.r, FadeColor.g, FadeColor.b, CurrentAlphaValue);
            if (IsFadeOver())
            {
                InputBlockerImageComponent.enabled = false;
                ItIsFading = false;
            }
        }

        // Drawing continues after a fade ends, so a finished fade to black keeps the screen
        // covered. Before any fade, CurrentColor is the default color with zero alpha, which draws
        // nothing visible.
        GUI.color = CurrentColor;
        // This is lower than the band depth of -999, so the fader draws above BlackBands.
        GUI.depth = -1000;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FaderTexture);
    }

    /// <summary>
    /// Turns the screen black without starting a fade. The input blocker stays enabled until a
    /// later fade ends.
    /// </summary>
    public void ForceBlack()
    {
        FadeColor = Color.black;
        CurrentAlphaValue = 1f;
        CurrentColor = new Color(FadeColor.r, FadeColor.g, FadeColor.b, CurrentAlphaValue);
        Direction = 1f;
        SpeedToUse = Speed;
        InputBlockerImageComponent.enabled = true;
        ItIsFading = false;
    }

    public void OnFadeFromBlack(float forced_speed)
    {
        OnFadeFromBlack();
        // Overrides the Speed that OnFadeFromBlack just set.
        SpeedToUse = forced_speed;
        InputBlockerImageComponent.enabled = true;
        ItIsFading = true;
    }

    public void OnFadeFromBlack()
    {
        FadeColor = Color.black;
        SpeedToUse = Speed;
        Direction = -1f;
        CurrentAlphaValue = 1f;
        InputBlockerImageComponent.enabled = true;
        ItIsFading = true;
    }

    public void OnFadeToBlack(float forced_speed)
    {
        OnFadeToBlack();
        SpeedToUse = forced_speed;
        InputBlockerImageComponent.enabled = true;
        ItIsFading = true;
    }

    public void OnFadeToBlack()
    {
        FadeColor = Color.black;
        SpeedToUse = Speed;
        Direction = 1f;
        CurrentAlphaValue = 0f;
        InputBlockerImageComponent.enabled = true;
        ItIsFading = true;
    }

    public static Fader GetFaderComponent()
    {
        GameObject faderGameObject = GameObject.FindWithTag("Fader");
        if (faderGameObject)
        {
            return faderGameObject.GetComponent<Fader>();
        }
        else
        {
            // Returns null when no object has the Fader tag.
            Debug.LogError("No fader found.");
            return null;
        }
    }

    private bool IsFadeOver()
    {
        // The clamp in OnGUI lets alpha land exactly on 0 or 1, so one of these checks is met at
        // the end of each fade.
        if (Direction == -1f && CurrentAlphaValue <= 0f)
        {
            return true;
        }
        else if (Direction == 1f && CurrentAlphaValue >= 1f)
        {
            return true;
        }
        return false;
    }

}
